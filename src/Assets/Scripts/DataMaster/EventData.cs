using System;

namespace DataMaster
{
	/// <summary>
	/// data/event.json
	/// </summary>
	[Serializable]
	public class Events
	{
		public Event[] events;
	}

	/// <summary>
	/// ジャンプ中のイベント
	/// type: pp-damage, mp-damage, cursing, sickness, drowning（それ以外は回避できない）
	/// </summary>
	[Serializable]
	public class Event
	{
		public string id = string.Empty;
		public string name = string.Empty;
		public string type = string.Empty;
		public string desc = string.Empty;
		public string descAttack = string.Empty; // 食らった
		public string descDamage = string.Empty; // 完全に回避した
		public string descSetoff = string.Empty; // 差し引いた
		public string descDeath = string.Empty; // 死因のメモ
		public string causeOfDeath = string.Empty;
		public int ppDamage;
		public int mpDamage;
		public int ppCure;
		public int mpCure;
		public bool quickDeath;
		public string changeImage = string.Empty; // "b" / "m"
		public bool hasFloor;
		public string prefab = string.Empty;
		public string animeAttack = string.Empty; // attack-01 ～ 03
		public string animeDamage = string.Empty; // damage-01 ～ 02
	}
}

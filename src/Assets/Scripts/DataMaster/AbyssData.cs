using System;

namespace DataMaster
{
	/// <summary>
	/// data/abyss.json
	/// </summary>
	[Serializable]
	public class Abysses
	{
		public Abyss[] abysses;
	}

	/// <summary>
	/// 深淵の層
	/// depthMin ～ depthMax（両端を含む）の深さがこの層
	/// </summary>
	[Serializable]
	public class Abyss
	{
		public string id = string.Empty;
		public string name = string.Empty;
		public int depthMin;
		public int depthMax;
		public string goBG = string.Empty; // /bg の子の名前
		public string prefabFloor = string.Empty;
		public int expOffset;
		public AbyssEvent[] events = new AbyssEvent[0];
		public AbyssAntiquity[] antiquities = new AbyssAntiquity[0];
	}

	/// <summary>
	/// 層のイベント表の行（1回のジャンプで count 回まで、1歩ごとに percent ％）
	/// </summary>
	[Serializable]
	public class AbyssEvent
	{
		public string id = string.Empty;
		public int count = -1;
		public int percent;
	}

	/// <summary>
	/// 層で手に入る遺物（rank 1～4）
	/// </summary>
	[Serializable]
	public class AbyssAntiquity
	{
		public int rank;
		public string id = string.Empty;
	}
}

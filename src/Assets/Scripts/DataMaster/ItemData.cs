using System;

namespace DataMaster
{
	/// <summary>
	/// data/item.json
	/// </summary>
	[Serializable]
	public class Items
	{
		public Item[] items;
	}

	/// <summary>
	/// アイテム（装備するとスキルとして働く）
	/// </summary>
	[Serializable]
	public class Item : Skill
	{
		public int buy;
		public int sell;
		public bool forCashing; // 換金用
	}
}

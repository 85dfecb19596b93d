/*
 * Holds the shop's item IDs read from data/shopProduct.json.
 */
using System;

namespace DataMaster
{
	/// <summary>
	/// data/shopProduct.json（アイテムIDの並び）
	/// </summary>
	[Serializable]
	public class ShopProducts
	{
		public string[] shopProducts;
	}
}

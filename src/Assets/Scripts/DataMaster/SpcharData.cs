/*
 * Holds the special characters from data/spchar.json, each with its name, description and prefab,
 * plus the locked name and description.
 */
using System;

namespace DataMaster
{
	/// <summary>
	/// data/spchar.json
	/// </summary>
	[Serializable]
	public class Spchars
	{
		public Spchar[] spchars;
	}

	/// <summary>
	/// 特殊キャラ（解放前は nameLock / descLock を表示）
	/// </summary>
	[Serializable]
	public class Spchar
	{
		public string id = string.Empty;
		public string name = string.Empty;
		public string desc = string.Empty;
		public string nameLock = string.Empty;
		public string descLock = string.Empty;
		public string prefab = string.Empty;
	}
}

using System;

namespace DataMaster
{
	/// <summary>
	/// data/characterSkillPR.json
	/// </summary>
	[Serializable]
	public class CharacterSkillPRs
	{
		public CharacterSkillPR[] characterSkillPRs;
	}

	/// <summary>
	/// 一般キャラのスキル抽選
	/// </summary>
	[Serializable]
	public class CharacterSkillPR
	{
		public string id = string.Empty;
		public int percent;
	}

	/// <summary>
	/// data/defaultCharacter.json
	/// </summary>
	[Serializable]
	public class DefaultCharacters
	{
		public DefaultCharacter[] defaultCharacters;
	}

	/// <summary>
	/// おまかせ入力の名前
	/// </summary>
	[Serializable]
	public class DefaultCharacter
	{
		public string name = string.Empty;
		public string sex = string.Empty; // male, female
	}
}

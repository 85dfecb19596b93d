/*
 * Defines the skill table read from data/skill.json and the effects of one skill, which items also
 * carry by deriving from Skill. To merge several skills, a caller can Clone one and Pack the
 * others into it; each merged field then holds the largest value seen, so -1, which marks a field
 * as unset, gives way to any set value.
 */
using System;

namespace DataMaster
{
	/// <summary>
	/// data/skill.json
	/// </summary>
	[Serializable]
	public class Skills
	{
		public Skill[] skills;
	}

	/// <summary>
	/// スキル（装備のアイテムも兼ねる）
	/// fix*, ratio*, selectTime, percentTakeout, shareExp, ratioExp は -1 で未設定
	/// </summary>
	[Serializable]
	public class Skill : ICloneable
	{
		public string id = string.Empty;
		public string name = string.Empty;
		public string desc = string.Empty;
		public string target = string.Empty; // self, other, all
		public int countMax = -1; // -1 で無制限

		// 加算
		public int offsetPP;
		public int offsetMP;
		public int offsetPo;

		// 固定
		public int fixPP = -1;
		public int fixMP = -1;
		public int fixPo = -1;

		// 回避
		public int avertPhysical;
		public int avertMental;
		public bool avertCursing;
		public bool avertSickness;
		public bool avertDrowning;

		// 回避の倍率
		public float ratioAvertPhyPower = -1f;
		public float ratioAvertMenPower = -1f;
		public float ratioAvertPhyCount = -1f;
		public float ratioAvertMenCount = -1f;

		// その他
		public float selectTime = -1f; // 降りる場所を選ぶ秒数
		public int percentTakeout = -1; // 死んでも遺物を持ち帰る％
		public float shareExp = -1f; // 仲間に分ける経験値の倍率
		public float ratioExp = -1f; // 経験値の倍率


		/// <summary>
		/// スキルの効果をパックに統合
		/// 設定値（0以上）は大きい方
		/// </summary>
		public void Pack (Skill oSkill)
		{
			// Only the fix*, ratio*, selectTime, percentTakeout, shareExp and ratioExp fields are
			// merged, each by taking the larger value; offset*, avert*, countMax and the strings
			// stay as they are on this skill. Example: fixPP -1 packed with 30 gives 30, and 20
			// packed with 30 also gives 30.
			this.fixPP = Math.Max (this.fixPP, oSkill.fixPP);
			this.fixMP = Math.Max (this.fixMP, oSkill.fixMP);
			this.fixPo = Math.Max (this.fixPo, oSkill.fixPo);

			this.ratioAvertPhyPower = Math.Max (this.ratioAvertPhyPower, oSkill.ratioAvertPhyPower);
			this.ratioAvertMenPower = Math.Max (this.ratioAvertMenPower, oSkill.ratioAvertMenPower);
			this.ratioAvertPhyCount = Math.Max (this.ratioAvertPhyCount, oSkill.ratioAvertPhyCount);
			this.ratioAvertMenCount = Math.Max (this.ratioAvertMenCount, oSkill.ratioAvertMenCount);

			this.selectTime = Math.Max (this.selectTime, oSkill.selectTime);
			this.percentTakeout = Math.Max (this.percentTakeout, oSkill.percentTakeout);
			this.shareExp = Math.Max (this.shareExp, oSkill.shareExp);
			this.ratioExp = Math.Max (this.ratioExp, oSkill.ratioExp);
		}

		/// <summary>
		/// 複製
		/// </summary>
		public object Clone ()
		{
			// MemberwiseClone copies every field, and all of them are value types or strings, so
			// Packing into the copy leaves the original unchanged.
			return this.MemberwiseClone ();
		}
	}
}

/*
 * Holds one character's name, level, experience, three level-scaled stats (PP, MP, potential),
 * prefab path and skill and equipment counts, and recomputes those stats against the shared
 * UserData roster. Create builds a new character from draws keyed by its name, or clones a special
 * master entry. AddExp, OnLoad and RefreshAll all funnel into Refresh. Refresh resets each stat by
 * level, adds offsets from roster skills and this character's equipment, and applies fixed
 * overrides. It then either cures the character or puts back the current values it had before the
 * reset. The static helpers read and remove entries in UserData's character list and its current
 * index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class Character : ICloneable
	{
		[SerializeField]
		public string sName = string.Empty;
		[SerializeField]
		public string sDesc = string.Empty;
		[SerializeField]
		public string sSex = string.Empty;
		[SerializeField]
		public int nLv = 1;
		[SerializeField]
		public int nExp;
		[SerializeField]
		public LvStatus oPP;
		[SerializeField]
		public LvStatus oMP;
		[SerializeField]
		public LvStatus oPotential;
		[SerializeField]
		public string sPrefab;
		[SerializeField]
		public List<SkillCount> aSkillCount = new List<SkillCount>();
		[SerializeField]
		public List<SkillCount> aEquipCount = new List<SkillCount>();
		[SerializeField]
		public string sGrowSpeed = string.Empty;
		[SerializeField]
		public bool bMonsterize;
		[SerializeField]
		public int nPPBefOffset;
		[SerializeField]
		public int nMPBefOffset;
		[SerializeField]
		public int nPoBefOffset;
		/// <summary>
		/// Refresh replaces this with a new DataMaster.Skill and packs every applicable skill and
		/// equipment entry into it. Its fix and ratio fields are read afterwards as overrides, and
		/// a negative value there means unset.
		/// </summary>
		[SerializeField]
		public DataMaster.Skill oSkillPack; // 現状態のステータス増減値をパック


		// コンストラクタ
		public Character (string name, string desc, string sex, LvStatus pp, LvStatus mp, LvStatus potential, string prefab, string growspeed)
		{
			sName = name;
			sDesc = desc;
			sSex = sex;
			oPP = pp;
			oMP = mp;
			oPotential = potential;
			sPrefab = prefab;
			sGrowSpeed = growspeed;
			// The stats are reset at nLv's initial value of 1, so a new character starts with
			// level-1 values. The LvStatus objects passed in are stored as references, not copied.
			oPP.ReseetByLv (nLv);
			oMP.ReseetByLv (nLv);
			oPotential.ReseetByLv (nLv);
		}


		//--------

		/// <summary>
		/// 初期名
		/// </summary>
		public string Name {
			get {
				return this.sName;
			}
		}

		/// <summary>
		/// レベル
		/// </summary>
		public int Lv {
			get {
				return this.nLv;
			}
		}

		/// <summary>
		/// 経験値
		/// </summary>
		public int Exp {
			get {
				return this.nExp;
			}
		}

		/// <summary>
		/// 知力
		/// </summary>
		public LvStatus PP {
			get {
				return this.oPP;
			}
		}

		/// <summary>
		/// 気力（魔力）
		/// </summary>
		public LvStatus MP {
			get {
				return this.oMP;
			}
		}

		/// <summary>
		/// 伸びしろ
		/// </summary>
		public LvStatus Potential {
			get {
				return this.oPotential;
			}
		}

		/// <summary>
		/// 3DPrefabパス
		/// </summary>
		public string Prefab {
			get {
				return this.sPrefab;
			}
		}

		/// <summary>
		/// 成長速度の名前
		/// </summary>
		public string GrowSpeed {
			get {
				return this.sGrowSpeed;
			}
		}

		/// <summary>
		/// スキルリスト
		/// </summary>
		public List<SkillCount> SkillCount {
			get {
				return this.aSkillCount;
			}
		}

		/// <summary>
		/// 装備リスト
		/// </summary>
		public List<SkillCount> EquipCount {
			get {
				return this.aEquipCount;
			}
		}

		/// <summary>
		/// 気力怪人化
		/// </summary>
		public bool Monsterize {
			get {
				return this.bMonsterize;
			}
		}


		//----

		/// <summary>
		/// PP、MPが生存しているか
		/// </summary>
		public bool IsAlive ()
		{
			// A character counts as dead only when both current values are exactly zero. AddPP and
			// AddMP clamp at zero, so neither method can push a value below it.
			return this.PP.val != 0 || this.MP.val != 0;
		}

		/// <summary>
		/// PPを加算
		/// </summary>
		public void AddPP (int n)
		{
			// Any shortfall below zero spills into MP at ten times the amount. For example, with
			// PP.val 5 and n -8 the deficit is -3, which takes 30 from MP (clamped to 0..MP.valD),
			// and PP then clamps to 0.
			if(this.PP.val + n < 0){ // マイナス分をMPにオフセット
				this.MP.val = Mathf.Clamp(this.MP.val + (this.PP.val + n) * 10, 0, this.MP.valD);
			}
			this.PP.val = Mathf.Clamp(this.PP.val + n, 0, this.PP.valD);
		}
	
		/// <summary>
		/// MPを加算
		/// </summary>
		public void AddMP (int n)
		{
			// This mirrors AddPP: an MP shortfall removes ten times its size from PP. For example,
			// MP.val 2 and n -4 take 20 from PP.
			if(this.MP.val + n < 0){ // マイナス分をPPにオフセット
				this.PP.val = Mathf.Clamp(this.PP.val + (this.MP.val + n) * 10, 0, this.PP.valD);
			}
			this.MP.val = Mathf.Clamp(this.MP.val + n, 0, this.MP.valD);
		}

		/// <summary>
		/// 経験値を加算
		/// </summary>
		public void AddExp (int n)
		{
			// Exp is clamped to the Param range first. The level derived from it is then capped by
			// Potential.val, so a low potential caps the level even when exp is high.
			// Refresh(true) fully restores stats and counts, so every exp change also heals.
			this.nExp = Mathf.Clamp(this.nExp + n, Param.EXP_MIN, Param.EXP_MAX);
			this.nLv = Mathf.Clamp(Character.GetLvByExp(this.nExp), Param.LV_MIN, this.Potential.val);
			this.Refresh(true);
		}

		/// <summary>
		/// ロード時にステータスを再計算する（回復はしない）
		/// </summary>
		public void OnLoad ()
		{
			// Passing false recomputes the maxima but keeps each current value as it was before
			// the level reset, so loading never heals.
			this.Refresh(false);
		}

		/// <summary>
		/// 装備で覚えているスキルを参照して、装備リストを作る
		/// （UserDataのjamperのリストからカウントは-1で作る）
		/// </summary>
		private void RefreshEquip ()
		{
			// The list is replaced rather than merged, so any count state held by earlier
			// equipment entries is dropped. Each equipped id from UserData gets a count of -1.
			this.aEquipCount = new List<SkillCount>();
			foreach(var eqipid in Util.SingletonMonoBehaviour<UserData>.Instance.aJamperEquip){
				this.aEquipCount.Add(new SkillCount(eqipid, -1));
			}
		}


		/// <summary>
		/// ステータスをスキルなどから再計算する
		/// </summary>
		private void Refresh (bool bCure)
		{
			// スキルの効果を一切計算しないデータ
			var LvPP = this.PP.val;
			// val is saved before ReseetByLv so that the non-cure branch can write it back
			// afterwards. The BefOffset fields record valD after the level reset and before any
			// skill offsets.
			this.PP.ReseetByLv(this.nLv);
			this.nPPBefOffset = this.PP.valD;
			var LvMP = this.MP.val;
			this.MP.ReseetByLv(this.nLv);
			this.nMPBefOffset = this.MP.valD;
			var LvPo = this.Potential.val;
			this.Potential.ReseetByLv(this.nLv);
			this.nPoBefOffset = this.Potential.valD;

			// 現状態でのステータス増減値をパック
			this.oSkillPack = new DataMaster.Skill();

			// 全キャラのスキルを統合
			for(var cx = 0; cx < Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count; cx++){
				// Every roster member's skills are scanned, including this character's own,
				// because a skill may target its owner, other characters, or all of them.
				var cchar = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[cx];
				// This is a reference comparison, so a clone of this character counts as another
				// character.
				var bSelfChara = cchar == this; // このキャラの持つスキルか？

				// スキルの参照先を指定
				foreach(var cskillcount in cchar.aSkillCount){
					var cskill = cskillcount.GetMaster();

					// 対象でないスキルはスキップ
					//	指定先が[ 自分 ] かつ [ 計算対象が自分でない ] => スキップ
					//	指定先が[ 他人 ] かつ [ 計算対象が他人 ] => スキップ
					//	指定先が[ 全て ] => 計算対象
					if((cskill.target == "self" && bSelfChara)
						|| (cskill.target == "other" && !bSelfChara)
						|| cskill.target == "all"){
					} else {
						// This skips self-targeted skills held by other characters and
						// other-targeted skills held by this character. A target string other than
						// self, other or all is also skipped.
						continue;
					}
					
					// スキル効果の算出（加算）
					this.PP.nValD += cskill.offsetPP;
					this.MP.nValD += cskill.offsetMP;
					this.Potential.nValD += cskill.offsetPo;		
					// Offsets add directly onto nValD after the level reset, so they stack across
					// every matching skill in the roster.
					this.oSkillPack.Pack(cskill);
				}
			}

			// 装備の統合
			foreach(var cequipcount in this.aEquipCount){
				var cequip = cequipcount.GetMaster();

				// 対象でないスキルはスキップ
				//	指定先が[ 自分 ] 以外 => スキップ
				if(cequip.target == "self"){
				} else {
					// Equipment applies only to its holder, so any target other than self is
					// ignored, including all.
					continue;
				}
					
				// スキル効果の算出（加算）
				this.PP.nValD += cequip.offsetPP;
				this.MP.nValD += cequip.offsetMP;
				this.Potential.nValD += cequip.offsetPo;		
				this.oSkillPack.Pack(cequip);
			}

			
			// スキルパックに固定スキルがセットされていたら上書き
			if(this.oSkillPack.fixPP >= 0){
				// Fixed values replace the summed total after all offsets have been added. For
				// example, if offsets bring the PP maximum to 450 and fixPP is 100, the maximum
				// becomes 100. A negative fix field keeps the sum.
				this.PP.nValD = this.oSkillPack.fixPP;
			}
			if(this.oSkillPack.fixMP >= 0){
				this.MP.nValD = this.oSkillPack.fixMP;
			}
			if(this.oSkillPack.fixPo >= 0){
				this.Potential.nValD = this.oSkillPack.fixPo;
			}

			// 回復フラグがある場合
			if(bCure){
				// On the cure path the current values come from ResetActiveVal against the new
				// totals instead of from the saved values.
				this.PP.ResetActiveVal();
				this.MP.ResetActiveVal();
				this.Potential.ResetActiveVal();

				// スキル技カウントを回復
				foreach(var countset in new List<SkillCount>[]{ this.SkillCount, this.aEquipCount }){
					foreach(var cskillcount in countset){
						// Each count is refilled and may then be scaled down. A physical-avert
						// skill with ratio 0.5 and a refilled count of 5 becomes (int)2.5 = 2. The
						// mental ratio applies only when the physical branch did not match.
						cskillcount.Refresh();
						var cskill = cskillcount.GetMaster();
						
						// 回復制限
						if(this.oSkillPack.ratioAvertPhyCount >= 0 && cskill.avertPhysical > 0){
							cskillcount.nCount = (int) (cskillcount.nCount * this.oSkillPack.ratioAvertPhyCount);
						} else if(this.oSkillPack.ratioAvertMenCount >= 0 && cskill.avertMental > 0){
							cskillcount.nCount = (int) (cskillcount.nCount * this.oSkillPack.ratioAvertMenCount);
						}
					}
				}

				// 回復したら怪人化状態を解除
				this.bMonsterize = false;

			} else {
				// On the non-cure path the current values revert to those saved before the level
				// reset. They are not clamped to the new maxima here.
				this.PP.val = LvPP;
				this.MP.val = LvMP;
				this.Potential.val = LvPo;
			}
		}


		//----


		/// <summary>
		/// 現在のキャラクターを取得
		/// </summary>
		public static Character GetCurrentChar ()
		{
			// Returns null when the current index is negative or the roster is empty.
			if(Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara < 0 || Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count == 0){
				return null;
			}
			
			return Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara];
		}

		/// <summary>
		/// 現在のキャラクターを除外
		/// </summary>
		public static void LostCurrentChar ()
		{
			if(Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara < 0 || Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count == 0){
				return;
			}
			
			Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.RemoveAt(Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara);
			// After the removal the selection resets to index 0. If the list is now empty,
			// GetCurrentChar reports null.
			Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara = 0;
		}


		/// <summary>
		/// 特定のキャラクターを除外
		/// </summary>
		public static void LostCharAt (int n)
		{
			if(n < 0 || Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count == 0){
				return;
			}
			
			Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.RemoveAt(n);
			// The selection resets to 0 no matter which index was removed.
			Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara = 0;
		}


		/// <summary>
		/// 全スキル再計算
		/// </summary>
		public static void RefreshAll ()
		{
			for(var cx = 0; cx < Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count; cx++){
				var cchar = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[cx];
				// Equipment is rebuilt first because Refresh reads aEquipCount. Every character is
				// also cured.
				cchar.RefreshEquip();
				cchar.Refresh(true);
			}
		}

		/// <summary>
		/// 経験値からレベルを割り出す
		/// </summary>
		public static int GetLvByExp (int nExp)
		{
			// Levels are counted from 0 across LV_MAX-LV_MIN steps. The threshold for step cx is
			// an InSine ease from EXP_MIN to EXP_MAX at cx/nRange, floored.
			var nRange = Param.LV_MAX - Param.LV_MIN; // 0始まりなので

			for(var cx = 0; cx <= nRange; cx++){
				var nLvExp = (int)Math.Floor(DG.Tweening.DOVirtual.EasedValue(Param.EXP_MIN, Param.EXP_MAX, (float)cx / nRange, DG.Tweening.Ease.InSine));
				// Returns the first step whose threshold exceeds nExp. For example, if EXP_MIN
				// were 0, EXP_MAX 1000 and nRange 10, step 1 would have a threshold of
				// floor(1000*(1-cos(0.05π))) = 12, so exp 5 returns 1.
				if(nLvExp > nExp){
					return cx;
				}
			}

			// This is reached only when nExp is at least the final threshold, which is EXP_MAX
			// floored.
			return Param.LV_MAX;
		}

		/// <summary>
		/// 各レベルの必要経験値をコンソール表示
		/// </summary>
		public static void PrintLvExp ()
		{
			var nRange = Param.LV_MAX - Param.LV_MIN;
			var nPre = 0;
			for(var cx = 0; cx <= nRange; cx++){
				var nLvExp = (int)Math.Floor(DG.Tweening.DOVirtual.EasedValue(Param.EXP_MIN, Param.EXP_MAX, (float)cx / nRange, DG.Tweening.Ease.InSine));
				// Logs the increment between consecutive thresholds, not the running total. Step 0
				// logs the floored EXP_MIN.
				Debug.Log("LV "+cx+" : EXP > "+(nLvExp - nPre));
				nPre = nLvExp;
			}
		}

		/// <summary>
		/// デフォルトキャラの中からダブりしない名前をランダムで取ってくる
		/// </summary>
		public static DataMaster.DefaultCharacter GetCharNameRandom ()
		{
			var sSex = Util.RandomPR<Util.PercentRow>.Table(
				new Util.PercentRow(50, "male"), 
				new Util.PercentRow(50, "female")
				).value;

			// 存在するキャラクター
			var aCharHash = new Hashtable();
			for(var cx = 0; cx < Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count; cx++){
				// Hashtable.Add throws on a duplicate key, so this throws if two roster characters
				// share a name.
				aCharHash.Add(Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[cx].Name, 1);
			}

			// マスターから選択できるキャラを洗いざらいPRに放り込む
			var aDefChar = new List<Util.PercentRow>();
			foreach(DataMaster.DefaultCharacter cdefchar in Util.SingletonMonoBehaviour<Master>.Instance.DefaultCharacter){
				if(cdefchar.sex != sSex){
					continue;
				}
				// The Hashtable indexer returns null for a missing key, so only names not yet in
				// the roster are kept.
				if(aCharHash[cdefchar.name] != null){
					continue;
				}
				aDefChar.Add(new Util.PercentRow(1, cdefchar.name));
			}

			// キャラ名をランダムで決定
			var sName = Util.RandomPR<Util.PercentRow>.TableMulti(aDefChar.ToArray(), 1)[0].value;

			// Only the name and sex are filled in on the returned entry.
			return new DataMaster.DefaultCharacter(){ name = sName, sex = sSex };
		}


		/// <summary>
		/// キャラを作る
		/// </summary>
		public static Character Create (string sName, string sSex)
		{
			// 特殊キャラの場合はデータから
			if(Util.SingletonMonoBehaviour<Master>.Instance.SPChar.Contains(sName)){
				// The entry is cloned so that later changes to the returned character's stats and
				// counts leave the master entry untouched.
				var cchar = (Character) Util.SingletonMonoBehaviour<Master>.Instance.SPChar[sName];
				return (Character) cchar.Clone();
			}

			// ランク決定
			var sLank = Util.DerivePR<Util.PercentRow>.Table(
				sName + ".lank",
				new Util.PercentRow(60, "A"),
				new Util.PercentRow(30, "B"),
				new Util.PercentRow(10, "C")
				).value;
			
			// The rank is drawn 60/30/10 through DerivePR, keyed by the name. Rank A gets PP and
			// MP in 200-600 and one skill, B gets 300-700 and two skills, and C gets 400-800 and
			// three skills.
			var sGrowSpeed = "Linear";

			int PP;
			int MP;
			int Potential;
			string sPrefab;
			List<Util.PercentRow> aSkillPR;

			if(sLank == "A"){
				PP = Util.DerivePR<Util.PercentRow>.Derive(sName + ".pp", 200, 600);
				MP = Util.DerivePR<Util.PercentRow>.Derive(sName + ".mp", 200, 600);
				Potential = Util.DerivePR<Util.PercentRow>.Derive(sName + ".potential", 10, 15);
				aSkillPR = Util.DerivePR<Util.PercentRow>.TableMultiUniq(sName + ".skill", Util.SingletonMonoBehaviour<Master>.Instance.CharacterSkillPR, 1);
			} else if(sLank == "B"){
				PP = Util.DerivePR<Util.PercentRow>.Derive(sName + ".pp", 300, 700);
				MP = Util.DerivePR<Util.PercentRow>.Derive(sName + ".mp", 300, 700);
				Potential = Util.DerivePR<Util.PercentRow>.Derive(sName + ".potential", 10, 15);
				aSkillPR = Util.DerivePR<Util.PercentRow>.TableMultiUniq(sName + ".skill", Util.SingletonMonoBehaviour<Master>.Instance.CharacterSkillPR, 2);
			} else {
				PP = Util.DerivePR<Util.PercentRow>.Derive(sName + ".pp", 400, 800);
				MP = Util.DerivePR<Util.PercentRow>.Derive(sName + ".mp", 400, 800);
				Potential = Util.DerivePR<Util.PercentRow>.Derive(sName + ".potential", 10, 15);
				aSkillPR = Util.DerivePR<Util.PercentRow>.TableMultiUniq(sName + ".skill", Util.SingletonMonoBehaviour<Master>.Instance.CharacterSkillPR, 3);
			}
			// Any sex other than male falls through to the girl prefabs, ending at commongirl_C.
			sPrefab = ((sSex == "male" && sLank == "A") ? "prefab/char/commonboy_A" :
					(sSex == "male" && sLank == "B") ? "prefab/char/commonboy_B" :
					(sSex == "male" && sLank == "C") ? "prefab/char/commonboy_C" :
					(sSex == "female" && sLank == "A") ? "prefab/char/commongirl_A" :
					(sSex == "female" && sLank == "B") ? "prefab/char/commongirl_B" :
					"prefab/char/commongirl_C");

			// PP and MP are passed halved as the first LvStatus argument using integer division,
			// so PP 451 gives 225. Potential is passed whole in both arguments.
			var oChar = new Character(sName, String.Empty, 
				sSex,
				new LvStatus(PP / 2, PP, sGrowSpeed),
				new LvStatus(MP / 2, MP, sGrowSpeed), 
				new LvStatus(Potential, Potential, sGrowSpeed), 
				sPrefab,
				sGrowSpeed);

			// スキル追加
			foreach(var cperrow in aSkillPR){
				// Skills start with a count of -1, the same as equipment.
				oChar.aSkillCount.Add(new SkillCount(cperrow.value, -1));
			}

			return oChar;
		}

		/// <summary>
		/// 複製
		/// </summary>
		public object Clone ()
		{
			// MemberwiseClone shares references, so the stats, skill pack and both count lists are
			// replaced with copies to keep the clone's state independent.
			var oClone = (Character)this.MemberwiseClone();
			oClone.oPP = (LvStatus) this.oPP.Clone();
			oClone.oMP = (LvStatus) this.oMP.Clone();
			oClone.oPotential = (LvStatus) this.oPotential.Clone();
			oClone.oSkillPack = this.oSkillPack != null ? (DataMaster.Skill) this.oSkillPack.Clone() : null;
			oClone.aSkillCount = new List<SkillCount>();
			foreach(var cskillcount in this.aSkillCount){
				oClone.aSkillCount.Add((SkillCount) cskillcount.Clone());
			}
			oClone.aEquipCount = new List<SkillCount>();
			foreach(var cskillcount in this.aEquipCount){
				oClone.aEquipCount.Add((SkillCount) cskillcount.Clone());
			}
			return oClone;
		}

	}
}

using System.Linq;
using Game;
using Xunit;

namespace Tests
{
	public class CharacterTests
	{
		// levels from exp totals (InSine up to EXP_MAX); stats by level (easing from min at LV_MIN to max at LV_TARGET,
		// going on past LV_TARGET, clamped at LV_MAX)
		[Fact]
		public void LvByExpAndEasing ()
		{
			// Exp 11 still gives level 1 and exp 12 gives level 2, so the first step up lies
			// between them.
			int[] aExp = { 0, 11, 12, 50, 1000, 99998, Param.EXP_MAX };
			Assert.Equal (new[] { 1, 1, 2, 3, 9, 99, Param.LV_MAX }, aExp.Select (Character.GetLvByExp));
			// Both curves reach 200 at level 15 and keep rising after it. Linear gives 300 at
			// level 29. Levels 100 and 200 give the same 807 or 5100, so the clamp is already
			// reached at level 100.
			foreach (var o in new[] { new { s = "Linear", a = new[] { 100, 150, 200, 300, 807, 807 } }, new { s = "InQuad", a = new[] { 100, 125, 200, 500, 5100, 5100 } } }) {
				LvStatus oLS = new LvStatus (100, 200, o.s);
				// -1 marks a level where ReseetByLv left val different from valD, so each step
				// also checks that val was reset.
				Assert.Equal (o.a, new[] { 1, 8, 15, 29, 100, 200 }.Select (n => { oLS.ReseetByLv (n); return oLS.val == oLS.valD ? oLS.valD : -1; }));
			}
		}

		// one name, one unit in every process; a special name, a clone of the special unit
		[Fact]
		public void Create ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Character oA = Character.Create ("テスト", "female"), oB = Character.Create ("テスト", "female");
				foreach (Character c in new[] { oA, oB }) {
					Assert.Equal (new object[] { "prefab/char/commongirl_A", 177, 354, 275, 551, 10, "skill-泳ぎ上手" },
						new object[] { c.Prefab, c.PP.valMin, c.PP.valMax, c.MP.valMin, c.MP.valMax, c.Potential.valMax, c.SkillCount.Single ().SkillId });
				}
				// レグ comes back male with its own stats although "female" is asked, so the special
				// entry overrides the arguments.
				Character oSP = (Character)Play.Data.SPChar["レグ"], oRegu = Character.Create ("レグ", "female");
				Assert.Equal (new object[] { "male", 475, 150, "skill-火葬砲" }, new object[] { oRegu.sSex, oRegu.PP.valD, oRegu.MP.valD, oRegu.SkillCount[0].SkillId });
				oRegu.AddPP (-100);
				oRegu.SkillCount.Clear ();
				// oRegu is a clone: its PP loss and cleared skills leave the master entry at 475
				// PP and 3 skills.
				Assert.Equal (new[] { 475, 3 }, new[] { oSP.PP.val, oSP.SkillCount.Count });
			}
		}

		// PP/MP below 0 take the rest ×10 from the other, both clamped to 0..max; exp levels up to the potential
		[Fact]
		public void AddPPMPExp ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Character c = o.Hire ("テスト");
				c.AddPP (-180);
				Assert.Equal (new[] { 0, 275 - 30 }, new[] { c.PP.val, c.MP.val });
				c.AddPP (9999);
				c.AddMP (-250);
				Assert.Equal (new[] { 177 - 50, 0 }, new[] { c.PP.val, c.MP.val });
				c.AddMP (9999);
				c.AddPP (-9999);
				Assert.Equal (new[] { 0, 0 }, new[] { c.PP.val, c.MP.val });
				c.AddPP (9999);
				c.AddMP (-9999);
				Assert.Equal (new[] { 0, 0 }, new[] { c.PP.val, c.MP.val });
				Assert.False (c.IsAlive ());

				c.AddExp (100);
				Assert.Equal (new[] { 3, 100, 202, 202 }, new[] { c.Lv, c.Exp, c.PP.valD, c.PP.val });
				c.AddExp (Param.EXP_MAX);
				Assert.Equal (new[] { 10, Param.EXP_MAX }, new[] { c.Lv, c.Exp });
			}
		}

		// skills of the party (self/other/all) and equipment: offsets added, fix values override, Pack keeps the largest
		// setting; a count ratio multiplies the counts of its kind
		[Fact]
		public void RefreshSkillsEquip ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Character oA = o.Hire ("テスト");
				oA.aSkillCount = new[] { "skill-頑丈", "skill-根性", "skill-石頭", "skill-平常心", "skill-辛抱強い" }.Select (s => new SkillCount (s, -1)).ToList ();
				Character oN = o.Hire ("ナナチ");
				Play.User.aJamperEquip.AddRange (new[] { "item-携帯食", "item-揺らがぬ心臓" });
				Character.RefreshAll ();
				Assert.Equal (new[] { 1000, oA.nMPBefOffset + 250, oA.nPoBefOffset, 1000, oN.nMPBefOffset }, new[] { oA.PP.valD, oA.MP.valD, oA.Potential.valD, oN.PP.valD, oN.MP.valD });
				DataMaster.Skill p = oA.oSkillPack;
				Assert.Equal (new object[] { 1000, -1, 2f, -1f }, new object[] { p.fixPP, p.fixMP, p.ratioAvertMenCount, p.shareExp });
				Assert.Equal (new[] { -1, -1, -1, 6, -1 }, oA.SkillCount.Select (c => c.Count));
				Assert.Equal (2, oN.SkillCount[2].Count);

				p = new DataMaster.Skill ();
				p.Pack ((DataMaster.Skill)Play.Data.Item["item-揺らがぬ心臓"]);
				p.Pack ((DataMaster.Skill)Play.Data.Skill["skill-石頭"]);
				Assert.Equal (1000, p.fixPP);
			}
		}
	}
}

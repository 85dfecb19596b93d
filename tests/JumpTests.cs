/*
 * Tests the jump scene by following its state number through a whole jump. Start sets up a new
 * game with one unit that has no skills and a first layer holding at most one sure event, then
 * clicks the jump button. Until waits in 0.1 s steps and returns the states passed as a digit
 * string, and Depth100 reads the depth shown in hundreds of metres. The tests check those state
 * strings, the cost of an event to PP or MP, the use of equipment and skills, the antiquity picked
 * at state 4, the scene after a death, and a restart mid-jump.
 */
using System.Collections.Generic;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class JumpTests
	{
		// A unit without skills (sEquip on) jumps from the menu; the first layer holds only sEvent (100%, once), or nothing
		static Character Start (Play o, string sEvent, string sEquip = null)
		{
			o.NewGame ();
			if (sEquip != null) {
				Play.User.aJamperEquip.Add (sEquip);
			}
			Character oChar = o.Hire ("テスト");
			// The unit's own skills are cleared so that only what a test adds (equipment or a
			// mate's skills) can answer the event.
			oChar.aSkillCount.Clear ();
			Jump.InitParam ();
			// Three ranks in order; the tests expect place 1 to yield prop_antiquity_01 and place
			// 3 prop_antiquity_03.
			Play.User.aJumpAntiquityLank = new string[] { "prefab/prop/antiquity_01", "prefab/prop/antiquity_02", "prefab/prop/antiquity_03" };
			// A fresh list replaces the layer's events from the data, so no other event can fire
			// in the first layer.
			Play.User.oAbyss.aAbyssLayer[0].aEventCount = new List<EventCount> ();
			if (sEvent != null) {
				Play.User.oAbyss.aAbyssLayer[0].aEventCount.Add (new EventCount (sEvent, 1, 1, 100));
			}
			o.Load ("jump");
			o.Click ("/ui-canvas/menu/button-flower_jump", 0.1f);
			return oChar;
		}

		// Runs until the jump is in nState; gives the states gone through
		static string Until (Play o, int nState)
		{
			string s = Play.User.nJumpState.ToString ();
			// At most 600 steps of 0.1 s (60 s of game time); if nState never comes the partial
			// string is returned and the caller's assertion fails.
			for (int i = 0; i < 600 && Play.User.nJumpState != nState; i++) {
				o.Wait (0.1f);
				// A state is appended only when it differs from the last one recorded, so
				// 0,0,1,2,2,3 gives "0123".
				if (!s.EndsWith (Play.User.nJumpState.ToString ())) {
					s += Play.User.nJumpState;
				}
			}
			return s;
		}

		static int Depth100 (Play o)
		{
			// Integer division, so a depth of 1350 reads as 13.
			return int.Parse (o.Text ("/ui-canvas/status/depth")) / 100;
		}

		[Fact]
		public void JumpGoesDownTakesTheChosenAntiquityAndComesBack ()
		{
			using (Play o = new Play ()) {
				Character oChar = Start (o, "event-岩ネズミ");
				Assert.Equal ("0123", Until (o, 3));
				// Going from 3 back to 2 means the event is over; with no skill to answer it, the
				// unit loses 40 PP.
				Assert.Equal ("32", Until (o, 2));
				Assert.Equal (oChar.PP.valD - 40, oChar.PP.val);
				o.Wait (0.2f);
				int nDepth = Depth100 (o);
				o.Wait (2f);
				// Two seconds in state 2 add 400 m of depth.
				Assert.Equal (nDepth + 4, Depth100 (o));
				Assert.Equal ("24", Until (o, 4));
				o.Click ("/ui-canvas-selectplace/ui_jump_place-3", 0.1f);
				Assert.Equal ("4568", Until (o, 8));
				Assert.Equal (3, Play.User.nJumpSelectPlace);
				Assert.Equal ("prop_antiquity_03", Play.User.sGetAntiquityType);
				// The item id has to be one of layer 0's rank-3 antiquities.
				Assert.Contains (Play.Data.Abyss[0].antiquities, r => r.rank == 3 && r.id == Play.User.sGetAntiquityItemId);
				o.Wait (6f);
				Assert.Equal ("Resources/scene/jump-result", o.sScene);
			}
		}

		[Fact]
		public void CountermoveTakesTheDamageAndIsUsed ()
		{
			using (Play o = new Play ()) {
				Character oChar = Start (o, "event-岩ネズミ", "item-ツルハシ");
				// The pickaxe starts with two uses; answering the event spends one and leaves PP
				// full.
				Assert.Equal (2, oChar.EquipCount[0].Count);
				Until (o, 3);
				Until (o, 2);
				Assert.Equal (oChar.PP.valD, oChar.PP.val);
				Assert.Equal (1, oChar.EquipCount[0].Count);
			}
		}

		// A mate's skill is judged and used at its owner's power: アビスクラフター 200 × 集中 1.5 against 450
		[Fact]
		public void CountermoveOfAMateAvertsAtItsOwnersPower ()
		{
			using (Play o = new Play ()) {
				Character oChar = Start (o, "event-廃都の幻");
				Character oMate = o.Hire ("ナナ");
				oMate.aSkillCount = new List<SkillCount> { new SkillCount ("skill-アビスクラフター", 2), new SkillCount ("skill-集中", -1) };
				Character.RefreshAll ();
				Until (o, 3);
				Until (o, 2);
				// The expected loss of 150 equals 450 minus 300 (200 × 1.5).
				Assert.Equal (oChar.MP.valD - 150, oChar.MP.val);
				Assert.Equal (1, oMate.SkillCount[0].Count);
			}
		}

		[Theory]
		[InlineData ("event-光の奔流", "jump-result")]
		[InlineData ("event-？？？？", "etc-epilogue")]
		public void DeathEndsTheJump (string sEvent, string sScene)
		{
			using (Play o = new Play ()) {
				Character oChar = Start (o, sEvent);
				// A death goes from state 3 straight to 8 and skips the return to 2.
				Assert.Equal ("01238", Until (o, 8));
				Assert.False (oChar.IsAlive ());
				Assert.Equal (sEvent, Play.User.sCauseOfDeath);
				o.Wait (6f);
				Assert.Equal ("Resources/scene/" + sScene, o.sScene);
				if (sScene == "jump-result") {
					Assert.Equal ("死んでしまった…", o.Text ("/ui-canvas-1/paper/02/text"));
				}
			}
		}

		[Fact]
		public void JumpResumesAfterARestart ()
		{
			using (Play o = new Play ()) {
				Start (o, null);
				Until (o, 4);
				o.Click ("/ui-canvas-selectplace/ui_jump_place-1", 0.1f);
				Until (o, 6);
				o.Wait (1f);
				// the app ends mid-jump and starts again on its save
				Assert.Empty (Engine.exceptions);
				Engine.Reset ();
				Util.Timeline.ClearLink ();
				o.Load ("jump", 0.1f);
				Assert.Equal (6, Play.User.nJumpState);
				// Loading from the save brings back the depth reached before the stop.
				Assert.Equal (13, Depth100 (o));
				Assert.Equal ("68", Until (o, 8));
				Assert.Equal ("prop_antiquity_01", Play.User.sGetAntiquityType);
			}
		}
	}
}

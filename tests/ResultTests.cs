/*
 * Tests the jump-result scene. Result sets up a new game with one unit that has 100 exp and a set
 * antiquity, kills the unit if asked, and loads the scene. Each test presses the OK buttons
 * through the scene's pages and checks the exp and depth gained, the item kept or refused and
 * sold, the cost and result of resurrection, the loss of a dead unit, and the special units
 * unlocked before going back to the jump scene.
 */
using System.Linq;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ResultTests
	{
		const string OK = "/ui-canvas-5/menu/button-ok";

		// The result of a jump to 1300 m that brought back sItem (of rank sType), or nothing, alive or dead
		static Character Result (Play o, string sType, string sItem, bool bDead)
		{
			o.NewGame ();
			Character oChar = o.Hire ("テスト");
			oChar.AddExp (100);
			Jump.InitParam ();
			Play.User.sGetAntiquityType = sType;
			Play.User.sGetAntiquityItemId = sItem;
			if (bDead) {
				// Zero PP and MP plus a cause of death make the unit count as dead on the result
				// screen.
				oChar.PP.val = 0;
				oChar.MP.val = 0;
				Play.User.sCauseOfDeath = "event-落石";
			}
			o.Load ("jump-result", 3.5f);
			return oChar;
		}

		[Fact]
		public void SurvivorGainsExpAndDepthAndKeepsTheAntiquity ()
		{
			using (Play o = new Play ()) {
				Character oChar = Result (o, "prop_antiquity_01", "item-欠けた土器", false);
				// 13 exp is added to 100, giving 113.
				Assert.Equal ("テストは13の経験値を手に入れた！", o.Text ("/ui-canvas-1/paper/03/text"));
				Assert.Equal ("100 → 113", o.Text ("/ui-canvas-1/paper/04/text"));
				Assert.Equal ("3 → 4", o.Text ("/ui-canvas-1/paper/05/text"));
				// Surviving raises the depth allowed to 2300 m.
				Assert.Equal (2300, Play.User.nDepthAllowed);
				Assert.Equal ("深度2300mまで\n行けるようになった！", o.Text ("/ui-canvas-1/paper/10/text"));
				// A survivor gets background 02; the dead case below shows 01.
				Assert.Null (GameObject.Find ("/bg/ui_jump_result_bg_01"));
				Assert.NotNull (GameObject.Find ("/bg/ui_jump_result_bg_02"));
				o.Click (OK, 3f);
				Assert.Equal ("欠けた土器", o.Text ("/ui-canvas-4/paper/01/text"));
				o.Click (OK);
				Assert.Equal (new[] { "item-欠けた土器" }, Play.User.aItem);
				Assert.Equal ("Resources/scene/jump", o.sScene);
			}
		}

		[Fact]
		public void FullBagRefusesTheAntiquityButSellsIt ()
		{
			using (Play o = new Play ()) {
				Result (o, "prop_antiquity_02", "item-光る小石", false);
				// Filling the bag to ITEM_MAX leaves no room for the antiquity.
				Play.User.aItem.AddRange (Enumerable.Repeat ("item-欠けた土器", Param.ITEM_MAX));
				int nMoney = Play.User.nMoney;
				o.Click (OK, 3f);
				o.Click (OK);
				Assert.Equal ("アイテムはこれ以上持てません。", o.DialogText ());
				o.DialogOK ();
				Assert.Equal (Param.ITEM_MAX, Play.User.aItem.Count);
				Assert.Equal ("Resources/scene/jump-result", o.sScene);
				o.Click ("/ui-canvas-5/menu/button-sell");
				o.DialogOK ();
				// Refused by the full bag, the antiquity is sold for 800 instead, and the item
				// count stays the same.
				Assert.Equal (nMoney + 800, Play.User.nMoney);
				Assert.Equal (Param.ITEM_MAX, Play.User.aItem.Count);
				Assert.Equal ("Resources/scene/jump", o.sScene);
			}
		}

		[Theory]
		[InlineData ("lv1", 3000, 0)]
		[InlineData ("full", 12000, 100)]
		public void ResurrectionNeedsItsMoney (string sButton, int nCost, int nExp)
		{
			using (Play o = new Play ()) {
				Character oChar = Result (o, "", "", true);
				// One short of the cost: the first OK confirms, then the shortage dialog appears
				// and the money stays.
				Play.User.nMoney = nCost - 1;
				o.Click ("/ui-canvas-5/menu/button-resurrect-" + sButton);
				o.DialogOK ();
				Assert.StartsWith ("資金が足りません。", o.DialogText ());
				o.DialogOK ();
				Assert.Equal (nCost - 1, Play.User.nMoney);
				Play.User.nMoney = nCost + 5;
				o.Click ("/ui-canvas-5/menu/button-resurrect-" + sButton);
				o.DialogOK ();
				// With cost + 5 the exact cost is paid, leaving 5; lv1 resets exp to 0 while full
				// keeps the 100.
				Assert.Equal (5, Play.User.nMoney);
				Assert.Equal (nExp, oChar.Exp);
				o.Click (OK);
				Assert.Equal ("Resources/scene/jump", o.sScene);
				// The same unit object stays the only one in the party and is alive again.
				Assert.Same (oChar, Play.User.aCharacter.Single ());
				Assert.True (oChar.IsAlive ());
			}
		}

		[Fact]
		public void DeadUnitIsLostWithoutResurrection ()
		{
			using (Play o = new Play ()) {
				Result (o, "", "", true);
				Assert.NotNull (GameObject.Find ("/bg/ui_jump_result_bg_01"));
				Assert.Null (GameObject.Find ("/bg/ui_jump_result_bg_02"));
				o.Click (OK);
				// Ending without resurrection asks first; the dead unit is removed only after OK.
				Assert.Equal ("ユニットの復活を行わずに終了します。", o.DialogText ());
				Assert.Single (Play.User.aCharacter);
				o.DialogOK ();
				Assert.Empty (Play.User.aCharacter);
				o.Click (OK);
				Assert.Equal ("Resources/scene/jump", o.sScene);
			}
		}

		[Fact]
		public void RikoAndNanachiUnlockBeforeGoingBack ()
		{
			using (Play o = new Play ()) {
				Result (o, "prop_antiquity_04", "item-ぬくもりの石", false);
				// Two unlock dialogs, リコ then ナナチ, appear one after another while still in
				// jump-result, and the scene moves on only after the second OK.
				Play.User.aItem.Add ("item-鳥のぬいぐるみ");
				o.Click (OK, 3f);
				o.Click (OK, 3f);
				Assert.Contains ("『リコ』", o.Text ("/gm-singleton/unlock/paper-text/text"));
				Assert.Equal ("Resources/scene/jump-result", o.sScene);
				o.Click ("/gm-singleton/unlock/button-ok", 3f);
				Assert.Contains ("『ナナチ』", o.Text ("/gm-singleton/unlock/paper-text/text"));
				Assert.Equal ("Resources/scene/jump-result", o.sScene);
				o.Click ("/gm-singleton/unlock/button-ok");
				Assert.Equal (new[] { "spchar-リコ", "spchar-ナナチ" }, Play.User.aUnlockSpcharId);
				Assert.Equal ("Resources/scene/jump", o.sScene);
			}
		}
	}
}

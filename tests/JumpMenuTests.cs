/*
 * Drives the jump menu scenes through the Play harness after a new game. It covers the refusal
 * when there are no units, choosing a unit and starting a jump, setting the target depth with the
 * digit buttons, and moving items between barn and equipment. LoadJump resets the jump parameters
 * and then loads the jump scene. Move switches to a list and clicks its first node button n times.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class JumpMenuTests
	{
		const string sMenu = "/ui-canvas/menu/button-flower_";
		const string BARN_BUTTON = "/ui-canvas/paper/barn/scrollview-equip/content/node-equip(Clone)/button";

		static void LoadJump (Play o)
		{
			Jump.InitParam ();
			o.Load ("jump");
		}

		// no unit: the jump is refused; the menu leads to unit choice (unit02 is chosen) and the jump starts
		[Fact]
		public void MenuAndUnitChoice ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				LoadJump (o);
				o.Click (sMenu + "jump");
				Assert.Equal ("ユニットがいないのでジャンプできません。", o.DialogText ());
				o.DialogOK ();
				// nJumpState stays 0 and the jump button is still there, so the jump did not
				// start.
				Assert.Equal (0, Play.User.nJumpState);
				Assert.NotNull (GameObject.Find (sMenu + "jump"));

				o.Hire ("テスト");
				o.Hire ("アキラ");
				LoadJump (o);
				o.Click (sMenu + "unit", 2f);
				Assert.Equal ("Resources/scene/jump-unit", o.sScene);
				o.Click ("/ui-canvas/paper/unit02", 2f);
				Assert.Equal ("Resources/scene/jump", o.sScene);
				// unit02 selects index 1, the second unit hired, アキラ, and the status line shows
				// that name.
				Assert.Equal (1, Play.User.nCurrenChara);
				Assert.Equal ("アキラ", o.Text ("/ui-canvas/status/jumper"));
				o.Click (sMenu + "jump", 2f);
				Assert.Equal (1, Play.User.nJumpState);
				Assert.Null (GameObject.Find ("/ui-canvas/menu"));
			}
		}

		// +/- clamped to DEPTH_MIN and nDepthAllowed; cancel keeps the target, OK sets it
		[Fact]
		public void Depth ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Play.User.nDepthAllowed = 2500;
				LoadJump (o);
				o.Click (sMenu + "depth", 2f);
				Assert.Equal ("Resources/scene/jump-depth", o.sScene);
				Assert.Equal ("可能範囲：500 ～ 2500", o.Text ("/ui-canvas/paper/range/text"));
				string sD = "/ui-canvas/paper/depth/";
				o.Click (sD + "button-m2", 0.1f);
				// The shown digits are clamped to the 500 minimum here, and after the next button
				// to the 2500 allowed by nDepthAllowed.
				Assert.Equal ("0  0  5  0  0  m", o.Text (sD + "text"));
				o.Click (sD + "button-p1", 0.1f);
				Assert.Equal ("0  2  5  0  0  m", o.Text (sD + "text"));
				o.Click ("/ui-canvas-5/menu/button-cancel", 2f);
				Assert.Equal ("Resources/scene/jump", o.sScene);
				// Cancel leaves nDepthTarget at the value it had before this scene.
				Assert.Equal (1300, Play.User.nDepthTarget);

				o.Load ("jump-depth");
				o.Click (sD + "button-p2", 0.1f);
				o.Click (sD + "button-m3", 0.1f);
				o.Click ("/ui-canvas-5/menu/button-ok", 2f);
				Assert.Equal ("Resources/scene/jump", o.sScene);
				// Reloaded from 1300, p2 and then m3 reach 2200, and OK stores it.
				Assert.Equal (2200, Play.User.nDepthTarget);
			}
		}

		// barn → equip, six at most; OK stores the lists and the equipment's effect; cancel keeps
		[Fact]
		public void Equip ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Character oChar = o.Hire ("テスト");
				int nPP = oChar.PP.valD;
				List<string> aItem = "ロープ 携帯食 ロープ ロープ ロープ ロープ 石灯".Split (' ').Select (s => "item-" + s).ToList ();
				Play.User.aItem.AddRange (aItem);
				LoadJump (o);
				o.Click (sMenu + "equip", 2f);
				Assert.Equal ("Resources/scene/jump-equip", o.sScene);
				// Seven moves from a barn of seven items exceed the six-item limit and bring up
				// the warning. Cancel then leaves both lists as they were.
				Move (o, "barn", 7);
				Assert.Equal ("装備は６つまでです。", o.DialogText ());
				o.DialogOK ();
				o.Click ("/ui-canvas/menu/button-cancel", 2f);
				Assert.Empty (Play.User.aJamperEquip);
				Assert.Equal (aItem, Play.User.aItem);

				o.Load ("jump-equip");
				Move (o, "barn", 1);
				// a second touch while the lists fade moves nothing
				o.Click (BARN_BUTTON, 0.1f);
				o.Click (BARN_BUTTON, 1.2f);
				// Returning the first equipped item, ロープ, leaves only 携帯食 equipped.
				Move (o, "equip", 1);
				o.Click ("/ui-canvas/menu/button-ok", 2f);
				Assert.Equal (new[] { "item-携帯食" }, Play.User.aJamperEquip);
				aItem.RemoveRange (0, 2);
				// The barn loses its first two items, and the returned ロープ comes back at the end.
				Assert.Equal (aItem.Append ("item-ロープ"), Play.User.aItem);
				// Equipping 携帯食 raises this unit's PP by 50.
				Assert.Equal (nPP + 50, oChar.PP.valD);
				Assert.Equal ("携帯食", o.Text ("/ui-canvas/status/equip"));
			}
		}

		// shows the list and moves its first item n times
		static void Move (Play o, string sType, int n)
		{
			o.Click ("/ui-canvas/paper/switch/toggle-" + sType);
			for (int i = 0; i < n; i++) {
				o.Click ("/ui-canvas/paper/" + sType + "/scrollview-equip/content/node-equip(Clone)/button", 1.2f);
			}
		}
	}
}

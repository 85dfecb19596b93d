// Part of the console example that plays Unity's part: the layouts of the jump scenes (jump, jump-depth,
// jump-equip, jump-unit, jump-result), as their scene files would hold them: only the objects, components
// and button bindings that SceneJump, Jump, the other scene scripts and Behalf look up, no art.
using System;
using UnityEngine;
using UnityEngine.UI;
using MbScene;

namespace Example
{
	public static class LayoutJump
	{
		/// <summary>
		/// Maps each scene path to its builder. The paths are the strings that
		/// SceneManager.LoadScene takes, as Program loads Resources/scene/title, and
		/// Layouts.Register calls this.
		/// </summary>
		public static void Register ()
		{
			Engine.RegisterScene ("Resources/scene/jump", Jump);
			Engine.RegisterScene ("Resources/scene/jump-depth", JumpDepth);
			Engine.RegisterScene ("Resources/scene/jump-equip", JumpEquip);
			Engine.RegisterScene ("Resources/scene/jump-unit", JumpUnit);
			Engine.RegisterScene ("Resources/scene/jump-result", JumpResult);
		}

		// ジャンプ
		static void Jump ()
		{
			Build.Common ();

			// 背景: 各層の絵 (Jump は goBG の名前で探す)
			GameObject goBg = Build.Go (null, "bg");
			// Eight layers, bg_abyss_00 up to bg_abyss_07: i runs from 0 through 7 inclusive and
			// stays a single digit after the "0".
			for (int i = 0; i <= 7; i++) {
				Build.Go (goBg, "bg_abyss_0" + i, typeof (SpriteRenderer));
			}
			Build.Go (null, "prop/prop_floor_00");
			Build.Go (null, "bg-f/bg_speedline", typeof (SpriteRenderer));
			GameObject goFg = Build.Go (null, "fg");
			Build.Go (goFg, "curse", typeof (SpriteRenderer));
			Build.Go (goFg, "sickness", typeof (SpriteRenderer));
			Build.Go (goFg, "sea", typeof (SpriteRenderer));
			Build.Go (null, "prop-d");
			Build.Go (null, "antiquity");
			Build.Go (null, "char");
			Build.Go (null, "gum-line", typeof (LineRenderer));

			GameObject goCanvas = Build.Go (null, "ui-canvas");
			// Each name becomes an empty Text under ui-canvas/status, e.g. ui-canvas/status/depth.
			// Go makes status on the first name and finds that same object again for the later
			// ones.
			foreach (string sName in new string[] { "jumper", "level", "pp", "mp", "skill", "equip", "depth", "depth-target" }) {
				Build.Text (goCanvas, "status/" + sName);
			}
			// Go is used rather than Build.Text, so these Text components keep whatever text they
			// start with and only gain a CanvasGroup beside them.
			Build.Go (goCanvas, "largetext/01", typeof (Text), typeof (CanvasGroup));
			Build.Go (goCanvas, "largetext/02", typeof (Text), typeof (CanvasGroup));
			Build.Go (goCanvas, "mw", typeof (CanvasGroup));
			Build.Text (goCanvas, "mw/text");
			Build.Go (goCanvas, "popup");
			Build.Paper (goCanvas, "paper/title", "ジャンプ");
			// Makes ui-canvas/menu-left with its six flower buttons, each already bound to a
			// MenuLeft handler.
			Build.MenuLeft (goCanvas);
			// FadeoutMenu: every child of menu is a flower button
			Build.Flower (goCanvas, "menu/button-flower_jump", "ジャンプ決行");
			Build.Flower (goCanvas, "menu/button-flower_equip", "装備変更");
			Build.Flower (goCanvas, "menu/button-flower_unit", "ユニット変更");
			Build.Flower (goCanvas, "menu/button-flower_depth", "深度変更");

			GameObject goPlace = Build.Go (null, "ui-canvas-selectplace");
			for (int i = 1; i <= 3; i++) {
				// Each place gets an Image and a Button. Bind below reads the Button with
				// GetComponent, so it has to be added here.
				Build.Go (goPlace, "ui_jump_place-" + i, typeof (Image), typeof (Button));
			}

			// gm comes after the layout, and the Bind calls come after gm, because each handler is
			// a method of this SceneJump instance.
			SceneJump oScene = Build.Go (null, "gm", typeof (SceneJump)).GetComponent<SceneJump> ();
			Build.Bind (goCanvas, "menu/button-flower_jump", oScene.OnClickMenuJump);
			Build.Bind (goCanvas, "menu/button-flower_equip", oScene.OnClickMenuEquip);
			Build.Bind (goCanvas, "menu/button-flower_unit", oScene.OnClickMenuUnit);
			Build.Bind (goCanvas, "menu/button-flower_depth", oScene.OnClickMenuDepth);
			Build.Bind (goPlace, "ui_jump_place-1", oScene.OnClickSelectPlace01);
			Build.Bind (goPlace, "ui_jump_place-2", oScene.OnClickSelectPlace02);
			Build.Bind (goPlace, "ui_jump_place-3", oScene.OnClickSelectPlace03);
		}

		// 深度変更
		static void JumpDepth ()
		{
			Build.Common ();
			GameObject goCanvas = Build.Go (null, "ui-canvas");
			Build.Paper (goCanvas, "paper/title", "深度変更");
			// Paper returns the Paper component, so .gameObject is taken to put the six depth
			// buttons under paper/depth.
			GameObject goDepth = Build.Paper (goCanvas, "paper/depth").gameObject;
			Build.Paper (goCanvas, "paper/range");
			// aLabel and aName are parallel arrays. The loop runs over aName.Length and pairs
			// entry i of each, e.g. i = 3 makes button-m1 labelled -10000. Both arrays must keep
			// the same order, and aLabel must be at least as long as aName.
			string[] aLabel = { "+10000", "+1000", "+100", "-10000", "-1000", "-100" };
			string[] aName = { "button-p1", "button-p2", "button-p3", "button-m1", "button-m2", "button-m3" };
			for (int i = 0; i < aName.Length; i++) {
				Build.Button (goDepth, aName[i], aLabel[i]);
			}
			// This is a second root canvas, so its OK and cancel buttons live there rather than
			// under ui-canvas.
			GameObject goCanvas5 = Build.Go (null, "ui-canvas-5");
			Build.Flower (goCanvas5, "menu/button-ok", "変更");
			Build.Flower (goCanvas5, "menu/button-cancel", "キャンセル");

			SceneJumpDepth oScene = Build.Go (null, "gm", typeof (SceneJumpDepth)).GetComponent<SceneJumpDepth> ();
			Build.Bind (goDepth, "button-p1", oScene.OnClickDepthP1);
			Build.Bind (goDepth, "button-p2", oScene.OnClickDepthP2);
			Build.Bind (goDepth, "button-p3", oScene.OnClickDepthP3);
			Build.Bind (goDepth, "button-m1", oScene.OnClickDepthM1);
			Build.Bind (goDepth, "button-m2", oScene.OnClickDepthM2);
			Build.Bind (goDepth, "button-m3", oScene.OnClickDepthM3);
			Build.Bind (goCanvas5, "menu/button-ok", oScene.OnClickMenuOK);
			Build.Bind (goCanvas5, "menu/button-cancel", oScene.OnClickMenuCancel);
		}

		// 装備変更
		static void JumpEquip ()
		{
			Build.Common ();
			GameObject goCanvas = Build.Go (null, "ui-canvas");
			Build.Paper (goCanvas, "paper/title", "装備変更");
			foreach (string sType in new string[] { "equip", "barn" }) {
				// The label is chosen by type: "equip" gives 装備, and "barn" gives 倉庫.
				GameObject goPaper = Build.Paper (goCanvas, "paper/" + sType, (sType == "equip") ? "装備" : "倉庫").gameObject;
				// Making the content path first creates scrollview-equip on the way. The next Go
				// finds that same object and adds the CanvasGroup only if it is missing.
				Build.Go (goPaper, "scrollview-equip/content");
				Build.Go (goPaper, "scrollview-equip", typeof (CanvasGroup));
			}
			GameObject goSwitch = Build.Paper (goCanvas, "paper/switch").gameObject;
			Build.Flower (goCanvas, "menu/button-ok", "OK");
			Build.Flower (goCanvas, "menu/button-cancel", "キャンセル");

			SceneJumpEquip oScene = Build.Go (null, "gm", typeof (SceneJumpEquip)).GetComponent<SceneJumpEquip> ();
			// toggle-equip starts on, because Toggles turns on only the first path, and both
			// toggles share one ToggleGroup on paper/switch. The Label texts after this find the
			// toggles Toggles made and add a child to each.
			Build.Toggles (goSwitch, new string[] { "toggle-equip", "toggle-barn" }, oScene.OnClikcSwitch);
			Build.Text (goSwitch, "toggle-equip/Label", "装備");
			Build.Text (goSwitch, "toggle-barn/Label", "倉庫");
			Build.Bind (goCanvas, "menu/button-ok", oScene.OnClikcOK);
			Build.Bind (goCanvas, "menu/button-cancel", oScene.OnClikcCancel);
		}

		// ユニット変更
		static void JumpUnit ()
		{
			Build.Common ();
			GameObject goCanvas = Build.Go (null, "ui-canvas");
			Build.Paper (goCanvas, "paper/title", "ユニット変更");
			for (int i = 1; i <= 5; i++) {
				// the paper is the button too
				GameObject goUnit = Build.Paper (goCanvas, "paper/unit0" + i).gameObject;
				// Go finds the object that Paper just made at this path instead of making a new
				// one. It adds the Button that Bind needs further down.
				Build.Go (goCanvas, "paper/unit0" + i, typeof (Button));
				Build.Text (goUnit, "text-name");
				Build.Text (goUnit, "param-lv/value");
				Build.Text (goUnit, "param-pp/value");
				Build.Text (goUnit, "param-mp/value");
				Build.Go (goUnit, "char");
			}
			// A plain Text, not a Paper, so it has no text child of its own.
			Build.Text (goCanvas, "paper/offer", "ユニットがいません。パーティで求人を出してください。");
			// no script looks it up, but without a unit it is the only way out of this scene
			Build.MenuLeft (goCanvas);

			SceneJumpUnit oScene = Build.Go (null, "gm", typeof (SceneJumpUnit)).GetComponent<SceneJumpUnit> ();
			Build.Bind (goCanvas, "paper/unit01", oScene.OnClickUnit01);
			Build.Bind (goCanvas, "paper/unit02", oScene.OnClickUnit02);
			Build.Bind (goCanvas, "paper/unit03", oScene.OnClickUnit03);
			Build.Bind (goCanvas, "paper/unit04", oScene.OnClickUnit04);
			Build.Bind (goCanvas, "paper/unit05", oScene.OnClickUnit05);
		}

		// ジャンプの結果
		static void JumpResult ()
		{
			Build.Common ();
			GameObject goBg = Build.Go (null, "bg");
			Build.Go (goBg, "ui_jump_result_bg_01");
			Build.Go (goBg, "ui_jump_result_bg_02");
			Build.Go (null, "ui-base/event");
			Build.Go (null, "char");

			// 一覧
			GameObject goCanvas1 = Build.Go (null, "ui-canvas-1");
			// ToString("D2") pads to two digits, giving paper/01 through paper/10. Only paper/01
			// gets the title text.
			for (int i = 1; i <= 10; i++) {
				Build.Paper (goCanvas1, "paper/" + i.ToString ("D2"), (i == 1) ? "ジャンプの結果" : "");
			}
			Build.Go (null, "ui-canvas-2/black", typeof (CanvasGroup));

			// 遺物
			GameObject goCanvas3 = Build.Go (null, "ui-canvas-3");
			Build.Paper (goCanvas3, "paper/01", "持ち帰った遺物");
			// Makes antiquity_01 through antiquity_04 under ui-canvas-3/antiquity, each with a
			// SpriteRenderer.
			for (int i = 1; i <= 4; i++) {
				Build.Go (goCanvas3, "antiquity/antiquity_0" + i, typeof (SpriteRenderer));
			}
			// Halo puts halo01, halo02 and EffectHalo on ui-canvas-3/antiquity/effect_halo, next
			// to the four antiquities.
			Build.Halo (goCanvas3, "antiquity/effect_halo");
			GameObject goCanvas4 = Build.Go (null, "ui-canvas-4");
			Build.Paper (goCanvas4, "paper/01");
			Build.Paper (goCanvas4, "paper/02");

			GameObject goCanvas5 = Build.Go (null, "ui-canvas-5");
			Build.Flower (goCanvas5, "menu/button-ok", "OK");
			Build.Flower (goCanvas5, "menu/button-sell", "売却");
			// The \n breaks the label into two lines, the name above its price.
			Build.Flower (goCanvas5, "menu/button-resurrect-lv1", "Lv1復活\n3,000 オース");
			Build.Flower (goCanvas5, "menu/button-resurrect-full", "完全復活\n12,000 オース");

			// As in the other layouts, gm and its bindings come last, once the four menu buttons
			// already exist.
			SceneJumpResult oScene = Build.Go (null, "gm", typeof (SceneJumpResult)).GetComponent<SceneJumpResult> ();
			Build.Bind (goCanvas5, "menu/button-ok", oScene.OnClickMenuOK);
			Build.Bind (goCanvas5, "menu/button-sell", oScene.OnClickMenuSell);
			Build.Bind (goCanvas5, "menu/button-resurrect-lv1", oScene.OnClickMenuResurrectLv1);
			Build.Bind (goCanvas5, "menu/button-resurrect-full", oScene.OnClickMenuResurrectFull);
		}
	}
}

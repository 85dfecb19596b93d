// Part of the console example that plays Unity's part: the layouts of the menu scenes (title, etc-prologue,
// etc-menuonly, etc-epilogue, config, shop, collection-spchar), as their scene files would hold them:
// only the objects, components and button bindings that the scene scripts look up, no art.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MbScene;

namespace Example
{
	/// <summary>
	/// Builds the title, prologue, epilogue, menu-only, config, shop and special-character
	/// collection scenes. Each builder starts from Build.Common and ends by adding gm with its
	/// scene class and binding buttons to that instance.
	/// </summary>
	public static class LayoutMenu
	{
		public static void Register ()
		{
			Engine.RegisterScene ("Resources/scene/title", Title);
			// The lambda defers the build until the scene is made. The function it passes adds
			// SceneEtcPrologue to gm and hands back its OnClickOK as the button's handler.
			// Prologue and epilogue therefore share one layout and differ only in that class.
			Engine.RegisterScene ("Resources/scene/etc-prologue", () => EtcText (go => go.AddComponent<SceneEtcPrologue> ().OnClickOK));
			Engine.RegisterScene ("Resources/scene/etc-menuonly", EtcMenuonly);
			Engine.RegisterScene ("Resources/scene/etc-epilogue", () => EtcText (go => go.AddComponent<SceneEtcEpilogue> ().OnClickOK));
			Engine.RegisterScene ("Resources/scene/config", Config);
			Engine.RegisterScene ("Resources/scene/shop", Shop);
			Engine.RegisterScene ("Resources/scene/collection-spchar", CollectionSpchar);
		}

		// タイトル
		static void Title ()
		{
			Build.Common ();
			GameObject goCanvas = Build.Go (null, "ui-canvas");
			Build.MenuLeft (goCanvas);
			// Makes paper/01 through paper/07. "0" + i stays two digits only because i never
			// passes 9.
			for (int i = 1; i <= 7; i++) {
				Build.Paper (goCanvas, "paper/0" + i);
			}
			Build.Go (goCanvas, "title");
			Build.Flower (goCanvas, "menu/button-start", "スタート");

			SceneTitle oScene = Build.Go (null, "gm", typeof (SceneTitle)).GetComponent<SceneTitle> ();
			Build.Bind (goCanvas, "menu/button-start", oScene.OnClickMenuStart);
		}

		// プロローグ、エピローグ: fScene adds the scene's class to gm and gives its OnClickOK
		static void EtcText (Func<GameObject, UnityAction> fScene)
		{
			Build.Common ();
			GameObject goCanvas = Build.Go (null, "ui-canvas");
			Build.Text (goCanvas, "text/main");
			Build.Flower (goCanvas, "menu/button", "次へ");

			// Go makes a bare gm, and fScene adds the scene class to it. The result is bound to
			// menu/button, so gm must exist before the call.
			Build.Bind (goCanvas, "menu/button", fScene (Build.Go (null, "gm")));
		}

		// メニューのみ (プロローグの後、チュートリアルが始まる画面)
		static void EtcMenuonly ()
		{
			Build.Common ();
			GameObject goCanvas = Build.Go (null, "ui-canvas");
			Build.MenuLeft (goCanvas);

			// No buttons are bound here, since Build.MenuLeft already binds the menu-left buttons
			// to MenuLeft.
			Build.Go (null, "gm", typeof (SceneEtcMenuonly));
		}

		// 設定
		static void Config ()
		{
			Build.Common ();
			GameObject goCanvas = Build.Go (null, "ui-canvas");
			Build.MenuLeft (goCanvas);
			Build.Paper (goCanvas, "paper/title", "設定");
			// No label is given, so this button's Text starts empty.
			Build.Flower (goCanvas, "menu/button-mute");
			Build.Flower (goCanvas, "menu/button-datareset", "データ初期化");
			Build.Flower (goCanvas, "menu/button-site", "サイト");
			Build.Flower (goCanvas, "menu/button-title", "タイトルへ");

			SceneConfig oScene = Build.Go (null, "gm", typeof (SceneConfig)).GetComponent<SceneConfig> ();
			Build.Bind (goCanvas, "menu/button-mute", oScene.OnClickMenuMute);
			Build.Bind (goCanvas, "menu/button-datareset", oScene.OnClickMenuDatareset);
			Build.Bind (goCanvas, "menu/button-site", oScene.OnClickMenuSite);
			Build.Bind (goCanvas, "menu/button-title", oScene.OnClickMenuTitle);
		}

		// ショップ
		static void Shop ()
		{
			Build.Common ();
			GameObject goCanvas = Build.Go (null, "ui-canvas");
			Build.MenuLeft (goCanvas);
			Build.Paper (goCanvas, "paper/title", "ショップ");
			Build.Paper (goCanvas, "paper/money");
			foreach (string sType in new string[] { "buy", "sell" }) {
				GameObject goPaper = Build.Paper (goCanvas, "paper/" + sType, (sType == "buy") ? "購入" : "売却").gameObject;
				Build.Go (goPaper, "scrollview-equip/content");
				Build.Go (goPaper, "scrollview-equip", typeof (CanvasGroup));
			}
			GameObject goSwitch = Build.Paper (goCanvas, "paper/switch").gameObject;
			Build.Flower (goCanvas, "menu/button-buy", "買う");
			Build.Flower (goCanvas, "menu/button-sell", "売る");
			Build.Flower (goCanvas, "menu/button-sellallcashitem", "換金用アイテムを\n全て売る");

			SceneShop oScene = Build.Go (null, "gm", typeof (SceneShop)).GetComponent<SceneShop> ();
			// toggle-buy starts on and toggle-sell off, both in one ToggleGroup on paper/switch. A
			// change on either calls the scene's switch handler.
			Build.Toggles (goSwitch, new string[] { "toggle-buy", "toggle-sell" }, oScene.OnClikcSwitch);
			Build.Text (goSwitch, "toggle-buy/Label", "買う");
			Build.Text (goSwitch, "toggle-sell/Label", "売る");
			Build.Bind (goCanvas, "menu/button-buy", oScene.OnClikcBuy);
			Build.Bind (goCanvas, "menu/button-sell", oScene.OnClickSell);
			Build.Bind (goCanvas, "menu/button-sellallcashitem", oScene.OnClickSellAllCashItem);
		}

		// コレクション (特殊キャラ)
		static void CollectionSpchar ()
		{
			Build.Common ();
			GameObject goCanvas = Build.Go (null, "ui-canvas");
			Build.MenuLeft (goCanvas);
			Build.Paper (goCanvas, "paper/title", "コレクション");
			Build.Paper (goCanvas, "paper/name");
			Build.Paper (goCanvas, "paper/desc");
			// These are plain buttons, not flower buttons, so they have no Image child or
			// ButtonFlower.
			Build.Button (goCanvas, "menu/button-m", "＜");
			Build.Button (goCanvas, "menu/button-p", "＞");
			Build.Text (goCanvas, "menu/count/text");
			// A root named char holds a child also named char, so that child's path is char/char.
			GameObject goChar = Build.Go (null, "char");
			// Halo gives the char root an effect_halo with halo01, halo02 and EffectHalo.
			Build.Halo (goChar, "effect_halo");
			Build.Go (goChar, "lock", typeof (SpriteRenderer));
			Build.Go (goChar, "char");

			SceneCollectionSpchar oScene = Build.Go (null, "gm", typeof (SceneCollectionSpchar)).GetComponent<SceneCollectionSpchar> ();
			Build.Bind (goCanvas, "menu/button-p", oScene.OnClickMoveP);
			Build.Bind (goCanvas, "menu/button-m", oScene.OnClickMoveM);
		}
	}
}

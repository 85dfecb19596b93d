// Part of the console example that plays Unity's part: small helpers with which the layouts
// build a scene's or a prefab's objects, as a scene file would hold them (no art, no positions).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TallaVik;

namespace Example
{
	public static class Build
	{
		// Finds or makes the object at sPath ("a/b/c") under goParent (a root when null), with the components given
		public static GameObject Go (GameObject goParent, string sPath, params Type[] aType)
		{
			GameObject go = goParent;
			foreach (string sName in sPath.Split ('/')) {
				Transform t = (go == null) ? null : go.transform.Find (sName);
				if (go == null) {
					foreach (GameObject goRoot in Engine.Roots) {
						if (goRoot.name == sName && goRoot.transform.parent == null) {
							t = goRoot.transform;
						}
					}
				}
				if (t == null) {
					GameObject goNew = new GameObject (sName);
					if (go != null) {
						goNew.transform.SetParent (go.transform, false);
					}
					t = goNew.transform;
				}
				go = t.gameObject;
			}
			foreach (Type oType in aType) {
				if (go.GetComponent (oType) == null) {
					go.AddComponent (oType);
				}
			}
			return go;
		}

		// A text
		public static Text Text (GameObject goParent, string sPath, string sText = "")
		{
			Text o = Go (goParent, sPath, typeof (Text)).GetComponent<Text> ();
			o.text = sText;
			return o;
		}

		// A Paper: at least one child, text with Text
		public static Paper Paper (GameObject goParent, string sPath, string sText = "")
		{
			GameObject go = Go (goParent, sPath);
			Text (go, "text", sText);
			return go.AddComponent<Paper> ();
		}

		// A flower button: Button, ButtonFlower, CanvasGroup, children Text and Image
		public static GameObject Flower (GameObject goParent, string sPath, string sText = "")
		{
			GameObject go = Go (goParent, sPath, typeof (Button), typeof (CanvasGroup));
			Text (go, "Text", sText);
			Go (go, "Image", typeof (Image));
			go.AddComponent<ButtonFlower> ();
			return go;
		}

		// A plain button: Button, CanvasGroup, child Text
		public static GameObject Button (GameObject goParent, string sPath, string sText = "")
		{
			GameObject go = Go (goParent, sPath, typeof (Button), typeof (CanvasGroup));
			Text (go, "Text", sText);
			return go;
		}

		// Binds a button's onClick to a handler, as a scene file's persistent listener does
		public static void Bind (GameObject goParent, string sPath, UnityAction cb)
		{
			Go (goParent, sPath).GetComponent<Button> ().onClick.AddListener (cb);
		}

		// Toggles paired in one ToggleGroup, the first on; each value change calls cb
		public static void Toggles (GameObject goParent, string[] aPath, UnityAction cb)
		{
			ToggleGroup oGroup = goParent.GetComponent<ToggleGroup> () ?? goParent.AddComponent<ToggleGroup> ();
			for (int i = 0; i < aPath.Length; i++) {
				Toggle o = Go (goParent, aPath[i], typeof (Toggle)).GetComponent<Toggle> ();
				o.isOn = (i == 0);
				o.group = oGroup;
				o.onValueChanged.AddListener ((bool b) => cb ());
			}
		}

		// ui-canvas/menu-left: the six flower buttons bound to MenuLeft's handlers, MenuLeft added after
		// them (its Start hides button-leftmenu-money once the buttons' own Start has run)
		public static GameObject MenuLeft (GameObject goCanvas)
		{
			GameObject go = Go (goCanvas, "menu-left");
			Flower (go, "button-leftmenu-party", "パーティ");
			Flower (go, "button-leftmenu-jump", "ジャンプ");
			Flower (go, "button-leftmenu-shop", "ショップ");
			Flower (go, "button-leftmenu-money", "資金");
			Flower (go, "button-leftmenu-collection", "コレクション");
			Flower (go, "button-leftmenu-config", "設定");
			TallaVik.MenuLeft o = go.GetComponent<TallaVik.MenuLeft> () ?? go.AddComponent<TallaVik.MenuLeft> ();
			Bind (go, "button-leftmenu-party", o.OnClickParty);
			Bind (go, "button-leftmenu-jump", o.OnClickJump);
			Bind (go, "button-leftmenu-shop", o.OnClickShop);
			Bind (go, "button-leftmenu-money", o.OnClickMoney);
			Bind (go, "button-leftmenu-collection", o.OnClickCollection);
			Bind (go, "button-leftmenu-config", o.OnClickConfig);
			return go;
		}

		// An effect_halo: EffectHalo with children halo01 and halo02
		public static GameObject Halo (GameObject goParent, string sPath)
		{
			GameObject go = Go (goParent, sPath);
			Go (go, "halo01");
			Go (go, "halo02");
			if (go.GetComponent<MbEffect.EffectHalo> () == null) {
				go.AddComponent<MbEffect.EffectHalo> ();
			}
			return go;
		}

		// What every scene has: the camera and FadeCanvas
		public static void Common ()
		{
			Go (null, "Main Camera", typeof (Camera), typeof (MbCamera.GameCamera));
			Go (null, "FadeCanvas", typeof (Fade));
		}
	}
}

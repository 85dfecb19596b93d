// Part of the console example that plays Unity's part: the prefab prefab/gm/gm-singleton (made once by
// Gm.GMSingleton.CreateIfNotExists and kept across scenes): Master, UserData and Sound on the root, and the
// dialogs modal-dialog, unlock and tutorial with the children and button bindings their scripts look up.
using System;
using UnityEngine;
using UnityEngine.UI;
using TallaVik;

namespace Example
{
	public static class LayoutSingleton
	{
		public static void Register ()
		{
			Engine.RegisterPrefab ("prefab/gm/gm-singleton", GmSingleton);
		}

		static void GmSingleton (GameObject go)
		{
			go.AddComponent<Master> ();
			go.AddComponent<UserData> ();
			go.AddComponent<Sound> ();
			ModalDialog (Build.Go (go, "modal-dialog"));
			Unlock (Build.Go (go, "unlock"));
			Tutorial (Build.Go (go, "tutorial"));
		}

		// ModalDialog: bg (CanvasGroup), paper-title, paper-text, button-ok, button-ok-1, button-cancel
		// (its Awake finds them, so they come with the prefab)
		static void ModalDialog (GameObject go)
		{
			Build.Go (go, "bg", typeof (CanvasGroup));
			Build.Paper (go, "paper-title");
			Build.Paper (go, "paper-text");
			Build.Button (go, "button-ok", "OK");
			Build.Button (go, "button-ok-1", "OK");
			Build.Button (go, "button-cancel", "キャンセル");
			TallaVik.ModalDialog o = go.AddComponent<TallaVik.ModalDialog> ();
			Build.Bind (go, "button-ok", o.OnOK);
			Build.Bind (go, "button-ok-1", o.OnOK);
			Build.Bind (go, "button-cancel", o.OnCancel);
		}

		// Unlock: bg (CanvasGroup), paper-text, button-ok, shown when a special character is unlocked
		static void Unlock (GameObject go)
		{
			Build.Go (go, "bg", typeof (CanvasGroup));
			Build.Paper (go, "paper-text");
			Build.Button (go, "button-ok", "OK");
			TallaVik.Unlock o = go.AddComponent<TallaVik.Unlock> ();
			Build.Bind (go, "button-ok", o.OnOK);
		}

		// Tutorial: hand (Image), bg (CanvasGroup) with the flower buttons button-ok and button-end and the
		// texts text/title and text/main; Tutorial is added after the buttons, as its Start calls their
		// SetTouchAction, which needs their own Start to have run
		static void Tutorial (GameObject go)
		{
			Build.Go (go, "hand", typeof (Image));
			GameObject goBg = Build.Go (go, "bg", typeof (CanvasGroup));
			Build.Flower (goBg, "button-ok", "OK");
			Build.Flower (goBg, "button-end", "終了");
			Build.Text (goBg, "text/title");
			Build.Text (goBg, "text/main");
			TallaVik.Tutorial o = go.AddComponent<TallaVik.Tutorial> ();
			Build.Bind (goBg, "button-ok", o.OnOK);
			Build.Bind (goBg, "button-end", o.OnEnd);
		}
	}
}

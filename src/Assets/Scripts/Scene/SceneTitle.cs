/*
 * Runs the title screen and starts the game from it. Start ensures the GM singleton exists and
 * fades in. It marks the user as being on the title, disables five left-menu entries, shows seven
 * paper panels at once, and pulses the title logo forever. OnClickMenuStart hides the papers one
 * after another, and picks and loads the next scene when the second paper's hide finishes.
 */
using UnityEngine;
using DG.Tweening;

namespace MbScene
{
	[System.Serializable]
	public class SceneTitle : SceneBase
	{
	
		// Use this for initialization
		void Start ()
		{
			Gm.GMSingleton.CreateIfNotExists ();

			// フェードインしながらスタート
			GameObject goFade = GameObject.Find ("/FadeCanvas");
			if (goFade == null) {
				// Without a FadeCanvas, everything below is skipped, including the title flag and
				// menu setup.
				return;
			}
			Fade oFade = goFade.GetComponent<Fade> ();
			oFade.cutoutRange = 1.0f;
			oFade.FadeOut (Game.Param.TRANSITION_DURATION);

			Util.SingletonMonoBehaviour<UserData>.Instance.bTitle = true;

			TallaVik.MenuLeft oMenuLeft = GameObject.Find ("/ui-canvas/menu-left").GetComponent<TallaVik.MenuLeft> ();
			oMenuLeft.SetDisable ("party");
			oMenuLeft.SetDisable ("jump");
			oMenuLeft.SetDisable ("shop");
			oMenuLeft.SetDisable ("money");
			oMenuLeft.SetDisable ("collection");

			for (int i = 1; i <= 7; i++) {
				// Builds paths /ui-canvas/paper/01 to 07; the "0" prefix only holds for
				// single-digit indices.
				TallaVik.Paper oPaper = GameObject.Find ("/ui-canvas/paper/0" + i).GetComponent<TallaVik.Paper> ();
				oPaper.Show (0.0f, 0.0f, () => {
				});
			}

			GameObject goTitle = GameObject.Find ("/ui-canvas/title");
			Sequence oSeq = DOTween.Sequence ();
			oSeq.Append (goTitle.transform.DOScale (1.35f, 3.0f));
			oSeq.Append (goTitle.transform.DOScale (1.3f, 3.0f));
			// -1 loops forever: scale to 1.35 over 3 s, then to 1.3 over 3 s, giving a 6 s cycle.
			oSeq.SetLoops (-1);
			oSeq.Play ();
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		public void OnClickMenuStart ()
		{
			GameObject.Find ("/ui-canvas/menu/button-start").GetComponent<TallaVik.ButtonFlower> ().SetTouchAction (false);

			Util.Delegate.NoArg delStart = () => {
				Util.SingletonMonoBehaviour<UserData>.Instance.bTitle = false;
				// If bPrologue is false, go to the prologue. If it is true and the saved scene is
				// the title, go to party. Otherwise resume the saved scene.
				string sNext = (Util.SingletonMonoBehaviour<UserData>.Instance.bPrologue) ? ((Util.SingletonMonoBehaviour<UserData>.Instance.sScene == "Resources/scene/title") ? "Resources/scene/party" : Util.SingletonMonoBehaviour<UserData>.Instance.sScene) : ("Resources/scene/etc-prologue");
				ChangeScene (sNext);
				// The tutorial plays only when not entering the prologue.
				if (sNext != "Resources/scene/etc-prologue") {
					Util.SingletonMonoBehaviour<TallaVik.Tutorial>.Instance.Play ();
				}
			};
			for (int i = 1; i <= 7; i++) {
				TallaVik.Paper oPaper = GameObject.Find ("/ui-canvas/paper/0" + i).GetComponent<TallaVik.Paper> ();
				// Delays run 0, 0.1 … 0.6 s; only paper 2 carries delStart, so the scene change
				// runs once.
				oPaper.Hide (0.1f * (i - 1), .5f, (i == 2) ? delStart : () => {
				});
			}
		}
	}

}

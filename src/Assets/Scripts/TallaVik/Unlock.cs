/*
 * Announces that a special character can now be hired, on a panel whose background CanvasGroup
 * starts transparent and does not block input. Setup finds the display name, writes the text and
 * hides the OK button. Show fades in the panel, then the text, then the button. OnOK runs these
 * steps backwards and then calls the stored callback once. Setup must come before Show, because
 * Show uses the paper that Setup finds.
 */
using UnityEngine;
using DG.Tweening;
using Util;

namespace TallaVik
{
	// 特殊キャラ解放のお知らせ（/gm-singleton/unlock）
	public class Unlock : SingletonMonoBehaviour <Unlock>
	{
		Delegate.NoArg callbackOK;
		private CanvasGroup oCG;
		private Paper oPaperText;


		protected override void Awake ()
		{
			base.Awake ();
			oCG = gameObject.transform.Find ("bg").GetComponent <CanvasGroup>();
			oCG.alpha = 0f;
			oCG.blocksRaycasts = false;

			callbackOK = null;

			gameObject.transform.Find ("button-ok").gameObject.SetActive (false);
		}


		public Unlock Setup (string spcharId, Delegate.NoArg cb)
		{
			oPaperText = gameObject.transform.Find ("paper-text").GetComponent <Paper>();

			// An id that is not in SpcharUnlock is shown as the raw id.
			string sName = spcharId;
			foreach (DataMaster.Spchar o in SingletonMonoBehaviour <Master>.Instance.SpcharUnlock) {
				if (o.id == spcharId) {
					sName = o.name;
					break;
				}
			}

			oPaperText.SetText ("『" + sName + "』が\n仲間になれるようになった！");

			gameObject.transform.Find ("button-ok").GetComponent <CanvasGroup>().alpha = 0f;

			callbackOK = cb;

			return this;
		}


		public void Show ()
		{
			oCG.blocksRaycasts = true;
			oCG.interactable = true;
			oCG.DOFade (1f, 0.3f).OnComplete (() => {
				gameObject.transform.Find ("button-ok").gameObject.SetActive (true);

				oPaperText.Show (0f, 0.2f, () => {
					gameObject.transform.Find ("button-ok").GetComponent <CanvasGroup>().DOFade (1f, 0.2f);
				} );
			} );
		}

		public void OnOK ()
		{
			gameObject.transform.Find ("button-ok").GetComponent <CanvasGroup>().DOFade (0f, 0.2f).OnComplete (() => {
				oPaperText.Hide (0f, 0.2f, () => {
					gameObject.transform.Find ("button-ok").gameObject.SetActive (false);

					oCG.DOFade (0f, 0.2f).OnComplete (() => {
						oCG.blocksRaycasts = false;

						// The callback is cleared before it is called, so a Setup or a second OnOK
						// made inside it cannot run the old one again.
						Delegate.NoArg cb = callbackOK;
						callbackOK = null;

						if (cb != null) {
							cb ();
						}
					} );
				} );
			} );
		}
	}
}

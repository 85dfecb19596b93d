/*
 * Runs one modal dialog with a title paper, a text paper, and either one OK button or an OK/Cancel
 * pair. A caller fills it with Setup, which returns the same instance, and then calls Show. Show
 * fades in the background, picks the button layout, slides in both papers and then fades the
 * buttons in. OnOK and OnCancel play these steps in reverse and run the stored callback only after
 * the background has faded out. Setup must come first, because Show relies on the paper
 * references, layout flag and callbacks it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Util;

namespace TallaVik
{
	public class ModalDialog : SingletonMonoBehaviour <ModalDialog>
	{
		/// <summary>
		/// Stored by Setup and read at the very end of OnOK or OnCancel; either may be null, in
		/// which case closing just finishes.
		/// </summary>
		Delegate.NoArg callbackOK;
		Delegate.NoArg callbackCancel;
		private CanvasGroup oCG;
		private Paper oPaperTitle;
		private Paper oPaperText;
		/// <summary>
		/// True when Setup received a null cancel label, which selects the lone button-ok-1 instead
		/// of button-ok plus button-cancel.
		/// </summary>
		private bool bIsOK1;


		protected override void Awake ()
		{
			base.Awake ();
			// The bg group starts transparent and lets clicks through, so the dialog is invisible
			// and inert until Show.
			oCG = gameObject.transform.Find ("bg").GetComponent <CanvasGroup>();
			oCG.alpha = 0f;
			oCG.blocksRaycasts = false;

			callbackOK = null;
			callbackCancel = null;

			gameObject.transform.Find ("button-ok-1").gameObject.SetActive (false);
			gameObject.transform.Find ("button-ok").gameObject.SetActive (false);
			gameObject.transform.Find ("button-cancel").gameObject.SetActive (false);
		}


		// Update is called once per frame
		void Update ()
		{
		}

		public ModalDialog Setup (
			string sTitle,
			string sMain,
			string sOK,
			string sCancel,
			Delegate.NoArg cbOK,
			Delegate.NoArg cbCancel = null
		) {
			oPaperTitle = gameObject.transform.Find ("paper-title").GetComponent <Paper>();
			oPaperText = gameObject.transform.Find ("paper-text").GetComponent <Paper>();

			oPaperTitle.SetText (sTitle);
			oPaperText.SetText (sMain);

			gameObject.transform.Find ("button-ok/Text").GetComponent <Text>().text = sOK;
			gameObject.transform.Find ("button-ok-1/Text").GetComponent <Text>().text = sOK;
			gameObject.transform.Find ("button-cancel/Text").GetComponent <Text>().text = sCancel;

			// Only a null sCancel selects one-button mode; any other label keeps both buttons.
			bIsOK1 = sCancel == null; 

			// Zero-duration fades make every button transparent at once, so Show can fade them in
			// after the papers arrive.
			gameObject.transform.Find ("button-ok-1").GetComponent <CanvasGroup>().DOFade (0f, 0f);
			gameObject.transform.Find ("button-ok").GetComponent <CanvasGroup>().DOFade (0f, 0f);
			gameObject.transform.Find ("button-cancel").GetComponent <CanvasGroup>().DOFade (0f, 0f);

			callbackOK = cbOK;
			callbackCancel = cbCancel;

			return this;
		}


		public void Show ()
		{
			oCG.blocksRaycasts = true;
			oCG.interactable = true;
			// Buttons are activated only once the background fade ends. The text paper starts 0.1s
			// after the title, and its completion starts the button fade-in.
			oCG.DOFade (1f, 0.3f).OnComplete (() => {
				if (bIsOK1) {
					gameObject.transform.Find ("button-ok-1").gameObject.SetActive (true);
					gameObject.transform.Find ("button-ok").gameObject.SetActive (false);
					gameObject.transform.Find ("button-cancel").gameObject.SetActive (false);
				} else {
					gameObject.transform.Find ("button-ok-1").gameObject.SetActive (false);
					gameObject.transform.Find ("button-ok").gameObject.SetActive (true);
					gameObject.transform.Find ("button-cancel").gameObject.SetActive (true);
				}

				oPaperTitle.Show (0f, 0.2f, () => {} );
				oPaperText.Show (0.1f, 0.2f, () => {
					gameObject.transform.Find ("button-ok-1").GetComponent <CanvasGroup>().DOFade (1f, 0.2f);
					gameObject.transform.Find ("button-ok").GetComponent <CanvasGroup>().DOFade (1f, 0.2f);
					gameObject.transform.Find ("button-cancel").GetComponent <CanvasGroup>().DOFade (1f, 0.2f);
				});
			} );
		}

		public void OnOK ()
		{
			gameObject.transform.Find ("button-ok-1").GetComponent <CanvasGroup>().DOFade (0f, 0.2f);
			gameObject.transform.Find ("button-ok").GetComponent <CanvasGroup>().DOFade (0f, 0.2f);
			// Only the cancel button's fade drives the rest, and all three last 0.2s, so they end
			// together. Then the text slides out, the title follows 0.1s later, the buttons are
			// deactivated and the background fades.
			gameObject.transform.Find ("button-cancel").GetComponent <CanvasGroup>().DOFade (0f, 0.2f).OnComplete (() => {
				oPaperText.Hide (0f, 0.2f, () => {} );
				oPaperTitle.Hide (0.1f, 0.2f, () => {
					gameObject.transform.Find ("button-ok-1").gameObject.SetActive (false);
					gameObject.transform.Find ("button-ok").gameObject.SetActive (false);
					gameObject.transform.Find ("button-cancel").gameObject.SetActive (false);

					oCG.DOFade (0f, 0.2f).OnComplete (() => {
						// Raycasts are released before callbackOK runs, so the dialog no longer
						// blocks input while the caller's code executes.
						oCG.blocksRaycasts = false;

						if (callbackOK != null) {
							callbackOK ();
						}
					} );
				} );
			} );
		}

		public void OnCancel ()
		{
			gameObject.transform.Find ("button-ok-1").GetComponent <CanvasGroup>().DOFade (0f, 0.2f);
			gameObject.transform.Find ("button-ok").GetComponent <CanvasGroup>().DOFade (0f, 0.2f);
			// Same close sequence as OnOK, except that callbackCancel runs at the end.
			gameObject.transform.Find ("button-cancel").GetComponent <CanvasGroup>().DOFade (0f, 0.2f).OnComplete (() => {
				oPaperText.Hide (0f, 0.2f, () => {} );
				oPaperTitle.Hide (0.1f, 0.2f, () => {
					gameObject.transform.Find ("button-ok-1").gameObject.SetActive (false);
					gameObject.transform.Find ("button-ok").gameObject.SetActive (false);
					gameObject.transform.Find ("button-cancel").gameObject.SetActive (false);

					oCG.DOFade (0f, 0.2f).OnComplete (() => {
						oCG.blocksRaycasts = false;

						if (callbackCancel != null) {
							callbackCancel ();
						}
					} );
				} );
			} );
		}
	}
}

/*
 * Slides a panel's children sideways between their layout positions and a point offset units to
 * the right, playing a sound when the move has a duration. Start records each child's X and parks
 * the child to the side. Show and Hide move the children back and forth after a delay, and bIsShow
 * makes a repeated call in the same direction do nothing.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Util;

namespace TallaVik
{
	public class Paper : MonoBehaviour
	{
		public int offset = 1920;
		/// <summary>
		/// Indexed by child order, so children must not be added or reordered after Start.
		/// </summary>
		List <float> aPos = new List <float> ();
		float posTarget;
		bool bIsShow;

		// Use this for initialization
		void Start ()
		{
			for (int i = 0; i < gameObject.transform.childCount; i++) {
				GameObject o = gameObject.transform.GetChild (i).gameObject;

				aPos.Add (o.transform.localPosition.x);
				o.transform.DOLocalMoveX (o.transform.localPosition.x + offset, 0);
			}
		}

		// Update is called once per frame
		void Update ()
		{
		}

		public void Show (float fInterval, float fDuration, Delegate.NoArg cb)
		{
			// Returns without calling cb when already shown, so a caller waiting on cb is never
			// resumed.
			if (bIsShow) {
				return;
			}

			bIsShow = true;

			Sequence s = DOTween.Sequence ();
			s.AppendInterval (fInterval);
			s.AppendCallback (() => {
				// Built with the child count; each child tween that completes calls Pass once, and
				// cb is the callback handed to it.
				Flow flow = new Flow (gameObject.transform.childCount, (Hashtable h) => {
					cb ();
				} );

				for (int i = 0; i < gameObject.transform.childCount; i++) {
					GameObject o = gameObject.transform.GetChild (i).gameObject;

					o.transform.DOLocalMoveX (aPos [i], fDuration).OnComplete (() => {
						flow.Pass (null, null);
					}
					);
				}

				if (fDuration > 0) {
					SingletonMonoBehaviour <Sound>.Instance.Play ("se001");
				}
			} );
			s.Play ();
		}

		public void Hide (float fInterval, float fDuration, Delegate.NoArg cb)
		{
			if (!bIsShow) {
				return;
			}

			bIsShow = false;

			Sequence s = DOTween.Sequence ();
			s.AppendInterval (fInterval);
			s.AppendCallback (() => {
				Flow flow = new Flow (gameObject.transform.childCount, (Hashtable h) => {
					cb ();
				} );

				for (int i = 0; i < gameObject.transform.childCount; i++) {
					GameObject o = gameObject.transform.GetChild (i).gameObject;

					// The hidden spot is the recorded X plus offset; with the default 1920, a
					// child recorded at 40 goes to 1960.
					o.transform.DOLocalMoveX (aPos [i] + offset, fDuration).OnComplete (() => {
						flow.Pass (null, null);
					}
					);
				}

				if (fDuration > 0) {
					SingletonMonoBehaviour <Sound>.Instance.Play ("se001");
				}
			} );
			s.Play ();
		}

		public void SetText (string s)
		{
			Text o = gameObject.transform.Find ("text").GetComponent <Text>();

			if (o != null) {
				o.text = s;
			}
		}
	}
}

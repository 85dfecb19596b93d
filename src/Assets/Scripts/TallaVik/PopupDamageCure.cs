/*
 * Spawns short-lived damage or cure popups from a prefab and animates them. Create and CreateO
 * load the prefab and place it at a random spot around one of two fixed anchors under the popup
 * canvas. They then write the text and call Init, which fades the popup in, holds it, fades it out
 * and destroys it while it drifts sideways and drops.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Util;

namespace TallaVik
{
	public class PopupDamageCure : MonoBehaviour
	{
		CanvasGroup oCG;

		// Use this for initialization
		void Start ()
		{
		}

		// Update is called once per frame
		void Update ()
		{
		}

		public void Init (bool isMoveRight)
		{
			oCG = gameObject.GetComponent <CanvasGroup>();
			oCG.alpha = 0f;

			// Timeline: 0.2s fade in, 0.8s hold, 0.5s fade out, so the object is destroyed about
			// 1.5s after Init.
			Sequence s = DOTween.Sequence ();
			s.Append (oCG.DOFade (1f, 0.2f));
			s.AppendInterval (0.8f);
			s.Append (oCG.DOFade (0f, 0.5f));
			s.AppendCallback (() => {
				Destroy (gameObject);
			} );
			s.Play ();

			if (isMoveRight) {
				gameObject.transform.DOMoveX (gameObject.transform.localPosition.x + 100, 0.6f).SetEase(Ease.Linear);
			} else {
				gameObject.transform.DOMoveX (gameObject.transform.localPosition.x - 100, 0.6f).SetEase(Ease.Linear);
			}
			// The X and Y tweens run alongside the fade and finish at 0.6s; the bounce ease makes
			// the drop settle in small hops.
			gameObject.transform.DOMoveY (gameObject.transform.localPosition.y - 50, 0.6f).SetEase(Ease.OutBounce);

			Image oi = gameObject.transform.Find ("image").GetComponent <Image>();
			oi.color = Color.white;
			oi.DOColor (Color.black, 0.3f);

			Text ot = gameObject.transform.Find ("text").GetComponent <Text>();
			Color c = ot.color;
			// The text flashes white and returns to its prefab colour over 0.3s, while the image
			// goes from white to black.
			ot.color = Color.white;
			ot.DOColor (c, 0.3f);
		}

		public void SetText (string s)
		{
			gameObject.transform.Find ("text").GetComponent <Text>().text = s;
		}

		public static void Create (string sPrefab, string sText)
		{
			// Integer Random.Range excludes the maximum, so each jitter runs from -100 to 99; a
			// roll of 30 puts the popup at x -56.
			int iRandomXadd = UnityEngine.Random.Range (-100, 100);
			int iRandomYadd = UnityEngine.Random.Range (-100, 100);

			GameObject op = (GameObject) Resources.Load (sPrefab);
			GameObject o = Instantiate (op, new Vector3 (
				-86 + iRandomXadd,
				152 + iRandomYadd,
				0
			), Quaternion.identity);

			// SetParent keeps the world position by default, so the randomised spot survives
			// reparenting.
			o.transform.SetParent (GameObject.Find ("/ui-canvas/popup").transform);
			o.transform.Find ("text").GetComponent <Text>().text = sText;

			o.GetComponent <PopupDamageCure>().Init (true);
		}

		/// <summary>
		/// Mirror of Create, centred on x -561 and drifting left instead of right.
		/// </summary>
		public static void CreateO (string sPrefab, string sText)
		{
			int iRandomXadd = UnityEngine.Random.Range (-100, 100);
			int iRandomYadd = UnityEngine.Random.Range (-100, 100);

			GameObject op = (GameObject) Resources.Load (sPrefab);
			GameObject o = Instantiate (op, new Vector3 (
				-561 + iRandomXadd,
				152 + iRandomYadd,
				0
			), Quaternion.identity);

			o.transform.SetParent (GameObject.Find ("/ui-canvas/popup").transform);
			o.transform.Find ("text").GetComponent <Text>().text = sText;

			o.GetComponent <PopupDamageCure>().Init (false);
		}
	}
}

// Stand-in for the Fade component of the FadeCanvas asset: cutoutRange moves over time on the frame clock
// (to 1 in FadeIn, to 0 in FadeOut), then the action is called. Nothing is drawn.
using System;
using DG.Tweening;
using UnityEngine;

public class Fade : MonoBehaviour
{
	public float cutoutRange;

	public void FadeIn (float time, Action action)
	{
		Move (1f, time, action);
	}

	public void FadeIn (float time)
	{
		Move (1f, time, null);
	}

	public void FadeOut (float time, Action action)
	{
		Move (0f, time, action);
	}

	public void FadeOut (float time)
	{
		Move (0f, time, null);
	}

	void Move (float to, float time, Action action)
	{
		DOTween.To (() => cutoutRange, x => cutoutRange = x, to, time).SetEase (Ease.Linear).SetTarget (this).OnComplete (() => {
			if (action != null) {
				action ();
			}
		});
	}
}

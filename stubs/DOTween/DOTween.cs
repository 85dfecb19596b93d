// Stand-in for DOTween (DG.Tweening): tweens and sequences that run on the engine's frame clock, never at
// once, with the standard easing formulas; a tween whose target was destroyed is killed (DOTween's safe mode).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback ();
	public delegate T DOGetter<T> ();
	public delegate void DOSetter<T> (T x);

	public enum Ease
	{
		/// <summary>
		/// Only these ten easing types exist here; DOTween's Ease has many more, such as OutSine
		/// and the Elastic and Back curves.
		/// </summary>
		Linear, InSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBounce, OutBounce
	}

	public enum RotateMode
	{
		Fast, FastBeyond360
	}

	public abstract class Tween
	{
		internal float fDelay;
		internal int nLoops = 1;
		internal bool bPlaying = true;
		internal bool bKilled;
		internal bool bInSequence;
		internal Ease eEase = Ease.OutQuad;
		internal TweenCallback cbComplete;
		internal object oTarget;
		internal int nGeneration;
		float fElapsed;
		float fLoopStart;
		int nLoopDone;

		internal abstract float duration { get; }
		internal abstract void Render (float t);
		internal virtual void ResetLoop () { }

		internal bool IsTargetDead ()
		{
			return oTarget is UnityEngine.Object o && o == null;
		}

		// Advances a tween that runs on its own by dt seconds
		internal void Tick (float dt)
		{
			if (IsTargetDead ()) {
				Kill ();
				return;
			}
			fElapsed += dt;
			if (fElapsed < fDelay) {
				return;
			}
			while (!bKilled) {
				int nGen = nGeneration;
				float d = duration;
				float t = fElapsed - fDelay - fLoopStart;
				if (t < d) {
					Render (t);
					return;
				}
				Render (d);
				if (bKilled || nGen != nGeneration) {
					return;
				}
				nLoopDone++;
				if (nLoops >= 0 && nLoopDone >= Math.Max (nLoops, 1)) {
					DOTween.Remove (this);
					bKilled = true;
					if (cbComplete != null) {
						DOTween.SafeCall (this, () => cbComplete ());
					}
					return;
				}
				ResetLoop ();
				if (d <= 0f) {
					return;
				}
				fLoopStart += d;
			}
		}

		public Tween Play ()
		{
			bPlaying = true;
			return this;
		}

		public Tween Pause ()
		{
			bPlaying = false;
			return this;
		}

		public void Restart (bool includeDelay = true, float changeDelayTo = -1f)
		{
			if (bKilled) {
				return;
			}
			if (changeDelayTo >= 0f) {
				fDelay = changeDelayTo;
			}
			fElapsed = includeDelay ? 0f : fDelay;
			fLoopStart = 0f;
			nLoopDone = 0;
			nGeneration++;
			bPlaying = true;
			ResetLoop ();
		}

		/// <summary>
		/// Takes no complete flag, unlike DOTween's Kill(bool complete = false); here the tween
		/// just stops and its OnComplete is not called.
		/// </summary>
		public void Kill ()
		{
			bKilled = true;
			DOTween.Remove (this);
		}
	}

	// A tween of one value from where it is when it starts to where it goes
	public class Tweener : Tween
	{
		readonly float fDuration;
		readonly Action fCapture;
		readonly Action<float> fApply;
		bool bStarted;

		internal Tweener (float fDuration, Action fCapture, Action<float> fApply)
		{
			this.fDuration = fDuration;
			this.fCapture = fCapture;
			this.fApply = fApply;
		}

		internal override float duration {
			get { return fDuration; }
		}

		internal override void Render (float t)
		{
			if (IsTargetDead ()) {
				return;
			}
			if (!bStarted) {
				bStarted = true;
				fCapture ();
			}
			float p = (fDuration <= 0f) ? 1f : Mathf.Clamp (t / fDuration, 0f, 1f);
			fApply (DOVirtual.EasedValue (0f, 1f, p, eEase));
		}
	}

	public class Sequence : Tween
	{
		class Entry
		{
			public float fAt;
			public Tween oTween;
			public TweenCallback cb;
			public bool bDone;
		}

		readonly List<Entry> aEntry = new List<Entry> ();
		float fDuration;
		float fLastAt;

		internal Sequence ()
		{
			eEase = Ease.Linear;
		}

		internal override float duration {
			get { return fDuration; }
		}

		static float Length (Tween t)
		{
			return t.fDelay + t.duration * Math.Max (t.nLoops, 1);
		}

		Entry Add (Tween t, float fAt)
		{
			DOTween.Remove (t);
			t.bInSequence = true;
			Entry o = new Entry { fAt = fAt, oTween = t };
			aEntry.Add (o);
			fDuration = Math.Max (fDuration, fAt + Length (t));
			return o;
		}

		public Sequence Append (Tween t)
		{
			fLastAt = fDuration;
			Add (t, fDuration);
			return this;
		}

		public Sequence Join (Tween t)
		{
			Add (t, fLastAt);
			return this;
		}

		public Sequence AppendInterval (float f)
		{
			fDuration += f;
			return this;
		}

		public Sequence AppendCallback (TweenCallback cb)
		{
			aEntry.Add (new Entry { fAt = fDuration, cb = cb });
			return this;
		}

		internal override void ResetLoop ()
		{
			foreach (Entry o in aEntry) {
				o.bDone = false;
			}
		}

		internal override void Render (float t)
		{
			int nGen = nGeneration;
			foreach (Entry o in aEntry.ToList ()) {
				if (bKilled || nGen != nGeneration) {
					return;
				}
				if (o.bDone || t < o.fAt) {
					continue;
				}
				if (o.cb != null) {
					o.bDone = true;
					DOTween.SafeCall (this, () => o.cb ());
					continue;
				}
				if (o.oTween.IsTargetDead ()) {
					Kill ();
					return;
				}
				float tLocal = t - o.fAt - o.oTween.fDelay;
				if (tLocal < 0f) {
					continue;
				}
				// A nested tween is rendered only up to one duration, so it plays once and then
				// holds, even though Length counts its loops; DOTween repeats a nested tween's
				// loops inside the sequence.
				o.oTween.Render (Math.Min (tLocal, o.oTween.duration));
				if (tLocal >= o.oTween.duration) {
					o.bDone = true;
					if (o.oTween.cbComplete != null) {
						DOTween.SafeCall (this, () => o.oTween.cbComplete ());
					}
				}
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> aActive = new List<Tween> ();

		internal static T Add<T> (T t) where T : Tween
		{
			aActive.Add (t);
			return t;
		}

		internal static void Remove (Tween t)
		{
			aActive.Remove (t);
		}

		// Calls a tween's callback; an error there is printed, and a destroyed target kills the tween quietly (safe mode)
		internal static void SafeCall (Tween t, Action f)
		{
			try {
				f ();
			} catch (MissingReferenceException) {
				t.Kill ();
			} catch (Exception e) {
				Debug.LogException (e);
			}
		}

		// one step of the clock, called by the engine each frame
		public static void Update (float dt)
		{
			foreach (Tween t in aActive.ToList ()) {
				if (!t.bKilled && t.bPlaying && !t.bInSequence) {
					t.Tick (dt);
				}
			}
		}

		public static void KillAll ()
		{
			foreach (Tween t in aActive.ToList ()) {
				t.Kill ();
			}
		}

		public static Sequence Sequence ()
		{
			return Add (new Sequence ());
		}

		public static Tweener To (DOGetter<float> getter, DOSetter<float> setter, float to, float duration)
		{
			float from = 0f;
			return Add (new Tweener (duration, () => from = getter (), p => setter (from + (to - from) * p)));
		}

		public static Tweener To (DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 to, float duration)
		{
			Vector3 from = Vector3.zero;
			return Add (new Tweener (duration, () => from = getter (), p => setter (Vector3.LerpUnclamped (from, to, p))));
		}

		internal static Tweener On (object oTarget, Tweener t)
		{
			t.oTarget = oTarget;
			return t;
		}
	}

	public static class DOVirtual
	{
		// the standard easing formulas
		public static float EasedValue (float from, float to, float t, Ease ease)
		{
			double x = t;
			double y;
			switch (ease) {
			case Ease.Linear: y = x; break;
			case Ease.InSine: y = 1 - Math.Cos (x * Math.PI / 2); break;
			case Ease.InQuad: y = x * x; break;
			case Ease.InOutQuad: y = x < 0.5 ? 2 * x * x : 1 - Math.Pow (-2 * x + 2, 2) / 2; break;
			case Ease.InCubic: y = x * x * x; break;
			case Ease.OutCubic: y = 1 - Math.Pow (1 - x, 3); break;
			case Ease.InOutCubic: y = x < 0.5 ? 4 * x * x * x : 1 - Math.Pow (-2 * x + 2, 3) / 2; break;
			case Ease.InBounce: y = 1 - OutBounce (1 - x); break;
			case Ease.OutBounce: y = OutBounce (x); break;
			default: y = 1 - (1 - x) * (1 - x); break;
			}
			return from + (to - from) * (float)y;
		}

		static double OutBounce (double x)
		{
			const double n = 7.5625, d = 2.75;
			if (x < 1 / d) {
				return n * x * x;
			}
			if (x < 2 / d) {
				return n * (x -= 1.5 / d) * x + 0.75;
			}
			if (x < 2.5 / d) {
				return n * (x -= 2.25 / d) * x + 0.9375;
			}
			return n * (x -= 2.625 / d) * x + 0.984375;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T> (this T t, Ease ease) where T : Tween
		{
			t.eEase = ease;
			return t;
		}

		public static T SetLoops<T> (this T t, int loops) where T : Tween
		{
			t.nLoops = loops;
			return t;
		}

		public static T SetDelay<T> (this T t, float delay) where T : Tween
		{
			t.fDelay = delay;
			return t;
		}

		public static T SetTarget<T> (this T t, object target) where T : Tween
		{
			t.oTarget = target;
			return t;
		}

		public static T OnComplete<T> (this T t, TweenCallback cb) where T : Tween
		{
			t.cbComplete = cb;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener Float (object oTarget, Func<float> get, Action<float> set, float to, float duration)
		{
			return DOTween.On (oTarget, DOTween.To (() => get (), x => set (x), to, duration));
		}

		static Tweener Vector (object oTarget, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
		{
			return DOTween.On (oTarget, DOTween.To (() => get (), x => set (x), to, duration));
		}

		static Tweener Color (object oTarget, Func<UnityEngine.Color> get, Action<UnityEngine.Color> set, UnityEngine.Color to, float duration)
		{
			UnityEngine.Color from = to;
			return DOTween.On (oTarget, DOTween.Add (new Tweener (duration, () => from = get (), p => set (UnityEngine.Color.LerpUnclamped (from, to, p)))));
		}

		public static Tweener DOFade (this CanvasGroup o, float to, float duration)
		{
			return Float (o, () => o.alpha, x => o.alpha = x, to, duration);
		}

		public static Tweener DOFade (this Graphic o, float to, float duration)
		{
			return Float (o, () => o.color.a, x => o.color = new UnityEngine.Color (o.color.r, o.color.g, o.color.b, x), to, duration);
		}

		public static Tweener DOFade (this SpriteRenderer o, float to, float duration)
		{
			return Float (o, () => o.color.a, x => o.color = new UnityEngine.Color (o.color.r, o.color.g, o.color.b, x), to, duration);
		}

		public static Tweener DOFade (this AudioSource o, float to, float duration)
		{
			return Float (o, () => o.volume, x => o.volume = x, to, duration);
		}

		public static Tweener DOColor (this Graphic o, UnityEngine.Color to, float duration)
		{
			return Color (o, () => o.color, x => o.color = x, to, duration);
		}

		public static Tweener DOColor (this SpriteRenderer o, UnityEngine.Color to, float duration)
		{
			return Color (o, () => o.color, x => o.color = x, to, duration);
		}

		public static Tweener DOMoveX (this Transform o, float to, float duration)
		{
			return Float (o, () => o.position.x, x => o.position = new Vector3 (x, o.position.y, o.position.z), to, duration);
		}

		public static Tweener DOMoveY (this Transform o, float to, float duration)
		{
			return Float (o, () => o.position.y, y => o.position = new Vector3 (o.position.x, y, o.position.z), to, duration);
		}

		public static Tweener DOLocalMoveX (this Transform o, float to, float duration)
		{
			return Float (o, () => o.localPosition.x, x => o.localPosition = new Vector3 (x, o.localPosition.y, o.localPosition.z), to, duration);
		}

		public static Tweener DOLocalMove (this Transform o, Vector3 to, float duration)
		{
			return Vector (o, () => o.localPosition, x => o.localPosition = x, to, duration);
		}

		public static Tweener DOScale (this Transform o, float to, float duration)
		{
			return DOScale (o, new Vector3 (to, to, to), duration);
		}

		public static Tweener DOScale (this Transform o, Vector3 to, float duration)
		{
			return Vector (o, () => o.localScale, x => o.localScale = x, to, duration);
		}

		/// <summary>
		/// The mode argument is ignored and the Euler angles are interpolated as plain numbers, so
		/// a turn from 350 to 10 degrees sweeps 340 degrees; DOTween's RotateMode.Fast takes the
		/// shortest way, here 20 degrees.
		/// </summary>
		public static Tweener DORotate (this Transform o, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Vector (o, () => o.rotation.eulerAngles, x => o.rotation = Quaternion.Euler (x), to, duration);
		}
	}
}

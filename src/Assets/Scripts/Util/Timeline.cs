/*
 * Schedules callbacks at cumulative offsets: each After adds its seconds, with negatives taken as
 * 0, to the previous task's offset. Start registers the timeline in a static list. CheckUpdate
 * must be running as a coroutine; it advances every registered timeline by the frame time and
 * calls each due task once, in order. ClearLink unregisters all timelines at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Util
{
	// 秒数を置いて順にコールバックを呼ぶタイムライン（CheckUpdate がフレームごとに進める）
	public class Timeline
	{
		public class Task
		{
			public float seconds;
			public Delegate.NoArg cb;
			internal double fAt;	// Start（または Clear）から何秒後に呼ぶか

			public Task (float seconds, Delegate.NoArg cb)
			{
				this.seconds = seconds;
				this.cb = cb;
			}
		}

		static List <Timeline> aLink = new List <Timeline> ();	// Start 済みのタイムライン

		public List <Task> tasks = new List <Task> ();
		double fElapsed;
		int nNext;


		public Timeline Init ()
		{
			return Clear ();
		}

		/// <summary>
		/// 前のタスクから seconds 秒後に cb を呼ぶタスクを足す
		/// </summary>
		public Timeline After (float seconds, Delegate.NoArg cb)
		{
			Task o = new Task (seconds, cb);
			double fPrev = (tasks.Count > 0) ? tasks [tasks.Count - 1].fAt : 0;

			// For example, After(1, a).After(0.5, b) gives offsets 1 and 1.5.
			o.fAt = fPrev + Math.Max (0f, seconds);
			tasks.Add (o);

			return this;
		}

		/// <summary>
		/// 動かし始める（CheckUpdate の対象にする）
		/// </summary>
		public Timeline Start ()
		{
			if (!aLink.Contains (this)) {
				aLink.Add (this);
			}

			return this;
		}

		/// <summary>
		/// タスクを捨て、時間を 0 に戻す（自分のタスクの中から呼んでもよい）
		/// </summary>
		public Timeline Clear ()
		{
			tasks.Clear ();
			nNext = 0;
			fElapsed = 0;

			return this;
		}


		// dt 秒進めて、時間の来たタスクを順に一度ずつ呼ぶ
		void Advance (float dt)
		{
			fElapsed += dt;

			// aLink is checked at every step, so a callback that calls ClearLink stops the
			// remaining tasks of that frame. Otherwise all tasks that are due run in the same
			// frame.
			while (nNext < tasks.Count && tasks [nNext].fAt <= fElapsed && aLink.Contains (this)) {
				Task o = tasks [nNext];
				nNext++;
				o.cb ();
			}
		}


		/// <summary>
		/// 毎フレーム、Start 済みのタイムラインを Time.deltaTime だけ進めるコルーチン（終わらない）
		/// </summary>
		public static IEnumerator CheckUpdate ()
		{
			while (true) {
				yield return null;

				// タスクの中で Start / ClearLink されてもいいように写しを回す
				foreach (Timeline o in aLink.ToArray ()) {
					o.Advance (Time.deltaTime);
				}
			}
		}

		/// <summary>
		/// 全てのタイムラインを捨てる（シーン終了時）
		/// </summary>
		public static void ClearLink ()
		{
			aLink.Clear ();
		}
	}
}

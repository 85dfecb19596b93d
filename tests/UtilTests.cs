using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Util;
using Xunit;

namespace Tests
{
	public class UtilTests
	{
		static PercentRow[] Rows ()
		{
			return new PercentRow[] { new PercentRow (0, "z0"), new PercentRow (40, "a"), new PercentRow (0, "z1"), new PercentRow (30, "b"), new PercentRow (30, "c"), new PercentRow (0, "z2") };
		}

		// DerivePR: one seed, one result in every process (pinned); TableMultiUniq: different rows;
		// neither RandomPR nor DerivePR draws a 0-percent row
		[Fact]
		public void DrawsByPercentAndSeed ()
		{
			PercentRow[] aRow = Rows ();
			Assert.Equal (787974, DerivePR<PercentRow>.Derive ("アオ.pp", 0, 999999));
			Assert.Equal ("a", DerivePR<PercentRow>.Table ("アオ.lank", aRow).value);
			List<PercentRow> aUniq = DerivePR<PercentRow>.TableMultiUniq ("アオ.skill", aRow, 5);
			Assert.Equal (new string[] { "b", "c", "a" }, aUniq.Select (r => r.value));
			Random.InitState (1);
			HashSet<string> hDrawn = new HashSet<string> ();
			for (int i = 0; i < 300; i++) {
				hDrawn.Add (RandomPR<PercentRow>.Table (aRow).value);
				hDrawn.Add (DerivePR<PercentRow>.Table ("s" + i, aRow).value);
			}
			Assert.Equal (new string[] { "a", "b", "c" }, hDrawn.OrderBy (s => s));
		}

		// Timeline: a task runs after its seconds on the frame clock, re-arms itself from inside as Jump
		// does, and stops after ClearLink; Flow calls back once at the count-th Pass
		[Fact]
		public void TimelineAndFlow ()
		{
			using (Play o = new Play ()) {
				o.Load ("title", 0.1f);
				List<float> aAt = new List<float> ();
				float fStart = Time.time;
				Timeline oTL = new Timeline ();
				oTL.Init ().After (0.5f, () => {
					aAt.Add (Time.time - fStart);
					Delegate.NoArg cb = oTL.tasks[0].cb;
					oTL.Clear ().After (0.5f, cb);
				}).Start ();
				o.Wait (0.46f);
				Assert.Empty (aAt);
				o.Wait (0.08f);
				Assert.Single (aAt);
				o.Wait (1f);
				Assert.Equal (3, aAt.Count);
				Timeline.ClearLink ();
				o.Wait (1f);
				Assert.Equal (3, aAt.Count);
			}
			int nCalled = 0;
			Hashtable hGot = null;
			Flow oFlow = new Flow (3, h => { nCalled++; hGot = h; });
			oFlow.Pass ();
			oFlow.Pass ("k", 7);
			Assert.Equal (0, nCalled);
			oFlow.Pass ();
			oFlow.Pass ();
			Assert.Equal (1, nCalled);
			Assert.Equal (7, hGot["k"]);
		}

		// Unlock shows the unit's name; OK calls cb once after the dialog has faded out; without cb OK closes it
		[Fact]
		public void UnlockCallsBackAfterFade ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				const string OK = "/gm-singleton/unlock/button-ok";
				CanvasGroup oCG = GameObject.Find ("/gm-singleton/unlock/bg").GetComponent<CanvasGroup> ();
				int nCalled = 0;
				TallaVik.Unlock.Instance.Setup ("spchar-レグ", () => {
					Assert.Equal (0f, oCG.alpha);
					nCalled++;
				}).Show ();
				o.Wait (1f);
				Assert.Contains ("『レグ』", o.Text ("/gm-singleton/unlock/paper-text/text"));
				Assert.Equal (1f, oCG.alpha);
				o.Click (OK, 0.1f);
				o.Click (OK, 0.1f);
				Assert.Equal (0, nCalled);
				o.Wait (1f);
				Assert.Equal (1, nCalled);
				Assert.Null (GameObject.Find (OK));

				TallaVik.Unlock.Instance.Setup ("spchar-リコ", null).Show ();
				o.Wait (1f);
				o.Click (OK, 1f);
				Assert.Null (GameObject.Find (OK));
				Assert.Equal (0f, oCG.alpha);
			}
		}
	}
}

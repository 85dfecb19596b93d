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
			// Zero-percent rows sit first, in the middle and last, so none may be drawn wherever
			// it stands; the rest add up to 100.
			return new PercentRow[] { new PercentRow (0, "z0"), new PercentRow (40, "a"), new PercentRow (0, "z1"), new PercentRow (30, "b"), new PercentRow (30, "c"), new PercentRow (0, "z2") };
		}

		// DerivePR: one seed, one result in every process (pinned); TableMultiUniq: different rows;
		// neither RandomPR nor DerivePR draws a 0-percent row
		[Fact]
		public void DrawsByPercentAndSeed ()
		{
			PercentRow[] aRow = Rows ();
			// Pinned, so any change to the derivation shows here.
			Assert.Equal (787974, DerivePR<PercentRow>.Derive ("アオ.pp", 0, 999999));
			Assert.Equal ("a", DerivePR<PercentRow>.Table ("アオ.lank", aRow).value);
			List<PercentRow> aUniq = DerivePR<PercentRow>.TableMultiUniq ("アオ.skill", aRow, 5);
			// Five are asked but only three rows have a percent, so only three come back, in draw
			// order.
			Assert.Equal (new string[] { "b", "c", "a" }, aUniq.Select (r => r.value));
			// Fixed seed keeps the RandomPR draws the same on every run.
			Random.InitState (1);
			HashSet<string> hDrawn = new HashSet<string> ();
			for (int i = 0; i < 300; i++) {
				hDrawn.Add (RandomPR<PercentRow>.Table (aRow).value);
				hDrawn.Add (DerivePR<PercentRow>.Table ("s" + i, aRow).value);
			}
			Assert.Equal (new string[] { "a", "b", "c" }, hDrawn.OrderBy (s => s));
		}

		// A BGM started while another fades out plays on; the faded one gets its volume back
		[Fact]
		public void FadeoutStopsOnlyTheFadedBGM ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Sound oSound = SingletonMonoBehaviour<Sound>.Instance;
				oSound.PlayBGM ("bgm001");
				oSound.StopBGMFadeout (1f);
				o.Wait (0.5f);
				oSound.PlayBGM ("bgm003");
				o.Wait (1f);
				Assert.Equal ("bgm003", oSound.GetBGM ());
				Assert.DoesNotContain (0f, oSound.GetComponents<AudioSource> ().Select (a => a.volume));
			}
		}

		// Flow calls back at the count-th Pass with the values passed
		[Fact]
		public void FlowCallsBackAtCount ()
		{
			int nCalled = 0;
			Hashtable hGot = null;
			Flow oFlow = new Flow (3, h => { nCalled++; hGot = h; });
			oFlow.Pass ();
			oFlow.Pass ("k", 7);
			// Two passes of three give no call, yet the value passed earlier reaches the callback.
			Assert.Equal (0, nCalled);
			oFlow.Pass ();
			Assert.Equal (1, nCalled);
			Assert.Equal (7, hGot["k"]);
		}
	}
}

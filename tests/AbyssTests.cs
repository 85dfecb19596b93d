/*
 * After a new game, checks which Abyss layer covers a depth, that nothing covers depths past
 * DEPTH_MAX, and that each layer's antiquity for ranks 1 to 4 is in its master list with that
 * rank. Also checks that repeated draws at depth 500 use up the event counts of the first layer.
 */
using System.Linq;
using Game;
using Xunit;

namespace Tests
{
	public class AbyssTests
	{
		[Fact]
		public void LayersByDepthAndTheirAntiquities ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Abyss oAbyss = Abyss.Create ();
				Assert.Equal ("abyss-01", oAbyss.GetAbyssLayer (0).sAbyssId);
				Assert.Equal ("abyss-01", oAbyss.GetAbyssLayer (1300).sAbyssId);
				// Layer 01 still covers 1300, and layer 02 has begun by 1350.
				Assert.Equal ("abyss-02", oAbyss.GetAbyssLayer (1350).sAbyssId);
				Assert.Equal ("abyss-07", oAbyss.GetAbyssLayer (15500).sAbyssId);
				Assert.Equal ("abyss-07", oAbyss.GetAbyssLayer (Param.DEPTH_MAX).sAbyssId);
				Assert.Null (oAbyss.GetAbyssLayer (Param.DEPTH_MAX + 1));
				foreach (AbyssLayer oLayer in oAbyss.aAbyssLayer) {
					for (int nRank = 1; nRank <= 4; nRank++) {
						string sId = oLayer.GetAntiquityItemId (nRank);
						Assert.Contains (oLayer.GetMaster ().antiquities, r => r.rank == nRank && r.id == sId);
					}
				}
			}
		}

		[Fact]
		public void UsedUpEventsAreNotDrawn ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Abyss oAbyss = Abyss.Create ();
				// There are 3000 draws at depth 500. Each event of the first layer must appear
				// exactly CountMax times and end at Count 0.
				var aDrawn = Enumerable.Range (0, 3000).Select (i => oAbyss.GetNextEvent (500, true)).Where (e => e != null).ToList ();
				foreach (EventCount oEC in oAbyss.aAbyssLayer[0].aEventCount) {
					Assert.Equal (oEC.CountMax, aDrawn.Count (e => e.id == oEC.EventId));
					Assert.Equal (0, oEC.Count);
				}
				Assert.Null (oAbyss.GetNextEvent (500, false));
			}
		}
	}
}

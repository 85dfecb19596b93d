using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class StoryTests
	{
		const string TUTORIAL = "/gm-singleton/tutorial/bg";

		// Clicks the scene's button whenever it is enabled until the scene changes, each time with a second
		// touch that is not taken before the next text starts; the number of clicks
		int ClickThrough (Play o)
		{
			string sScene = o.sScene;
			int nClick = 0;
			// Capped at 1000 rounds so a scene that never changes ends the loop instead of hanging
			// the test.
			for (int i = 0; i < 1000 && o.sScene == sScene; i++) {
				if (GameObject.Find ("/ui-canvas/menu/button").GetComponent<Button> ().enabled) {
					nClick++;
					o.Click ("/ui-canvas/menu/button", 0.1f);
					o.Click ("/ui-canvas/menu/button", 0.6f);
				} else {
					o.Wait (0.1f);
				}
			}
			return nClick;
		}

		// Start: a fresh save goes to the prologue; past it, to the saved scene, or party from the title
		[Fact]
		public void StartGoesToPrologueOrSavedScene ()
		{
			using (Play o = new Play ()) {
				o.Load ("title");
				o.Click ("/ui-canvas/menu/button-start", 2f);
				Assert.Equal ("Resources/scene/etc-prologue", o.sScene);
				o.Wait (4f);	// the first text typed out
				string[] aCase = { "Resources/scene/config", "Resources/scene/config", "Resources/scene/title", "Resources/scene/party" };
				// aCase holds pairs of saved scene and expected scene, so config resumes at config
				// and title goes on to party.
				for (int i = 0; i < 4; i += 2) {
					o.Load ("title");
					Play.User.bPrologue = true;
					// -1 is the state End leaves, so start routes by the saved scene without the
					// tutorial.
					Play.User.nTutorialState = -1;
					Play.User.sScene = aCase[i];
					o.Click ("/ui-canvas/menu/button-start", 2f);
					Assert.Equal (aCase[i + 1], o.sScene);
					Assert.False (Play.User.bTitle);
				}
			}
		}

		// The prologue's eight texts clicked through lead to etc-menuonly and the tutorial's first text
		[Fact]
		public void PrologueLeadsToTutorial ()
		{
			using (Play o = new Play ()) {
				o.Load ("etc-prologue");
				Assert.Equal (8, ClickThrough (o));
				Assert.Equal ("Resources/scene/etc-menuonly", o.sScene);
				Assert.True (Play.User.bPrologue);
				o.Wait (1.5f);
				Assert.Equal ("チュートリアル (1/13)", o.Text (TUTORIAL + "/text/title"));
				Assert.Equal (1f, GameObject.Find (TUTORIAL).GetComponent<CanvasGroup> ().alpha);
			}
		}

		// The epilogue (after the death past the seventh layer) clicked through leads to jump-result
		[Fact]
		public void EpilogueLeadsToJumpResult ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Game.Character oChar = o.Hire ("アオ");
				// The epilogue follows a death at the deepest layer, so the target depth, cause of
				// death and an emptied PP and MP are set first.
				Play.User.nDepthTarget = Game.Param.DEPTH_MAX;
				Game.Jump.InitParam ();
				Play.User.sCauseOfDeath = "event-？？？？";
				oChar.PP.val = 0;
				oChar.MP.val = 0;
				o.Load ("etc-epilogue");
				Assert.Equal (8, ClickThrough (o));
				Assert.Equal ("Resources/scene/jump-result", o.sScene);
				Assert.True (Play.User.bEpilogue);
			}
		}

		// The tutorial's OK runs steps 0 to 2 by itself up to party-unit with a unit hired; End hides it
		[Fact]
		public void TutorialHiresThenEnds ()
		{
			using (Play o = new Play ()) {
				o.Load ("title");
				// nTutorialState is left as a fresh save has it, so the tutorial opens at 1/13.
				Play.User.bPrologue = true;
				Play.User.sScene = "Resources/scene/title";
				o.Click ("/ui-canvas/menu/button-start", 2f);
				string[] aScene = { "party", "party-offer", "party-unit" };
				for (int i = 0; i < 3; i++) {
					Assert.Equal ("チュートリアル (" + (i + 1) + "/13)", o.Text (TUTORIAL + "/text/title"));
					// The long wait lets the tutorial change the scene itself before the next
					// check.
					o.Click (TUTORIAL + "/button-ok", 10f);
					Assert.Equal ("Resources/scene/" + aScene[i], Play.User.sScene);
					Assert.Equal (i + 1, Play.User.nTutorialState);
				}
				Assert.Equal ("チュートリアル (4/13)", o.Text (TUTORIAL + "/text/title"));
				Assert.Single (Play.User.aCharacter);
				// One hire takes MONEY_OFFER from the starting money.
				Assert.Equal (Game.Param.MONEY_START - Game.Param.MONEY_OFFER, Play.User.nMoney);
				o.Click (TUTORIAL + "/button-end");
				Assert.Equal (-1, Play.User.nTutorialState);
				Assert.Equal (0f, GameObject.Find (TUTORIAL).GetComponent<CanvasGroup> ().alpha);
				Assert.False (GameObject.Find (TUTORIAL + "/button-end").GetComponent<Button> ().enabled);
			}
		}
	}
}

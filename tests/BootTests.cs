using UnityEngine;
using Xunit;

namespace Tests
{
	public class BootTests
	{
		// The title makes /gm-singleton once with every table, a fresh save and the sounds, leaves only
		// config on the left menu; the singleton survives scene loads and a restart loads the save.
		[Fact]
		public void TitleBootsSingletonOnce ()
		{
			using (Play o = new Play ()) {
				o.Load ("title");
				Master oM = Play.Data;
				Assert.Equal (7, oM.Abyss.Count);
				Assert.True (oM.Event.Contains ("event-？？？？") && oM.Skill.Contains ("skill-火葬砲") && oM.Item.Contains ("item-電気椅子"));
				Assert.True (oM.CharacterSkillPR.Length > 0 && oM.DefaultCharacter.Count > 0);
				Assert.Equal ("item-ツルハシ", oM.ShopProduct[0]);
				Assert.Equal (3, oM.SpcharUnlock.Count);
				Assert.True (oM.SPChar.Contains ("レグ"));
				Assert.Equal (Game.Param.MONEY_START, Play.User.nMoney);
				Assert.Empty (Play.User.aCharacter);
				Assert.False (Play.User.bPrologue);
				foreach (string s in new string[] { "party", "jump", "shop", "money", "collection" }) {
					Assert.Null (GameObject.Find ("/ui-canvas/menu-left/button-leftmenu-" + s));
				}
				GameObject goSingleton = GameObject.Find ("/gm-singleton");
				o.Click ("/ui-canvas/menu-left/button-leftmenu-config", 2f);
				Assert.Equal ("Resources/scene/config", o.sScene);
				// Called while the singleton exists, so it must not make a second one.
				Gm.GMSingleton.CreateIfNotExists ();
				o.Load ("title");
				Assert.Single (Engine.Roots, go => go.name == "gm-singleton");
				Assert.Same (goSingleton, GameObject.Find ("/gm-singleton"));

				// a restart: the next singleton loads the save (and its mute)
				Play.User.nMoney = 1234;
				Play.User.bMute = true;
				Play.User.Save ();
				// Destroying the kept singleton lets the next title load make a fresh one, as a
				// restart would.
				Object.Destroy (goSingleton);
				o.Load ("title");
				Assert.NotSame (goSingleton, GameObject.Find ("/gm-singleton"));
				Assert.Equal (1234, Play.User.nMoney);
				// The saved mute shows as a listener volume of 0.
				Assert.Equal (0f, AudioListener.volume);
			}
		}
	}
}

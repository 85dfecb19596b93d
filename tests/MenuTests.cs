/*
 * Tests the config and collection menus and the save data. The config test toggles mute twice,
 * captures what the site button writes to the console, goes back to the title, and then resets the
 * data through two dialogs. The collection test pages through the three special units. The save
 * test compares a one-line dump of the money, items and units before saving and after loading over
 * changed values, then deletes the save.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MenuTests
	{
		const string MENU = "/ui-canvas/menu/";

		// Config: mute both ways, the site's address, back to the title; data reset after two OKs
		[Fact]
		public void ConfigMuteSiteTitleReset ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				o.Hire ("アオ");
				o.Load ("config");
				// First pass: mute on (volume 0, label offers OFF). Second pass: mute off again.
				foreach (bool b in new bool[] { true, false }) {
					o.Click (MENU + "button-mute", 0.1f);
					Assert.Equal (b, Play.User.bMute);
					Assert.Equal (b ? 0f : 1f, AudioListener.volume);
					Assert.Equal (b ? "ミュート\nOFFにする" : "ミュート\nONにする", o.Text (MENU + "button-mute/Text"));
				}
				TextWriter oOut = Console.Out;
				// The console is redirected to catch the URL the site button prints; it is put
				// back in finally so a failing click does not leave later tests writing into this
				// StringWriter.
				StringWriter oSW = new StringWriter ();
				Console.SetOut (oSW);
				try {
					o.Click (MENU + "button-site", 0.1f);
				} finally {
					Console.SetOut (oOut);
				}
				Assert.Contains (Game.Param.URL_SITE, oSW.ToString ());
				o.Click (MENU + "button-title", 2f);
				Assert.Equal ("Resources/scene/title", o.sScene);

				o.Load ("config");
				Assert.True (Play.User.IsExistsSaveData ());
				// Mute is turned on here so the reset can be seen to turn it off again.
				o.Click (MENU + "button-mute", 0.1f);
				o.Click (MENU + "button-datareset", 2f);
				o.DialogOK ();
				// After the first OK the unit is still there: that dialog only asks, and the
				// second OK does the reset.
				Assert.Single (Play.User.aCharacter);
				o.Wait (1f);
				o.DialogOK ();
				Assert.False (Play.User.IsExistsSaveData ());
				Assert.Empty (Play.User.aCharacter);
				Assert.False (Play.User.bPrologue);
				Assert.False (Play.User.bMute);
				Assert.Equal (1f, AudioListener.volume);
				Assert.Equal (Game.Param.MONEY_START, Play.User.nMoney);
				o.Wait (1f);
				Assert.StartsWith ("データを初期化しました", o.DialogText ());
				o.DialogOK ();
				o.Wait (1f);
				Assert.Equal ("Resources/scene/title", o.sScene);
			}
		}

		// The special units: button-m and button-p wrap around the three; locked ones show nameLock/descLock
		[Fact]
		public void CollectionWrapsAndLocks ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Play.User.aUnlockSpcharId.Add ("spchar-ナナチ");
				o.Load ("collection-spchar", 3f);
				var aSp = Play.Data.SpcharUnlock;
				// With only ナナチ unlocked, the count shows the position, 1 of 3.
				Assert.Equal ("1 / 3", o.Text (MENU + "count/text"));
				Assert.Equal (aSp[0].nameLock, o.Text ("/ui-canvas/paper/name/text"));
				Assert.Equal (aSp[0].descLock, o.Text ("/ui-canvas/paper/desc/text"));
				// From entry 1, minus wraps around to entry 3.
				o.Click (MENU + "button-m", 2f);
				Assert.Equal ("3 / 3", o.Text (MENU + "count/text"));
				Assert.Equal ("ナナチ", o.Text ("/ui-canvas/paper/name/text"));
				Assert.Equal (aSp[2].desc, o.Text ("/ui-canvas/paper/desc/text"));
				o.Click (MENU + "button-p", 2f);
				Assert.Equal ("1 / 3", o.Text (MENU + "count/text"));
				Assert.Equal (aSp[0].descLock, o.Text ("/ui-canvas/paper/desc/text"));
			}
		}

		// A saved party loads back over changed fields: each unit's name, level, exp, PP, MP and skills,
		// the money and the items; the save deleted, Load finds nothing and the data is fresh
		[Fact]
		public void SaveLoadKeepsParty ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				UserData oUD = Play.User;
				Assert.False (oUD.IsExistsSaveData ());
				o.Hire ("アオ").AddExp (5000);
				o.Hire ("ベニ", "male").AddPP (-30);
				oUD.nMoney = 4321;
				oUD.aItem.Add ("item-電気椅子");
				// A single string covers every field compared, so one Assert.Equal checks the
				// whole party.
				Func<string> Dump = () => oUD.nMoney + "|" + string.Join (",", oUD.aItem) + "|" + string.Join (";", oUD.aCharacter.Select (c =>
					c.Name + "," + c.Lv + "," + c.Exp + "," + c.PP.val + "/" + c.PP.valD + "," + c.MP.val + "/" + c.MP.valD + "," + string.Join (",", c.SkillCount.Select (s => s.SkillId))));
				string sSaved = Dump ();
				oUD.Save ();
				Assert.True (oUD.IsExistsSaveData ());
				// Every field is moved off its saved value, and a duplicate unit is added, so Load
				// must replace the data, not merge into it.
				oUD.aCharacter[0].AddExp (-5000);
				oUD.aCharacter[1].AddPP (30);
				oUD.aCharacter.Add (oUD.aCharacter[0]);
				oUD.nMoney = 0;
				oUD.aItem.Clear ();
				Assert.True (oUD.Load ());
				Assert.Equal (sSaved, Dump ());
				// Makes sure the dump compared values that differ from a fresh unit.
				Assert.True (oUD.aCharacter[0].Lv > 1 && oUD.aCharacter[1].PP.val < oUD.aCharacter[1].PP.valD);
				oUD.DeleteSaveData ();
				Assert.False (oUD.IsExistsSaveData () || oUD.Load ());
				Assert.Empty (oUD.aCharacter);
				Assert.Equal (Game.Param.MONEY_START, oUD.nMoney);
			}
		}
	}
}

/*
 * Tests the party scenes: hiring from party-offer automatically or by hand, the refusals, and the
 * unit list, detail and dismissal. Offer types a name, picks a sex and presses OK. When a dialog
 * appears instead of party-unit, it returns the dialog text, closes it and asserts that neither
 * the unit count nor the money changed.
 */
using System.Linq;
using Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class PartyTests
	{
		const string sUnit = "/ui-canvas/paper/unit/";

		// party → party-offer → おまかせ入力 → OK: paid, hired, shown in party-unit
		[Fact]
		public void HireAuto ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				o.Hire ("テスト");
				o.Load ("party");
				o.Click ("/ui-canvas/menu/button-offer", 2f);
				Assert.Equal ("Resources/scene/party-offer", o.sScene);
				o.Click ("/ui-canvas/menu/button-auto");
				// The auto button fills in the name; Single requires exactly one default character
				// with that name.
				string sName = GameObject.Find ("/ui-canvas/paper/name/input").GetComponent<InputField> ().text;
				DataMaster.DefaultCharacter oDef = Play.Data.DefaultCharacter.Single (d => d.name == sName);
				o.Click ("/ui-canvas/menu/button-ok", 2f);
				Assert.Equal ("Resources/scene/party-unit", o.sScene);
				Assert.Equal (Param.MONEY_START - Param.MONEY_OFFER, Play.User.nMoney);
				Assert.Equal (new[] { "テスト", sName }, Play.User.aCharacter.Select (c => c.Name));
				Assert.Equal (oDef.sex, Play.User.aCharacter[1].sSex);
				// The detail page opens on index 1, the unit just hired.
				Assert.Equal (1, Play.User.nCharaIndexDetail);
				Assert.Equal (sName, o.Text (sUnit + "text-name"));
			}
		}

		// by hand: the name typed and the sex toggled; each refusal warns and hires nothing; レグ once unlocked
		[Fact]
		public void HireByHandAndRefusals ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				o.Hire ("テスト");
				o.Load ("party-offer");
				// Refused in turn: an empty name, nine characters, a name already in the party
				// once the spaces are trimmed, and a special unit that is still locked.
				Assert.Contains ("1～8文字", Offer (o, "", "male"));
				Assert.Contains ("1～8文字", Offer (o, "123456789", "male"));
				Assert.Contains ("すでにパーティに", Offer (o, " テスト ", "male"));
				Assert.Contains ("まだ使えません", Offer (o, "レグ", "male"));
				// One short of the price.
				Play.User.nMoney = Param.MONEY_OFFER - 1;
				Assert.Contains ("1 オース足りません", Offer (o, "アキラ", "male"));
				Play.User.nMoney = 99999;
				// Four more hires make five units with テスト, the limit.
				for (int i = 0; i < 4; i++) {
					o.Hire ("ユニット" + i);
				}
				Assert.Contains ("5人まで", Offer (o, "アキラ", "male"));
				// Removing one leaves room for the next hire to succeed.
				Play.User.aCharacter.RemoveAt (4);

				Assert.Null (Offer (o, "アキラ", "female"));
				Character oChar = Play.User.aCharacter[4];
				Assert.Equal (new[] { "アキラ", "female" }, new[] { oChar.Name, oChar.sSex });
				Assert.Equal (99999 - Param.MONEY_OFFER, Play.User.nMoney);

				Play.User.aCharacter.RemoveAt (4);
				Play.User.aUnlockSpcharId.Add ("spchar-レグ");
				// The scene is loaded again after the unlock before レグ is offered.
				o.Load ("party-offer");
				Assert.Null (Offer (o, "レグ", "female"));
				Assert.Equal ("prefab/char/regu", Play.User.aCharacter[4].Prefab);
			}
		}

		// the dialog's text after OK (then closed), or null when the scene went on to party-unit
		static string Offer (Play o, string sName, string sSex)
		{
			GameObject.Find ("/ui-canvas/paper/name/input").GetComponent<InputField> ().text = sName;
			o.Click ("/ui-canvas/paper/sex/toggle-" + sSex, 0.1f);
			// Taken before OK so that a refusal can be checked to leave both unchanged.
			int nCount = Play.User.aCharacter.Count, nMoney = Play.User.nMoney;
			o.Click ("/ui-canvas/menu/button-ok", 2f);
			if (o.sScene == "Resources/scene/party-unit") {
				return null;
			}
			string s = o.DialogText ();
			o.DialogOK ();
			Assert.Equal (new[] { nCount, nMoney }, new[] { Play.User.aCharacter.Count, Play.User.nMoney });
			return s;
		}

		// party lists the units; a unit's detail; let go after the confirmation, back to party
		[Fact]
		public void ListDetailLetGo ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				o.Hire ("テスト");
				Character oChar = o.Hire ("アキラ");
				oChar.AddExp (100);
				o.Load ("party");
				Assert.Equal ("テスト", o.Text ("/ui-canvas/paper/unit01/text-name"));
				Assert.Equal ("アキラ", o.Text ("/ui-canvas/paper/unit02/text-name"));
				// Only two units, so no third row exists.
				Assert.Null (GameObject.Find ("/ui-canvas/paper/unit03"));
				o.Click ("/ui-canvas/paper/unit02", 2f);
				string[] aPath = { "text-name", "param-lv/value", "param-exp/value", "param-pp/value", "param-mp/value" };
				// AddExp(100) shows 100 exp; PP and MP show their full values.
				Assert.Equal (new[] { "アキラ", "3/14", "100", oChar.PP.valD.ToString (), oChar.MP.valD.ToString () }, aPath.Select (s => o.Text (sUnit + s)));
				Assert.Equal ("頑丈", o.Text ("/ui-canvas/paper/skill/text"));

				o.Click ("/ui-canvas/menu/button-lost");
				Assert.Contains ("「アキラ」を解雇", o.DialogText ());
				o.DialogOK ();
				o.Wait (1.5f);
				Assert.Equal ("Resources/scene/party", o.sScene);
				Assert.Equal (new[] { "テスト" }, Play.User.aCharacter.Select (c => c.Name));
			}
		}
	}
}

/*
 * Tests the shop scene. Tick clicks the toggles of the buy or sell list by row index, and Dialog
 * presses a menu button and returns the dialog text after closing it. BuySwitchSell buys, triggers
 * an unlock, switches to sell, sells ticked rows and then every cash item, checking the money and
 * items after each step. Refusals checks each refused action and that the money and items stay the
 * same.
 */
using Game;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	public class ShopTests
	{
		const string sMenu = "/ui-canvas/menu/";

		// ticks the rows' toggles of the buy or sell list
		static void Tick (string sType, params int[] aRow)
		{
			// Rows are the children of the list content, so the indexes depend on the order the
			// list is shown in.
			Transform t = GameObject.Find ("/ui-canvas/paper/" + sType + "/scrollview-equip/content").transform;
			foreach (int n in aRow) {
				ExecuteEvents.Execute (t.GetChild (n).Find ("toggle").gameObject, new PointerEventData (EventSystem.current), ExecuteEvents.pointerClickHandler);
			}
		}

		// the dialog's text, closed with OK
		static string Dialog (Play o, string sButton)
		{
			o.Click (sMenu + sButton);
			string s = o.DialogText ();
			o.DialogOK ();
			return s;
		}

		// buy ticked rows; the unlock of レグ with item-電気椅子; switch to sell, sell ticked rows, sell all cash items
		[Fact]
		public void BuySwitchSell ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				Play.User.aItem.Add ("item-欠けた土器");
				o.Load ("shop");
				Tick ("buy", 0, 1);
				Assert.Contains ("2個を2,300 オースで買います", Dialog (o, "button-buy"));
				Assert.Equal (30000 - 2300, Play.User.nMoney);
				Assert.Equal ("27,700 オース", o.Text ("/ui-canvas/paper/money/text"));
				// Bought items are added after the ones already held.
				Assert.Equal (new[] { "item-欠けた土器", "item-ツルハシ", "item-ロープ" }, Play.User.aItem);
				Assert.Null (GameObject.Find ("/gm-singleton/unlock/button-ok"));

				Tick ("buy", 7);
				Dialog (o, "button-buy");
				// Row 7 costs 20,000, taking 27,700 down to 7,700.
				Assert.Equal (7700, Play.User.nMoney);
				Assert.Contains ("spchar-レグ", Play.User.aUnlockSpcharId);
				o.Click ("/gm-singleton/unlock/button-ok");

				// In buy mode the sell button does not exist, and in sell mode the buy button does
				// not exist.
				Assert.Null (GameObject.Find (sMenu + "button-sell"));
				o.Click ("/ui-canvas/paper/switch/toggle-sell");
				Assert.Null (GameObject.Find (sMenu + "button-buy"));
				// Rows 2 and 3 are the last two items held, leaving the first two.
				Tick ("sell", 2, 3);
				Assert.Contains ("2個を5,250 オースで売ります", Dialog (o, "button-sell"));
				Assert.Equal (12950, Play.User.nMoney);
				Assert.Equal (new[] { "item-欠けた土器", "item-ツルハシ" }, Play.User.aItem);

				Play.User.aItem.Add ("item-光る小石");
				// The cash items are 欠けた土器 and 光る小石, two for 1,000.
				Assert.Contains ("換金用のアイテム2個を1,000 オースで売ります", Dialog (o, "button-sellallcashitem"));
				Assert.Equal (13950, Play.User.nMoney);
				Assert.Equal (new[] { "item-ツルハシ" }, Play.User.aItem);

				o.Click ("/ui-canvas/paper/switch/toggle-buy");
				Assert.NotNull (GameObject.Find (sMenu + "button-buy"));
				Assert.Null (GameObject.Find (sMenu + "button-sellallcashitem"));
			}
		}

		// each refusal tells why and changes nothing
		[Fact]
		public void Refusals ()
		{
			using (Play o = new Play ()) {
				o.NewGame ();
				// One short of row 0's price of 1,500.
				Play.User.nMoney = 1499;
				o.Load ("shop");
				Assert.Contains ("チェックされたアイテムがありません", Dialog (o, "button-buy"));
				Tick ("buy", 0);
				Assert.Contains ("1個を買うには1 オース足りません", Dialog (o, "button-buy"));
				Play.User.nMoney = 1500;
				// Filling the bag with null entries still counts toward ITEM_MAX.
				Play.User.aItem.AddRange (new string[Param.ITEM_MAX]);
				Assert.Contains ("これ以上持てません", Dialog (o, "button-buy"));
				Assert.Equal (Param.ITEM_MAX, Play.User.aItem.Count);
				Play.User.aItem.Clear ();
				Play.User.aItem.Add ("item-ツルハシ");
				o.Click ("/ui-canvas/paper/switch/toggle-sell");
				Assert.Contains ("チェックされたアイテムがありません", Dialog (o, "button-sell"));
				Assert.Contains ("換金用のアイテムがありません", Dialog (o, "button-sellallcashitem"));
				// None of the refusals changed the money or the single item held.
				Assert.Equal (1500, Play.User.nMoney);
				Assert.Single (Play.User.aItem);
			}
		}
	}
}

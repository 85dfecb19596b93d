/*
 * Runs the shop screen, where the player checks products to buy from the master list or owned
 * items to sell, with a tab switch between the two panels. Start builds both scroll lists and
 * animates the panels in. RefreshScrollview rebuilds a list and resets its checklist of booleans;
 * toggle listeners fill that checklist and the click handlers read it by index. Each purchase or
 * sale is validated, then confirmed in a modal dialog whose callback changes UserData money and
 * items, plays a sound and redraws the affected lists and money text.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MbScene
{
	[Serializable]
	public class SceneShop : SceneBase
	{
		/// <summary>
		/// True while the buy panel is showing; starts true because Start shows the buy panel and
		/// its button.
		/// </summary>
		[NonSerialized]
		bool bIsBuy = true;
		[NonSerialized]
		GameObject goButtonSellAllCashItem;
		[NonSerialized]
		GameObject goButtonSell;
		[NonSerialized]
		GameObject goButtonBuy;
		/// <summary>
		/// One flag per entry of the master ShopProduct array, in the same order.
		/// </summary>
		[NonSerialized]
		List<bool> aChecklistBuy;
		/// <summary>
		/// One flag per entry of UserData.aItem, in the same order, so index i here is index i of
		/// the inventory.
		/// </summary>
		[NonSerialized]
		List<bool> aChecklistSell;
		/// <summary>
		/// Kept so handlers can rewrite the money text after each transaction.
		/// </summary>
		[NonSerialized]
		TallaVik.Paper oPaperMoney;
		// Use this for initialization
		void Start ()
		{
			Gm.GMSingleton.CreateIfNotExists ();
			StartScene ();

			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM ("bgm002");

			GameObject.Find ("/ui-canvas/menu-left").GetComponent<TallaVik.MenuLeft> ().SetActive ("shop");

			goButtonSellAllCashItem = GameObject.Find ("/ui-canvas/menu/button-sellallcashitem");
			// A zero-length fade hides the sell buttons at once; they stay inactive until the sell
			// tab is chosen.
			goButtonSellAllCashItem.GetComponent<CanvasGroup> ().DOFade (0.0f, 0.0f);
			goButtonSellAllCashItem.SetActive (false);
			goButtonSell = GameObject.Find ("/ui-canvas/menu/button-sell");
			goButtonSell.GetComponent<CanvasGroup> ().DOFade (0.0f, 0.0f);
			goButtonSell.SetActive (false);
			goButtonBuy = GameObject.Find ("/ui-canvas/menu/button-buy");
			CanvasGroup oCG3 = goButtonBuy.GetComponent<CanvasGroup> ();
			// The buy button stays active but invisible until delFade fades it in after the last
			// panel appears.
			oCG3.DOFade (0.0f, 0.0f);

			TallaVik.Paper oPaperTitle = GameObject.Find ("/ui-canvas/paper/title").GetComponent<TallaVik.Paper> ();
			oPaperMoney = GameObject.Find ("/ui-canvas/paper/money").GetComponent<TallaVik.Paper> ();
			TallaVik.Paper oPaperBuy = GameObject.Find ("/ui-canvas/paper/buy").GetComponent<TallaVik.Paper> ();
			TallaVik.Paper oPaperSwitch = GameObject.Find ("/ui-canvas/paper/switch").GetComponent<TallaVik.Paper> ();
			// The format adds group separators of the current culture, e.g. 12345 as 12,345 where
			// commas group digits.
			oPaperMoney.SetText (string.Format ("{0:#,0} オース", Util.SingletonMonoBehaviour<UserData>.Instance.nMoney));
			RefreshScrollview ("buy");
			RefreshScrollview ("sell");

			Util.Delegate.NoArg delFade = () => {
				oCG3.DOFade (1.0f, 0.5f);
			};

			// The panels appear one after another at delays of 0.5, 0.7, 0.9 and 1.1 seconds, each
			// over 0.5 seconds.
			oPaperTitle.Show (0.5f, 0.5f, () => {
			});
			oPaperMoney.Show (0.7f, 0.5f, () => {
			});
			oPaperBuy.Show (0.9f, 0.5f, () => {
			});
			oPaperSwitch.Show (1.1f, 0.5f, delFade);
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		/// <summary>
		/// Sells every owned item whose master entry has forCashing set, ignoring the sell
		/// checklist.
		/// </summary>
		public void OnClickSellAllCashItem ()
		{
			int cnt = 0;
			int nMoney = 0;
			List<int> aIndex = new List<int> ();
			for (int i = 0; i < Util.SingletonMonoBehaviour<UserData>.Instance.aItem.Count; i++) {
				DataMaster.Item oDataItem = (DataMaster.Item)Util.SingletonMonoBehaviour<Master>.Instance.Item [Util.SingletonMonoBehaviour<UserData>.Instance.aItem [i]];
				if (oDataItem.forCashing) {
					cnt++;
					nMoney += oDataItem.sell;
					aIndex.Add (i);
				}
			}

			if (cnt == 0) {
				Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup ("報告", "換金用のアイテムがありません。", "OK", null, null).Show ();
				return;
			}

			Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup ("売却の確認", "換金用のアイテム" + cnt + "個を" + string.Format ("{0:#,0} オース", nMoney) + "で売ります。", "OK", "キャンセル", () => {
				// Removal runs from the highest index down because each RemoveAt shifts later
				// items: for indices 1 and 3, removing 3 first keeps 1 valid, while removing 1
				// first would move the old 3 to 2.
				for (int j = aIndex.Count - 1; j >= 0; j--) {
					Util.SingletonMonoBehaviour<UserData>.Instance.aItem.RemoveAt (aIndex [j]);
				}
				Util.SingletonMonoBehaviour<UserData>.Instance.nMoney += nMoney;
				Util.SingletonMonoBehaviour<Sound>.Instance.Play ("se014");
				// Rebuilding the sell list realigns its checklist with the shorter inventory.
				RefreshScrollview ("sell");
				oPaperMoney.SetText (string.Format ("{0:#,0} オース", Util.SingletonMonoBehaviour<UserData>.Instance.nMoney));
			}).Show ();
		}

		public void OnClickSell ()
		{
			int cnt = 0;
			int nMoney = 0;
			List<int> aIndex = new List<int> ();
			Debug.Log ("kita " + aChecklistSell.Count);
			// Relies on aChecklistSell matching UserData.aItem in order and length, which holds
			// because the sell list is rebuilt after each inventory change made in this class.
			for (int i = 0; i < aChecklistSell.Count; i++) {
				Debug.Log (aChecklistSell [i]);
				if (aChecklistSell [i]) {
					DataMaster.Item oDataItem = (DataMaster.Item)Util.SingletonMonoBehaviour<Master>.Instance.Item [Util.SingletonMonoBehaviour<UserData>.Instance.aItem [i]];
					cnt++;
					nMoney += oDataItem.sell;
					aIndex.Add (i);
				}
			}

			if (cnt == 0) {
				Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup ("報告", "チェックされたアイテムがありません。", "OK", null, null).Show ();
				return;
			}

			Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup ("売却の確認", "チェックされたアイテム" + cnt + "個を" + string.Format ("{0:#,0} オース", nMoney) + "で売ります。", "OK", "キャンセル", () => {
				// Same high-to-low removal as in OnClickSellAllCashItem.
				for (int j = aIndex.Count - 1; j >= 0; j--) {
					Util.SingletonMonoBehaviour<UserData>.Instance.aItem.RemoveAt (aIndex [j]);
				}
				Util.SingletonMonoBehaviour<UserData>.Instance.nMoney += nMoney;
				Util.SingletonMonoBehaviour<Sound>.Instance.Play ("se014");
				RefreshScrollview ("sell");
				oPaperMoney.SetText (string.Format ("{0:#,0} オース", Util.SingletonMonoBehaviour<UserData>.Instance.nMoney));
			}).Show ();
		}

		public void OnClikcBuy ()
		{
			int cnt = 0;
			int nMoney = 0;
			List<int> aIndex = new List<int> ();
			// Checks run in order (anything checked, inventory room, money); the first failure
			// shows its dialog and returns with nothing changed.
			for (int i = 0; i < aChecklistBuy.Count; i++) {
				if (aChecklistBuy [i]) {
					DataMaster.Item oDataItem = (DataMaster.Item)Util.SingletonMonoBehaviour<Master>.Instance.Item [Util.SingletonMonoBehaviour<Master>.Instance.ShopProduct [i]];
					cnt++;
					nMoney += oDataItem.buy;
					aIndex.Add (i);
				}
			}

			if (cnt == 0) {
				Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup ("報告", "チェックされたアイテムがありません。", "OK", null, null).Show ();
				return;
			}

			// Fails only when the new count would pass ITEM_MAX; reaching it exactly is allowed.
			if (Util.SingletonMonoBehaviour<UserData>.Instance.aItem.Count + cnt > Game.Param.ITEM_MAX) {
				Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup ("失敗…", "アイテムはこれ以上持てません。", "OK", null, null).Show ();
				return;
			}

			if (Util.SingletonMonoBehaviour<UserData>.Instance.nMoney < nMoney) {
				// The message shows the shortfall: a cost of 1,500 with 1,000 held shows 500.
				Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup ("警告", "チェックされたアイテム" + cnt + "個を買うには" + string.Format ("{0:#,0} オース", nMoney - Util.SingletonMonoBehaviour<UserData>.Instance.nMoney) + "足りません。", "OK", null, null).Show ();
				return;
			}

			Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup ("購入の確認", "チェックされたアイテム" + cnt + "個を" + string.Format ("{0:#,0} オース", nMoney) + "で買います。", "OK", "キャンセル", () => {
				for (int j = 0; j < aIndex.Count; j++) {
					Util.SingletonMonoBehaviour<UserData>.Instance.aItem.Add (Util.SingletonMonoBehaviour<Master>.Instance.ShopProduct [aIndex [j]]);
				}
				Util.SingletonMonoBehaviour<UserData>.Instance.nMoney -= nMoney;
				Util.SingletonMonoBehaviour<Sound>.Instance.Play ("se015");
				// Both lists are rebuilt: the buy list to clear its checkboxes, the sell list
				// because the inventory grew.
				RefreshScrollview ("buy");
				RefreshScrollview ("sell");
				oPaperMoney.SetText (string.Format ("{0:#,0} オース", Util.SingletonMonoBehaviour<UserData>.Instance.nMoney));
				CheckUnlockRegu ();
			}).Show ();
		}

		public void OnClikcSwitch ()
		{
			// bIsBuy keeps a branch from running again when the toggle already on fires, so only a
			// real change of tab animates.
			if (GameObject.Find ("/ui-canvas/paper/switch/toggle-buy").GetComponent<Toggle> ().isOn && !bIsBuy) {
				bIsBuy = true;
				TallaVik.Paper oPaperBuy = GameObject.Find ("/ui-canvas/paper/buy").GetComponent<TallaVik.Paper> ();
				TallaVik.Paper oPaperSell = GameObject.Find ("/ui-canvas/paper/sell").GetComponent<TallaVik.Paper> ();
				goButtonSellAllCashItem.GetComponent<CanvasGroup> ().DOFade (0.0f, 0.5f);
				goButtonSell.GetComponent<CanvasGroup> ().DOFade (0.0f, 0.5f);
				// The buy button is activated only after the sell panel has hidden and the sell
				// buttons are deactivated.
				oPaperSell.Hide (0.0f, 0.5f, () => {
					goButtonSellAllCashItem.SetActive (false);
					goButtonSell.SetActive (false);
					goButtonBuy.SetActive (true);
					goButtonBuy.GetComponent<CanvasGroup> ().DOFade (1.0f, 0.5f);
					oPaperBuy.Show (0.0f, 0.5f, () => {
					});
				});
			} else if (GameObject.Find ("/ui-canvas/paper/switch/toggle-sell").GetComponent<Toggle> ().isOn && bIsBuy) {
				bIsBuy = false;
				TallaVik.Paper oPaperBuy = GameObject.Find ("/ui-canvas/paper/buy").GetComponent<TallaVik.Paper> ();
				TallaVik.Paper oPaperSell = GameObject.Find ("/ui-canvas/paper/sell").GetComponent<TallaVik.Paper> ();
				goButtonBuy.GetComponent<CanvasGroup> ().DOFade (0.0f, 0.5f);
				oPaperBuy.Hide (0.0f, 0.5f, () => {
					goButtonSellAllCashItem.SetActive (true);
					goButtonSell.SetActive (true);
					goButtonBuy.SetActive (false);
					goButtonSellAllCashItem.GetComponent<CanvasGroup> ().DOFade (1.0f, 0.5f);
					goButtonSell.GetComponent<CanvasGroup> ().DOFade (1.0f, 0.5f);
					oPaperSell.Show (0.0f, 0.5f, () => {
					});
				});
			}
		}

		void AnimeMoveItem ()
		{
			// Fades each list out over half a second, rebuilds it while invisible and fades it
			// back in; both lists run at the same time.
			CanvasGroup oCGBuy = GameObject.Find ("/ui-canvas/paper/buy/scrollview-equip").GetComponent<CanvasGroup> ();
			CanvasGroup oCGSell = GameObject.Find ("/ui-canvas/paper/sell/scrollview-equip").GetComponent<CanvasGroup> ();
			oCGBuy.DOFade (0.0f, .5f).OnComplete (() => {
				RefreshScrollview ("buy");
				oCGBuy.DOFade (1.0f, 0.5f);
			});
			oCGSell.DOFade (0.0f, .5f).OnComplete (() => {
				RefreshScrollview ("sell");
				oCGSell.DOFade (1.0f, 0.5f);
			});
		}

		void RefreshScrollview (string sType)
		{
			GameObject goContentOrg = GameObject.Find ("/ui-canvas/paper/" + sType + "/scrollview-equip/content");

			// Content内のアイテムを全削除する。
			for (int i = 0; i < goContentOrg.transform.childCount; i++) {
				// Destroy takes effect at the end of the frame, so childCount and GetChild stay
				// stable while this loop walks the old nodes.
				GameObject.Destroy (goContentOrg.transform.GetChild (i).gameObject);
			}

			// 所持数分追加する。
			string[] aspItemId = (sType == "buy") ? Util.SingletonMonoBehaviour<Master>.Instance.ShopProduct : Util.SingletonMonoBehaviour<UserData>.Instance.aItem.ToArray ();
			// The checklist is replaced with all false, one entry per item, so checks from before
			// the rebuild are dropped.
			if (sType == "buy") {
				aChecklistBuy = new List<bool> ();
				for (int i = 0; i < aspItemId.Length; i++) {
					aChecklistBuy.Add (false);
				}
			} else {
				aChecklistSell = new List<bool> ();
				for (int i = 0; i < aspItemId.Length; i++) {
					aChecklistSell.Add (false);
				}
			}

			for (int i = 0; i < aspItemId.Length; i++) {
				GameObject objPref = (GameObject)Resources.Load ("prefab/ui/node-item");
				GameObject goItemNode = GameObject.Instantiate (objPref);
				goItemNode.transform.SetParent (goContentOrg.transform, false);

				DataMaster.Item oDataItem = (DataMaster.Item)Util.SingletonMonoBehaviour<Master>.Instance.Item [aspItemId [i]];
				goItemNode.transform.Find ("text").GetComponent<Text> ().text = oDataItem.name;
				goItemNode.transform.Find ("desc").GetComponent<Text> ().text = oDataItem.desc;
				goItemNode.transform.Find ("money").GetComponent<Text> ().text = string.Format ("{0:#,0} オース", (sType == "buy") ? oDataItem.buy : oDataItem.sell);

				// A fresh copy per iteration gives each listener its own index; the loop variable
				// i is shared by all closures and would end at Length.
				int nIndex = i;
				Toggle oToggle = goItemNode.transform.Find ("toggle").GetComponent<Toggle> ();
				// The listener reads the field when the toggle changes, so it writes into the
				// checklist created by this rebuild.
				oToggle.onValueChanged.AddListener (delegate(bool bInput) {
					if (sType == "buy") {
						aChecklistBuy [nIndex] = bInput;
					} else {
						aChecklistSell [nIndex] = bInput;
					}
				});
			}
		}

		void CheckUnlockRegu ()
		{
			// Grants one special character once the inventory holds a given item; the Contains
			// check on the unlock list keeps it from being added or announced twice.
			string sUnlockCharId = "spchar-レグ";
			if (Util.SingletonMonoBehaviour<UserData>.Instance.aItem.Contains ("item-電気椅子") && !Util.SingletonMonoBehaviour<UserData>.Instance.aUnlockSpcharId.Contains (sUnlockCharId)) {
				Util.SingletonMonoBehaviour<UserData>.Instance.aUnlockSpcharId.Add (sUnlockCharId);
				Util.SingletonMonoBehaviour<TallaVik.Unlock>.Instance.Setup (sUnlockCharId, null).Show ();
			}
		}
	}
}

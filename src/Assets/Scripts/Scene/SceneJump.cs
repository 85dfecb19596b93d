/*
 * Three scene controllers for a jump menu flow. SceneJump is the hub: it shows a title paper, owns
 * a Jump object that it updates every frame, and routes menu clicks either to starting the jump or
 * to the depth, equip and unit scenes after fading the menu buttons out. SceneJumpDepth and
 * SceneJumpEquip edit working copies (one depth value, two item lists) and write them back to the
 * UserData singleton only on OK. Both OK and cancel call Jump.InitParam and return to the jump
 * scene. Each Start ensures the GM singleton exists, calls StartScene and plays the same BGM, then
 * shows Paper panels with staggered delays and fades the OK/cancel buttons in only when the last
 * paper finishes.
 */
using DG.Tweening;
using Game;
using TallaVik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MbScene
{
	[System.Serializable]
	public class SceneJump : SceneBase
	{
		/// <summary>
		/// Cached in Start and used by FadeoutMenu, so FadeoutMenu relies on Start having run
		/// first.
		/// </summary>
		[System.NonSerialized]
		Paper oPaperTitle;

		/// <summary>
		/// Built in Start with this scene passed in; Update forwards every frame to it, and the
		/// jump menu and the place buttons drive its state.
		/// </summary>
		public Jump jump { get; private set; }

		// Start is called before the first frame update
		void Start() {
			Gm.GMSingleton.CreateIfNotExists();
			StartScene();
			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM( "bgm002" );

			//------------------
			// 紙処理
			oPaperTitle = GameObject.Find("/ui-canvas/paper/title").GetComponent<Paper>();
			oPaperTitle.Show( 0.5f, 0.5f, () => {} );

			// Created only after the title paper has started showing; Update uses it from the
			// first frame.
			jump = new Jump( this );

			// メニューにゲームの状態を反映させる
			GameObject goMenu = GameObject.Find("/ui-canvas/menu-left");
			// The left menu is optional here, so a scene without it still starts.
			if( goMenu != null ) {
				goMenu.GetComponent<MenuLeft>().SetActive("jump");
			}
		}

		// Update is called once per frame
		void Update() {
			jump.Update();
		}

		//! メニュー:Jump
		public void OnClickMenuJump() {
			// A negative current-character index or an empty character list shows a failure dialog
			// and leaves the menu in place; otherwise the menu fades out first.
			if( Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara < 0 ||
				Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count == 0 ) {
				
				Util.SingletonMonoBehaviour<ModalDialog>.Instance.Setup(
					// title
					"失敗…",
					// message
					"ユニットがいないのでジャンプできません。",
					// button
					"OK",
					null,
					null,
					null
				).Show();
			
			} else {
				// The jump state starts only after every button tween has passed the Flow, so the
				// menus are already inactive.
				FadeoutMenu( () => {
					jump.ChangeState01_Start();
				} );
			}
		}

		//! メニュー:ユニット
		public void OnClickMenuUnit() {
			// The scene change is requested right away without waiting for the fade; the empty
			// callback only selects the animated branch of FadeoutMenu.
			FadeoutMenu( () => {} );
			ChangeScene( "Resources/scene/jump-unit" );
		}

		//! メニュー:装備
		public void OnClickMenuEquip() {
			FadeoutMenu( () => {} );
			ChangeScene( "Resources/scene/jump-equip" );
		}

		//! メニュー:ステージ
		public void OnClickMenuDepth() {
			FadeoutMenu( ()=>{} );
			ChangeScene( "Resources/scene/jump-depth" );
		}

		/**
		 * メニューをフェードアウト処理
		 */
		public void FadeoutMenu( Util.Delegate.NoArg cb ) {
			GameObject goMenuL = GameObject.Find("/ui-canvas/menu-left");
			GameObject goMenu = GameObject.Find("/ui-canvas/menu");

			if( cb == null ) {
				oPaperTitle.gameObject.SetActive(false);
				goMenu.SetActive(false);
				goMenuL.SetActive(false);

			} else {
				// 演出開始
				oPaperTitle.Hide( 0.0f, 0.5f, ()=>{} );

				// フロー生成
				Util.Flow oFlow = new Util.Flow(
					goMenu.transform.childCount + goMenuL.transform.childCount,
					(hParam) => {
						// The Flow is sized to the child count of both menus, and each button's
						// sequence below calls Pass once when it ends; this closure then
						// deactivates both menus and calls cb.
						goMenu.SetActive(false);
						goMenuL.SetActive(false);
						cb();
					} );
				// Counts buttons across both loops; only the left-menu loop uses it for the delay.
				int i=0;

				for(int p=0; p<goMenuL.transform.childCount; p++ ) {
					GameObject goButton = goMenuL.transform.GetChild(p).gameObject;
					ButtonFlower oBF = goButton.GetComponent<ButtonFlower>();

					// Touch is switched off first so a button can't be pressed again while it
					// fades.
					oBF.SetTouchAction(false);

					// After the delay, each button scales to 0.8 over 1.2 s while its alpha drops
					// to 0 over 0.6 s, then passes the Flow; for example, the third left button (i
					// = 2) waits 0.1 s.
					Sequence seq = DOTween.Sequence();
					seq.SetDelay( 0.05f*i );	// 0.05秒ずつディレイを掛けて終了演出を遅らせる
					seq.Append( goButton.transform.DOScale( 0.8f, 1.2f ) );
					seq.Join( goButton.GetComponent<CanvasGroup>().DOFade( 0.0f, 0.6f ) );
					seq.SetDelay( 0.05f*i );	// 0.05秒ずつディレイを掛けて終了演出を遅らせる
					seq.AppendCallback( ()=>{ oFlow.Pass(); } );
					seq.Play();
				
					i++;
				}

				for(int p=0; p<goMenu.transform.childCount; p++ ) {
					GameObject goButton = goMenu.transform.GetChild(p).gameObject;
					ButtonFlower oBF = goButton.GetComponent<ButtonFlower>();

					oBF.SetTouchAction(false);

					Sequence seq = DOTween.Sequence();
					// This loop bases the delay on p, so the main menu's stagger restarts at 0 s
					// alongside the left menu's.
					seq.SetDelay( 0.05f*p );	// 0.05秒ずつディレイを掛けて終了演出を遅らせる
					seq.Append( goButton.transform.DOScale( 0.8f, 1.2f ) );
					seq.Join( goButton.GetComponent<CanvasGroup>().DOFade( 0.0f, 0.6f ) );
					seq.SetDelay( 0.05f*p );	// 0.05秒ずつディレイを掛けて終了演出を遅らせる
					seq.AppendCallback( ()=>{ oFlow.Pass(); } );
					seq.Play();
				
					i++;
				}
			}
		}

		//! プレイス選択
		public void OnClickSelectPlace01() {
			// Each place button forwards a fixed place number (1 to 3) to Jump.
			jump.OnClickSelectPlace( 1 );
		}
		public void OnClickSelectPlace02() {
			jump.OnClickSelectPlace( 2 );
		}
		public void OnClickSelectPlace03() {
			jump.OnClickSelectPlace( 3 );
		}
	}

	[System.Serializable]
	public class SceneJumpDepth : SceneBase
	{
		/// <summary>
		/// Working copy of the target depth; only OnClickMenuOK writes it back to UserData.
		/// </summary>
		[System.NonSerialized]
		int nDepthTemp;
		[System.NonSerialized]
		Paper oPaperDepth;

		// Start is called before the first frame update
		void Start() {
			Gm.GMSingleton.CreateIfNotExists();
			StartScene();
			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM( "bgm002" );

			// へんこう、キャンセル
			GameObject goButtonOK = GameObject.Find("/ui-canvas-5/menu/button-ok");
			CanvasGroup oCG1 = goButtonOK.GetComponent<CanvasGroup>();
			// A zero-length fade hides OK and cancel at once; delFade brings them back after the
			// range paper finishes showing.
			oCG1.DOFade( 0, 0 );
			GameObject goButtonCancel = GameObject.Find("/ui-canvas-5/menu/button-cancel");
			CanvasGroup oCG2 = goButtonCancel.GetComponent<CanvasGroup>();
			oCG2.DOFade( 0, 0 );
			
			//------------------
			// 紙
			Paper oPaperTitle = GameObject.Find("/ui-canvas/paper/title").GetComponent<Paper>();
			oPaperDepth = GameObject.Find("/ui-canvas/paper/depth").GetComponent<Paper>();
			Paper oPaperRange = GameObject.Find("/ui-canvas/paper/range").GetComponent<Paper>();
			// The range text shows the clamp bounds used by every depth button: Param.DEPTH_MIN to
			// the user's nDepthAllowed.
			oPaperRange.SetText( "可能範囲：" + Param.DEPTH_MIN + " ～ " +Util.SingletonMonoBehaviour<UserData>.Instance.nDepthAllowed );

			nDepthTemp = Util.SingletonMonoBehaviour<UserData>.Instance.nDepthTarget;
			SetTextDepthTemp();

			// 終了後処理
			Util.Delegate.NoArg delFade = () => {
				oCG1.DOFade( 1.0f, 0.5f );
				oCG2.DOFade( 1.0f, 0.5f );
			};

			// 演出開始
			oPaperTitle.Show( 0.5f, 0.5f, () => {} );
			oPaperDepth.Show( 0.7f, 0.5f, () => {} );
			// The range paper has the longest delay (0.9 s), so its callback fades the buttons in
			// after all three papers have started.
			oPaperRange.Show( 0.9f, 0.5f, delFade );
		}

		// Update is called once per frame
		void Update() {
		}

		//! 表示テキスト
		void SetTextDepthTemp() {
			// Pads to at least five digits and spaces each digit: 1200 becomes "01200", shown as
			// "0  1  2  0  0  m".
			string sNum = nDepthTemp.ToString( "D5" );
			string sText = string.Empty;
			for( int i=0; i<sNum.Length; i++ ) {
				sText += sNum[i] + "  ";
			}
			sText += "m";
			oPaperDepth.SetText( sText );
		}

		//! 深度プラス
		public void OnClickDepthP1() {
			// Steps are 10000, 1000 and 100, each clamped into range; with nDepthAllowed 3500 and
			// a current 3000, adding 1000 gives 3500.
			nDepthTemp = Mathf.Clamp( (nDepthTemp + 10000), Param.DEPTH_MIN, Util.SingletonMonoBehaviour<UserData>.Instance.nDepthAllowed );
			SetTextDepthTemp();
		}
		public void OnClickDepthP2() {
			nDepthTemp = Mathf.Clamp( (nDepthTemp + 1000), Param.DEPTH_MIN, Util.SingletonMonoBehaviour<UserData>.Instance.nDepthAllowed );
			SetTextDepthTemp();
		}
		public void OnClickDepthP3() {
			nDepthTemp = Mathf.Clamp( (nDepthTemp + 100), Param.DEPTH_MIN, Util.SingletonMonoBehaviour<UserData>.Instance.nDepthAllowed );
			SetTextDepthTemp();
		}

		//! 深度マイナス
		public void OnClickDepthM1() {
			nDepthTemp = Mathf.Clamp( (nDepthTemp - 10000), Param.DEPTH_MIN, Util.SingletonMonoBehaviour<UserData>.Instance.nDepthAllowed );
			SetTextDepthTemp();
		}
		public void OnClickDepthM2() {
			nDepthTemp = Mathf.Clamp( (nDepthTemp - 1000), Param.DEPTH_MIN, Util.SingletonMonoBehaviour<UserData>.Instance.nDepthAllowed );
			SetTextDepthTemp();
		}
		public void OnClickDepthM3() {
			nDepthTemp = Mathf.Clamp( (nDepthTemp - 100), Param.DEPTH_MIN, Util.SingletonMonoBehaviour<UserData>.Instance.nDepthAllowed );
			SetTextDepthTemp();
		}

		//! OK
		public void OnClickMenuOK() {
			// Only OK commits the working depth; cancel just leaves UserData as it was.
			Util.SingletonMonoBehaviour<UserData>.Instance.nDepthTarget = nDepthTemp;
			Jump.InitParam();
			ChangeScene("Resources/scene/jump");
		}
		//! キャンセル
		public void OnClickMenuCancel() {
			Jump.InitParam();
			ChangeScene("Resources/scene/jump");
		}
	}

	[System.Serializable]
	public class SceneJumpEquip : SceneBase
	{
		/// <summary>
		/// Working copies of the equipped and stored item ids; edits touch only these until
		/// OnClikcOK assigns them back.
		/// </summary>
		[System.NonSerialized]
		List<string> aItemEquip;
		[System.NonSerialized]
		List<string> aItemBarn;

		/// <summary>
		/// Tracks which paper is showing; true matches Start showing the equip paper.
		/// </summary>
		[System.NonSerialized]
		bool bIsEquip = true;

		// Start is called before the first frame update
		void Start() {
			Gm.GMSingleton.CreateIfNotExists();
			StartScene();
			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM( "bgm002" );
			
			// リストを作成
			aItemEquip = new List<string>(Util.SingletonMonoBehaviour<UserData>.Instance.aJamperEquip);
			// The copies are made before RefreshScrollview, which builds the rows from these
			// lists.
			aItemBarn = new List<string>(Util.SingletonMonoBehaviour<UserData>.Instance.aItem);

			// へんこう、キャンセル
			GameObject goButtonOK = GameObject.Find("/ui-canvas/menu/button-ok");
			CanvasGroup oCG1 = goButtonOK.GetComponent<CanvasGroup>();
			oCG1.DOFade( 0, 0 );
			GameObject goButtonCancel = GameObject.Find("/ui-canvas/menu/button-cancel");
			CanvasGroup oCG2 = goButtonCancel.GetComponent<CanvasGroup>();
			oCG2.DOFade( 0, 0 );
			
			//------------------
			// 紙処理
			Paper oPaperTitle = GameObject.Find("/ui-canvas/paper/title").GetComponent<Paper>();
			Paper oPaperEquip = GameObject.Find("/ui-canvas/paper/equip").GetComponent<Paper>();
			Paper oPaperSwitch = GameObject.Find("/ui-canvas/paper/switch").GetComponent<Paper>();

			RefreshScrollview("equip");
			RefreshScrollview("barn");

			// 終了後処理
			Util.Delegate.NoArg delFade = () => {
				oCG1.DOFade( 1.0f, 0.5f );
				oCG2.DOFade( 1.0f, 0.5f );
			};

			// 演出開始
			oPaperTitle.Show( 0.5f, 0.5f, () => {} );
			oPaperEquip.Show( 0.7f, 0.5f, () => {} );
			oPaperSwitch.Show( 0.9f, 0.5f, delFade );
		}

		// Update is called once per frame
		void Update() {
		}

		/*
		 * OK
		 */
		public void OnClikcOK() {
			// Assigns the working lists back to UserData, then refreshes all characters before
			// resetting the jump parameters and leaving.
			Util.SingletonMonoBehaviour<UserData>.Instance.aItem = aItemBarn;
			Util.SingletonMonoBehaviour<UserData>.Instance.aJamperEquip = aItemEquip;
			Character.RefreshAll();
			Jump.InitParam();
			ChangeScene("Resources/scene/jump");
		}
		
		/*
		 * Cancel
		 */
		public void OnClikcCancel() {
			Jump.InitParam();
			ChangeScene("Resources/scene/jump");
		}

		/*
		 * Switch
		 */
		public void OnClikcSwitch() {
			// Checking bIsEquip as well as the toggle means a paper swap happens only when the
			// selection really changes; the new paper is shown from the old one's hide callback so
			// the two never show together.
			if( GameObject.Find("/ui-canvas/paper/switch/toggle-equip").GetComponent<Toggle>().isOn && bIsEquip == false ) {
				bIsEquip = true;
				
				Paper oPaperEquip = GameObject.Find("/ui-canvas/paper/equip").GetComponent<Paper>();
				Paper oPaperBarn = GameObject.Find("/ui-canvas/paper/barn").GetComponent<Paper>();
				oPaperBarn.Hide( 0, 0.5f, ()=>{
					oPaperEquip.Show( 0, 0.5f, () => {} );
				});
				
			} else if( GameObject.Find("/ui-canvas/paper/switch/toggle-barn").GetComponent<Toggle>().isOn && bIsEquip == true ) {
				bIsEquip = false;
				
				Paper oPaperEquip = GameObject.Find("/ui-canvas/paper/equip").GetComponent<Paper>();
				Paper oPaperBarn = GameObject.Find("/ui-canvas/paper/barn").GetComponent<Paper>();
				oPaperEquip.Hide( 0, 0.5f, ()=>{
					oPaperBarn.Show( 0, 0.5f, () => {} );
				});
			}
		}

		/*
		 * アニメーション
		 */
		void AnimeMoveItem() {
			// Both lists stop taking input while they fade so no click lands on a row whose stored
			// index is out of date; each list is rebuilt at zero alpha and faded back in.
			CanvasGroup oCG = GameObject.Find("/ui-canvas/paper/equip/scrollview-equip").GetComponent<CanvasGroup>();
			CanvasGroup oCG2 = GameObject.Find("/ui-canvas/paper/barn/scrollview-equip").GetComponent<CanvasGroup>();
			oCG.interactable = false;
			oCG2.interactable = false;
			
			oCG.DOFade( 0.0f, 0.5f ).OnComplete( ()=> {
				RefreshScrollview( "equip" );
				oCG.interactable = true;
				oCG.DOFade( 1.0f, 0.5f );
			});

			oCG2.DOFade( 0.0f, 0.5f ).OnComplete( ()=> {
				RefreshScrollview( "barn" );
				oCG2.interactable = true;
				oCG2.DOFade( 1.0f, 0.5f );
			});
		}

		/*
		 * アイテムリストを再生成
		 */
		void RefreshScrollview( string sType ) {
			// 再生成
			GameObject goContent = GameObject.Find("/ui-canvas/paper/" + sType + "/scrollview-equip/content");
			// Unity defers Destroy to the end of the frame, so childCount and the indexes stay
			// valid throughout this loop.
			for(int i=0; i<goContent.transform.childCount; i++ ) {
				Destroy( goContent.transform.GetChild( i ).gameObject );
			}
			
			// Any type other than "equip" reads the stored list.
			List<string> aData = ((sType == "equip") ? aItemEquip : aItemBarn);
			for(int i=0; i<aData.Count; i++ ) {
				GameObject goPrefab = (GameObject)Resources.Load( "prefab/ui/node-equip" );
				GameObject goNode = Instantiate( goPrefab );
				goNode.transform.SetParent( goContent.transform, false );

				// Each id is looked up in the master Item table for the row's name and
				// description.
				DataMaster.Item hData = (DataMaster.Item)Util.SingletonMonoBehaviour<Master>.Instance.Item[ aData[i] ];
				goNode.transform.Find("text").GetComponent<Text>().text = hData.name;
				goNode.transform.Find("desc").GetComponent<Text>().text = hData.desc;
				goNode.transform.Find("button").GetComponent<ButtonFlower>().text = (sType == "equip") ? "倉庫へ" : "装備へ";

				// Copied per row so each listener keeps its own position instead of the shared
				// loop variable.
				int nIndex = i;
				goNode.transform.Find("button").GetComponent<Button>().onClick.AddListener(() => {
					// リストを交換
						if( sType == "barn" && aItemEquip.Count >= Param.EQUIP_MAX ) {
							
							// Moving an item into equip is refused once it holds Param.EQUIP_MAX
							// items; the dialog says six, and the return leaves both lists
							// unchanged.
							Util.SingletonMonoBehaviour<ModalDialog>.Instance.Setup(
								// title
								"失敗…",
								// message
								"装備は６つまでです。",
								// button
								"OK",
								null,
								null,
								null
							).Show();
							return;
						}

					// The moved item is added at the end of the other list and removed at its
					// index; AnimeMoveItem then rebuilds both lists so every row's index matches
					// again.
					if( sType == "equip" ) {
						aItemBarn.Add( aItemEquip[nIndex] );
						aItemEquip.RemoveAt( nIndex );
					} else {
						aItemEquip.Add( aItemBarn[nIndex] );
						aItemBarn.RemoveAt( nIndex );
					}

					AnimeMoveItem();
				});
			}
			
		}
	}
}

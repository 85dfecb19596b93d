/*
 * Runs a scripted, self-playing tutorial over the game's UI, keyed on the persistent counter
 * UserData.nTutorialState. Play waits out the scene transition and calls Next, which fills the
 * panel text for the current state and fades it in. OnOK then hides the panel, animates the hand
 * sprite to a spot and sends a synthetic click to the matching button. It advances the counter
 * and, where the tap changes scene, polls UserData.sScene until the expected scene is loaded
 * before calling Next again. OnEnd, or OK on the last page, hides everything and sets the counter
 * to -1 so Play does nothing afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using TallaVik;
using Util;

namespace TallaVik {
	/// <summary>
	/// Scene singleton that owns the tutorial panel ("bg"), its text and buttons, and the "hand"
	/// image that shows each simulated tap.
	/// </summary>
	public class Tutorial : Util.SingletonMonoBehaviour<Tutorial> {
		/// <summary>
		/// Belongs to the "bg" child; its alpha shows or hides the whole panel and its
		/// blocksRaycasts decides whether the panel catches real touches.
		/// </summary>
		private CanvasGroup oCG;	//!< 表示・非表示用コンポーネント.
		/// <summary>
		/// The "hand" child; AnimeHand moves and fades it so each simulated tap is visible before
		/// it fires.
		/// </summary>
		private GameObject goHand;
		/// <summary>
		/// Seconds for the hand's main travel from its start point to each target in OnOK; the dip,
		/// return and fades use fixed 0.5 s legs.
		/// </summary>
		private readonly float fDurationHand = 1.5f;

		//--------------------------------------------------------------------------
		// アプリケーション開始時の処理.
		//--------------------------------------------------------------------------
		void Start () {
			// Children are found by name, so renaming "hand" or "bg" in the hierarchy makes these
			// lookups return null and the chained calls throw.
			goHand = gameObject.transform.Find("hand").gameObject;
			oCG = gameObject.transform.Find("bg").GetComponent<CanvasGroup>();
			// A zero-duration Hide makes the panel transparent at once and disables the OK and end
			// buttons before any page is shown.
			this.Hide(0);
			// Hide leaves blocksRaycasts true, so it is switched off here to let the hidden panel
			// pass touches through to the game until Show runs.
			oCG.blocksRaycasts = false;
			// Zero-duration fade sets the hand's alpha to 0 immediately, so it stays invisible
			// until AnimeHand fades it in.
			gameObject.transform.Find("hand").GetComponent<Image>().DOFade(0.0f, 0.0f);
		}
		//--------------------------------------------------------------------------
		// オブジェクトの更新直前に呼ばれる更新処理.
		//--------------------------------------------------------------------------
		void Update () {
		}
		//--------------------------------------------------------------------------
		// チュートリアルを表示.
		//--------------------------------------------------------------------------
		private void Show ( float fD )
		{
			// The fade runs over fD seconds, but raycast blocking and the buttons' touch actions
			// switch on at once, so OK and end respond while the panel is still fading in.
			oCG.DOFade(1.0f, fD);
			oCG.blocksRaycasts = true;
			gameObject.transform.Find("bg/button-ok").GetComponent<ButtonFlower>().SetTouchAction(true);
			gameObject.transform.Find("bg/button-end").GetComponent<ButtonFlower>().SetTouchAction(true);
		}
		//--------------------------------------------------------------------------
		// チュートリアルを非表示.
		//--------------------------------------------------------------------------
		private void Hide ( float fD )
		{
			// Keeps blocksRaycasts true while fading out, so during a hand animation the invisible
			// panel still blocks real touches on the UI behind it; the simulated taps are
			// unaffected because ExecuteTouch targets buttons directly rather than through
			// raycasts.
			oCG.DOFade(0.0f, fD);
			oCG.blocksRaycasts = true;
			gameObject.transform.Find("bg/button-ok").GetComponent<ButtonFlower>().SetTouchAction(false);
			gameObject.transform.Find("bg/button-end").GetComponent<ButtonFlower>().SetTouchAction(false);
		}
		//--------------------------------------------------------------------------
		// 開始.
		//--------------------------------------------------------------------------
		public void Play ()
		{
			// OnEnd stores -1, so a finished or skipped tutorial makes Play a no-op.
			if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState < 0 ) {
				return;
			}
			// Waiting Game.Param.TRANSITION_DURATION before Next lets the scene transition finish
			// before the first page fades in.
			Sequence oS = DOTween.Sequence();
			oS.AppendInterval(Game.Param.TRANSITION_DURATION);
			oS.AppendCallback(() => {
				this.Next();
			});
			oS.Play();
		}
		//--------------------------------------------------------------------------
		// 次へ.
		//--------------------------------------------------------------------------
		private void Next ()
		{
			// Shows the page for the current state: state n uses the title "(n+1/13)" and its own
			// body text, and fades the panel in over 0.5 s. States outside 0..12 match no branch
			// and nothing is shown. Next only displays a page; it never changes the state.
			if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 0 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (1/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "このチュートリアルでは自動的に操作を行っていきます。不要なら終了ボタンを押してください。\n\n左にあるメニューから各画面へ移動します。まずは左メニューの『パーティ』をタップします。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 1 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (2/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "ユニットがいないので、求人を行ってみましょう。『求人を出す』をタップします。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 2 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (3/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "求人画面では、資金をつかってユニットを雇うことができます。名前を８文字以内で入力して性別を選んで『OK』をタップします。今回は『おまかせ入力』を使って自動で名前と性別を入力します。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 3 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (4/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "ユニットの詳細画面になります。ユニットを雇うことができました！\n\n次はショップで装備を買いましょう。左メニューの『ショップ』をタップします。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 4 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (5/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "ショップでは手に入れた遺物（アイテム）を売ることもできます。まずツルハシと石灯を買ってみましょう。ツルハシと石灯の右横のチェックボックスをチェックして、『買う』をタップします。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 5 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (6/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "ジャンプに備えるため、買ったアイテムを装備します。左メニューの『ジャンプ』をタップします。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 6 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (7/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "『装備変更』をタップします。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 7 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (8/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "先ほど買ったアイテムは『倉庫』にあるので、『倉庫』をタップします。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 8 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (9/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "ツルハシと石灯の『装備へ』をタップして装備し、『OK』で装備完了です。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 9 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (10/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "では早速ジャンプします！『ジャンプ決行』をタップします。\nジャンプ中は基本操作は行いませんが、目標深度直前に降りる場所を選択することができます（チュートリアル中は選択できません）。遺物を見てからも短時間選択可能ですので星の多いレアな遺物を狙いましょう。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 10 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (11/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "ジャンプの結果です。生還した場合は経験値を得られ、貯めればレベルアップします。\nジャンプ中に身体値と精神値が0になった場合、死亡となります。死んだ場合、ユニットは失われますがお金を払えば復活できたりします。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 11 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (12/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "遺物を持ち帰ることができた場合、ここで表示されます。";
				Show(0.5f);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 12 ) {
				gameObject.transform.Find("bg/text/title").GetComponent<Text>().text = "チュートリアル (13/13)";
				gameObject.transform.Find("bg/text/main").GetComponent<Text>().text = "以上が基本的な流れです。できるだけユニットを死亡させないようにしつつ遺物を収集し、アビスの深層を目指してください。お疲れさまでした。";
				Show(0.5f);
			}
		}
		//--------------------------------------------------------------------------
		// OKが押された時.
		//--------------------------------------------------------------------------
		public void OnOK ()
		{
			// Performs the action the current page describes. Each branch runs one or more
			// AnimeHand calls: cb01 fires the tap at the bottom of the hand's dip, and cb02 chains
			// the next hand move. The state is incremented after the last tap, so Next then shows
			// the following page.
			if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 0 ) {
				// A missing button is simply skipped, but the state still advances and the scene
				// poll still runs.
				this.AnimeHand(172,908, this.fDurationHand, () => {
					GameObject goButton = GameObject.Find("/ui-canvas/menu-left/button-leftmenu-party");
					if ( goButton != null ) { ExecuteTouch(goButton); }
					// Incrementing inside the callback, not before AnimeHand, keeps the state on
					// the current page until the tap has actually been sent.
					SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
					// Polls every 0.5 s. If sScene is not yet the party scene, Restart replays the
					// interval and the callback runs again, so Next waits for the scene load. If
					// that scene never becomes current, the poll keeps repeating.
					Sequence oS = DOTween.Sequence();
					oS.AppendInterval(0.5f);
					oS.AppendCallback(() => {
						if ( SingletonMonoBehaviour<UserData>.Instance.sScene != "Resources/scene/party" ){
							oS.Restart();
							return;
						}
						this.Next();
					});
					oS.Play();
				}, null);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 1 ) {
				this.AnimeHand(527,55, this.fDurationHand, () => {
					GameObject goButton = GameObject.Find("/ui-canvas/menu/button-offer");
					if ( goButton != null ) { ExecuteTouch(goButton); }
					SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
					Sequence oS = DOTween.Sequence();
					oS.AppendInterval(0.5f);
					oS.AppendCallback(() => {
						if ( SingletonMonoBehaviour<UserData>.Instance.sScene != "Resources/scene/party-offer" ){
							oS.Restart();
							return;
						}
						this.Next();
					});
					oS.Play();
				}, null);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 2 ) {
				// Two chained hand moves: the first tap uses automatic input, and only after the
				// hand has faded out (cb02) does the second move tap OK. The state advances only
				// on that last tap.
				this.AnimeHand(995,29, this.fDurationHand, () => {
					GameObject goButton = GameObject.Find("/ui-canvas/menu/button-auto");
					if ( goButton != null ) { ExecuteTouch(goButton); }
				}, () => {
					this.AnimeHand(1619,29, this.fDurationHand, () => {
						GameObject goButton = GameObject.Find("/ui-canvas/menu/button-ok");
						if ( goButton != null ) { ExecuteTouch(goButton); }
						SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
						Sequence oS = DOTween.Sequence();
						oS.AppendInterval(0.5f);
						oS.AppendCallback(() => {
							if ( SingletonMonoBehaviour<UserData>.Instance.sScene != "Resources/scene/party-unit" ){
								oS.Restart();
								return;
							}
							this.Next();
						});
						oS.Play();
					}, null);
				});
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 3 ) {
				this.AnimeHand(138,523, this.fDurationHand, () => {
					GameObject goButton = GameObject.Find("/ui-canvas/menu-left/button-leftmenu-shop");
					if ( goButton != null ) { ExecuteTouch(goButton); }
					SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
					Sequence oS = DOTween.Sequence();
					oS.AppendInterval(0.5f);
					oS.AppendCallback(() => {
						if ( SingletonMonoBehaviour<UserData>.Instance.sScene != "Resources/scene/shop" ){
							oS.Restart();
							return;
						}
						this.Next();
					});
					oS.Play();
				}, null);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 4 ) {
				// The list content is looked up once, before the animations start, and its rows
				// are taken by child index, so the taps depend on the list order at the time each
				// tap fires.
				GameObject goLV = GameObject.Find("/ui-canvas/paper/buy/scrollview-equip/content");
				this.AnimeHand(1935,718, this.fDurationHand, () => {
					// Row 0 is toggled first and row 3 next. The buy button and then the modal
					// dialog's OK follow, each waiting until the previous hand animation has
					// ended.
					GameObject goButton = goLV.transform.GetChild(0).Find("toggle").gameObject;
					if ( goButton != null ) { ExecuteTouch(goButton); }
				}, () => {
					this.AnimeHand(1935,199, this.fDurationHand, () => {
						GameObject goButton = goLV.transform.GetChild(3).Find("toggle").gameObject;
						if ( goButton != null ) { ExecuteTouch(goButton); }
					}, () => {
						this.AnimeHand(1886,26, this.fDurationHand, () => {
							GameObject goButton = GameObject.Find("/ui-canvas/menu/button-buy");
							if ( goButton != null ) { ExecuteTouch(goButton); }
						}, () => {
							this.AnimeHand(1585,150, this.fDurationHand, () => {
								GameObject goButton = GameObject.Find("/gm-singleton/modal-dialog/button-ok");
								if ( goButton != null ) { ExecuteTouch(goButton); }
								// The shop stays loaded after buying, so there is no scene poll
								// here; Next is called right after the dialog's OK is tapped.
								SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
								this.Next();
							}, null);
						});
					});
				});
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 5 ) {
				this.AnimeHand(142,703, this.fDurationHand, () => {
					GameObject goButton = GameObject.Find("/ui-canvas/menu-left/button-leftmenu-jump");
					if ( goButton != null ) { ExecuteTouch(goButton); }
					SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
					Sequence oS = DOTween.Sequence();
					oS.AppendInterval(0.5f);
					oS.AppendCallback(() => {
						if ( SingletonMonoBehaviour<UserData>.Instance.sScene != "Resources/scene/jump" ){
							oS.Restart();
							return;
						}
						this.Next();
					});
					oS.Play();
				}, null);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 6 ) {
				// Same pattern as state 5, but it waits for the equip sub-scene before showing
				// page 8.
				this.AnimeHand(735,441, this.fDurationHand, () => {
					GameObject goButton = GameObject.Find("/ui-canvas/menu/button-flower_equip");
					if ( goButton != null ) { ExecuteTouch(goButton); }
					SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
					Sequence oS = DOTween.Sequence();
					oS.AppendInterval(0.5f);
					oS.AppendCallback(() => {
						if ( SingletonMonoBehaviour<UserData>.Instance.sScene != "Resources/scene/jump-equip" ){
							oS.Restart();
							return;
						}
						this.Next();
					});
					oS.Play();
				}, null);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 7 ) {
				// Toggling the barn tab changes content within the same scene, so Next follows the
				// tap directly without polling sScene.
				this.AnimeHand(1195,-4, this.fDurationHand, () => {
					GameObject goButton = GameObject.Find("/ui-canvas/paper/switch/toggle-barn");
					if ( goButton != null ) { ExecuteTouch(goButton); }
					SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
					this.Next();
				}, null);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 8 ) {
				// The list is fetched once; both equip taps below use whatever row is at index 0
				// when each tap fires.
				GameObject goLV = GameObject.Find("/ui-canvas/paper/barn/scrollview-equip/content");
				this.AnimeHand(1946,708, this.fDurationHand, () => {
					GameObject goButton = goLV.transform.GetChild(0).Find("button").gameObject;
					if ( goButton != null ) { ExecuteTouch(goButton); }
				}, () => {
					// The hand returns to the same point and taps the index-0 row's button a
					// second time. The OK tap then follows, and the poll waits for the jump scene
					// to load again.
					this.AnimeHand(1946,708, this.fDurationHand, () => {
						GameObject goButton = goLV.transform.GetChild(0).Find("button").gameObject;
						if ( goButton != null ) { ExecuteTouch(goButton); }
					}, () => {
						this.AnimeHand(1605,26, this.fDurationHand, () => {
							GameObject goButton = GameObject.Find("/ui-canvas/menu/button-ok");
							if ( goButton != null ) { ExecuteTouch(goButton); }
							SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
							Sequence oS = DOTween.Sequence();
							oS.AppendInterval(0.5f);
							oS.AppendCallback(() => {
								if ( SingletonMonoBehaviour<UserData>.Instance.sScene != "Resources/scene/jump" ){
									oS.Restart();
									return;
								}
								this.Next();
							});
							oS.Play();
						}, null);
					});
				});
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 9 ) {
				// After the jump is started the poll waits for the result scene, so page 11
				// appears only once results are on screen.
				this.AnimeHand(731,125, this.fDurationHand, () => {
					GameObject goButton = GameObject.Find("/ui-canvas/menu/button-flower_jump");
					if ( goButton != null ) { ExecuteTouch(goButton); }
					SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
					Sequence oS = DOTween.Sequence();
					oS.AppendInterval(0.5f);
					oS.AppendCallback(() => {
						if ( SingletonMonoBehaviour<UserData>.Instance.sScene != "Resources/scene/jump-result" ){
							oS.Restart();
							return;
						}
						this.Next();
					});
					oS.Play();
				}, null);
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 10 ) {
				// Whether this button is active decides how many taps are needed. If it is active,
				// tapping OK also opens a modal dialog whose OK must be tapped before the state
				// advances. Otherwise a single OK tap is enough.
				GameObject goPic = GameObject.Find("/ui-canvas-5/menu/button-resurrect-lv1");
				if ( goPic != null && goPic.activeSelf ) {
					this.AnimeHand(1873,12, this.fDurationHand, () => {
						GameObject goButton = GameObject.Find("/ui-canvas-5/menu/button-ok");
						if ( goButton != null ) { ExecuteTouch(goButton); }
					}, () => {
						this.AnimeHand(1587,158, this.fDurationHand, () => {
							GameObject goButton = GameObject.Find("/gm-singleton/modal-dialog/button-ok");
							if ( goButton != null ) { ExecuteTouch(goButton); }
							SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
							// The result screen is still loaded here, so Next runs right away with
							// no scene poll.
							this.Next();
						}, null);
					});
				}
				else {
					this.AnimeHand(1873,12, this.fDurationHand, () => {
						GameObject goButton = GameObject.Find("/ui-canvas-5/menu/button-ok");
						if ( goButton != null ) { ExecuteTouch(goButton); }
						SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
						this.Next();
					}, null);
				}
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 11 ) {
				// An unlock dialog is expected only when the returned item type matches and sKey
				// is not yet in aUnlockSpcharId. In that case the sequence taps OK, waits 3 s for
				// the dialog, taps its OK and then polls for the jump scene.
				string sKey = "spchar-リコ";
				if ( SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType == "prop_antiquity_04" && !SingletonMonoBehaviour<UserData>.Instance.aUnlockSpcharId.Contains(sKey) ) {
					this.AnimeHand(1873,12, this.fDurationHand, () => {
						GameObject goButton = GameObject.Find("/ui-canvas-5/menu/button-ok");
						if ( goButton != null ) { ExecuteTouch(goButton); }
					}, () => {
						Sequence oS = DOTween.Sequence();
						oS.AppendInterval(3);
						oS.AppendCallback(() => {
							this.AnimeHand(1873,28, this.fDurationHand, () => {
								GameObject goButton = GameObject.Find("/gm-singleton/unlock/button-ok");
								if ( goButton != null ) { ExecuteTouch(goButton); }
								SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
								// A separate sequence name is used so this poll's Restart targets
								// its own sequence, not the outer 3-second delay sequence.
								Sequence oS0 = DOTween.Sequence();
								oS0.AppendInterval(0.5f);
								oS0.AppendCallback(() => {
									if ( SingletonMonoBehaviour<UserData>.Instance.sScene != "Resources/scene/jump" ){
										oS0.Restart();
										return;
									}
									this.Next();
								});
								oS0.Play();
							}, null);
						});
						oS.Play();
					});
				}
				else {
					// Without the unlock dialog, one OK tap advances the state and the poll waits
					// for the return to the jump scene.
					this.AnimeHand(1873,12, this.fDurationHand, () => {
						GameObject goButton = GameObject.Find("/ui-canvas-5/menu/button-ok");
						if ( goButton != null ) { ExecuteTouch(goButton); }
						SingletonMonoBehaviour<UserData>.Instance.nTutorialState++;
						Sequence oS = DOTween.Sequence();
						oS.AppendInterval(0.5f);
						oS.AppendCallback(() => {
							if ( SingletonMonoBehaviour<UserData>.Instance.sScene != "Resources/scene/jump" ){
								oS.Restart();
								return;
							}
							this.Next();
						});
						oS.Play();
					}, null);
				}
			}
			else if ( SingletonMonoBehaviour<UserData>.Instance.nTutorialState == 12 ) {
				// The last page has no action; OK there finishes the tutorial exactly as the end
				// button does.
				this.OnEnd();
			}
		}
		//--------------------------------------------------------------------------
		// Endが押された時.
		//--------------------------------------------------------------------------
		public void OnEnd ()
		{
			// Hide fades over 0.5 s but leaves raycasts on, so the next line turns them off to
			// give touches back to the game.
			this.Hide(0.5f);
			oCG.blocksRaycasts = false;
			// Fades the hand out in case OnEnd is called while a hand animation is showing it.
			gameObject.transform.Find("hand").GetComponent<Image>().DOFade(0.0f, 0.5f);
			// -1 is the finished marker checked by Play; Next and OnOK match no branch for it.
			SingletonMonoBehaviour<UserData>.Instance.nTutorialState = -1;
		}
		//--------------------------------------------------------------------------
		// ハンドのアニメ.
		//--------------------------------------------------------------------------
		private void AnimeHand ( float fTargetX, float fTargetY, float fD, Util.Delegate.NoArg cb01, Util.Delegate.NoArg cb02)
		{
			// Builds one timeline. At time 0 it starts Hide's 0.5 s fade and moves the hand to
			// (960,540). Then it fades the hand in (0.5 s), moves to the target over fD with
			// InOutCubic, dips 10 units down (0.5 s), calls cb01, rises back (0.5 s), fades out
			// (0.5 s) and calls cb02. With fD = 1.5, cb01 fires at 2.5 s and cb02 at 3.5 s.
			Sequence oS = DOTween.Sequence();
			oS.AppendCallback(() => {
				// Hide is started by a callback, so its fade runs alongside the hand's fade-in
				// rather than delaying it. Disabling the buttons here stops OK being pressed again
				// mid-animation.
				this.Hide(0.5f);
			});
			oS.AppendCallback(() => {
				goHand.transform.localPosition = new Vector3(960,540,0);
			});
			oS.Append(goHand.GetComponent<Image>().DOFade(1.0f, 0.5f));
			oS.Append(goHand.transform.DOLocalMove(new Vector3(fTargetX,fTargetY,0), fD).SetEase(Ease.InOutCubic));
			// The downward dip followed by the return gives the press motion, and cb01 is placed
			// between them so the click lands at the lowest point.
			oS.Append(goHand.transform.DOLocalMove(new Vector3(fTargetX,fTargetY-10,0), 0.5f));
			oS.AppendCallback(() => {
				if ( cb01 != null ) { cb01(); };
			});
			oS.Append(goHand.transform.DOLocalMove(new Vector3(fTargetX,fTargetY,0), 0.5f));
			oS.Append(goHand.GetComponent<Image>().DOFade(0.0f, 0.5f));
			oS.AppendCallback(() => {
				// cb02 runs only after the hand is fully faded out, which is why chained AnimeHand
				// calls never overlap on the single hand object.
				if ( cb02 != null ) { cb02(); };
			});
			oS.Play();
		}
		private void ExecuteTouch ( GameObject go )
		{
			// ExecuteEvents.Execute calls IPointerClickHandler on this object alone, without
			// raycasting, so the click reaches the button even while the invisible panel blocks
			// real touches.
			ExecuteEvents.Execute( go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
		}
	}
}

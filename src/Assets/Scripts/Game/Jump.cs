/*
 * Runs one bungee-jump outing as a numbered state machine: 0 menu, 1 countdown, 2 descending, 3
 * descending event, 4 choosing a place, 5 grabbing an item, 6 ascending, 7 ascending event, 8
 * ending. Setting State also saves the state and the hundreds digit of depth to UserData, so the
 * constructor can resume a saved run by calling the matching ChangeStateNN method. Each
 * ChangeStateNN sets State, rebuilds the scene through its ChangePropStateNN (each of which starts
 * with ClearProp), switches the Behalf animation, and refreshes the status UI. Each then schedules
 * the next state through a DOTween sequence, a Util.Timeline, a Fade callback or PrepareEvent.
 * InitParam resets the saved run data and rolls the three item ranks before a run starts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Game {
	/// <summary>
	/// Plain class rather than a component, built by the scene script. The constructor finds scene
	/// objects by absolute hierarchy paths, so those objects must exist when it runs.
	/// </summary>
	public class Jump {
		// シーンスクリプト

		private MbScene.SceneJump oSceneJump = null;

		// 状態

		private int nState = 0;

		// ステータス
		public int State {
			get {
				return this.nState;
			}

			// Every assignment writes the state and statusDepthE100 to UserData and saves, so
			// statusDepthE100 must already hold the wanted layer when State is set. ChangeState05
			// increments depth after setting State, so it saves the pre-increment value, and
			// resuming state 5 applies the increment again.
			set {
				this.nState = value;

				Util.SingletonMonoBehaviour<UserData>.Instance.nJumpState = this.nState;
				Util.SingletonMonoBehaviour<UserData>.Instance.nJumpDepth100 = this.statusDepthE100;

				Util.SingletonMonoBehaviour<UserData>.Instance.Save();
			}
		}
		private int statusLevel = 0;
		private int statusPpMax = 0;
		private int statusPp = 0;
		private int statusMpMax = 0;
		private int statusMp = 0;
		/// <summary>
		/// Ones digit of the displayed depth, used only for the spinning effect in Update.
		/// </summary>
		private int statusDepthE1 = 0; // 深度イルミ用
		/// <summary>
		/// Tens digit of the displayed depth, also only animated.
		/// </summary>
		private int statusDepthE10 = 0; // 深度イルミ用
		/// <summary>
		/// Real progress counter. Each unit is 100 of the same depth units as StatusDepthTarget,
		/// and the abyss layer and event lookups all use statusDepthE100 * 100.
		/// </summary>
		private int statusDepthE100 = 0; // 深度イルミ用

		// ステータス

		private MbStaging.Behalf oBehalf = null;

		/// <summary>
		/// Parent of per-event props (floors, event objects, grab floors). PrepareEvent moves it,
		/// and ClearProp destroys its children and resets its position.
		/// </summary>
		private GameObject goPropD = null;
		/// <summary>
		/// Background root. It moves at a tenth of goPropD's offset during events, and ClearProp
		/// hides its children.
		/// </summary>
		private GameObject goBg = null;
		/// <summary>
		/// Spawned character instance. ChangeState08_End replaces the reference with a new body
		/// when the character has died.
		/// </summary>
		private GameObject goCharCurrent = null;
		private GameObject goUiCanvasSelectplace = null;
		private UnityEngine.UI.Image oImageSelectPlace01 = null;
		private UnityEngine.UI.Image oImageSelectPlace02 = null;
		private UnityEngine.UI.Image oImageSelectPlace03 = null;
		/// <summary>
		/// Time accumulator that throttles the depth digit animation in Update.
		/// </summary>
		private float fDepthAnime = 0f;
		
		private UnityEngine.UI.Text oTextStatusDepth;
		/// <summary>
		/// Gate for OnClickSelectPlace. It is cleared when the grab starts in state 5, and nothing
		/// in this class sets it back to true.
		/// </summary>
		private bool bSelectPlace = true;

		/// <summary>
		/// Signature of the local search routine in GetCountermove: whether the character is the
		/// current one, the list to scan, and the owner.
		/// </summary>
		private delegate void _GetCountermove(bool b, List<SkillCount> aSC, Character oC);

		public Jump (MbScene.SceneJump o) { // 初期化処理
			// The order below matters: saved values are read first, then the character is spawned,
			// then the UI is found, then the saved state is dispatched.
			this.oSceneJump = o;

			// Assigned to the field rather than State because the setter would save
			// statusDepthE100 while it is still 0 and wipe the saved depth before the next line
			// reads it.
			this.nState = Util.SingletonMonoBehaviour<UserData>.Instance.nJumpState;
			this.statusDepthE100 = Util.SingletonMonoBehaviour<UserData>.Instance.nJumpDepth100;
			this.oTextStatusDepth = GameObject.Find("/ui-canvas/status/depth").GetComponent<UnityEngine.UI.Text>();
			this.goPropD = GameObject.Find("/prop-d");
			this.goBg = GameObject.Find("/bg");
			this.StatusDepthTarget = Util.SingletonMonoBehaviour<UserData>.Instance.nDepthTarget;

			// キャラクター

			if (Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara >= 0 && Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count > 0) {
				// Only runs when a current index is set and the list is non-empty. The index must
				// be within aCharacter.
				var oCC = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara];

				var oPO = (GameObject)Resources.Load(oCC.Prefab);

				this.goCharCurrent = Object.Instantiate(
					oPO,
					new Vector3(0f, 0f, 0f),
					Quaternion.identity
				);
				// Parented under /char with the name "current", so ChangeState08_End can reach the
				// carried item at "/char/current/antiquity".
				this.goCharCurrent.transform.SetParent(GameObject.Find("/char").transform);
				this.goCharCurrent.name = "current";

				this.oBehalf = this.goCharCurrent.GetComponent<MbStaging.Behalf>();
				this.oBehalf.Init();

				// キャラクターが古代級以上のアイテムを持ち帰っていた場合、それを抱っこさせる

				if (this.State >= 6) {
					// Resuming at state 6 or later means the item was already grabbed. It is
					// rebuilt from the rank rolled for the chosen place; places are 1 to 3, so the
					// index is 0 to 2.
					var oPOA = (GameObject)Resources.Load(Util.SingletonMonoBehaviour<UserData>.Instance.aJumpAntiquityLank[Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace - 1]);

					var goAntiquity = Object.Instantiate(
						oPOA,
						new Vector3(0f, 0f, 0f),
						Quaternion.identity
					);
					goAntiquity.name = "antiquity";
					goAntiquity.transform.SetParent(this.goCharCurrent.transform);
					// Same local offset, rotation-free placement and sortingOrder -1 that state 5
					// applies after the grab, so the item is drawn behind the character.
					goAntiquity.transform.localPosition = new Vector3(-55f, 120f, 5f);
					goAntiquity.transform.Rotate(new Vector3(0f, 0f, 180f));
					goAntiquity.GetComponent<SpriteRenderer>().sortingOrder = -1;
				}
			}

			// Placeholder. Update overwrites the display every frame except in states 5 and 8.
			this.StatusDepth = 0;

			this.oImageSelectPlace01 = GameObject.Find("/ui-canvas-selectplace/ui_jump_place-1").GetComponent<UnityEngine.UI.Image>();
			this.oImageSelectPlace02 = GameObject.Find("/ui-canvas-selectplace/ui_jump_place-2").GetComponent<UnityEngine.UI.Image>();
			this.oImageSelectPlace03 = GameObject.Find("/ui-canvas-selectplace/ui_jump_place-3").GetComponent<UnityEngine.UI.Image>();
			// All three place images go to alpha 0 instantly (duration 0) before their canvas is
			// hidden. ChangeState04 later fades them back through OnClickSelectPlace.
			this.SetViewSelectPlaceUI(false, 0f);
			this.goUiCanvasSelectplace = GameObject.Find("/ui-canvas-selectplace");
			this.goUiCanvasSelectplace.SetActive(false);

			// 状態遷移

			if (this.State == 0) {
				this.ChangeState00_Menu();
			}
			else if (this.State == 1) {
				this.ChangeState01_Start();
			}
			else if (this.State == 2) {
				this.ChangeState02_MoveDown();
			}
			else if (this.State == 3) {
				// A saved event state resumes with the event whose id the event state stored in
				// UserData before saving.
				this.ChangeState03_MoveDownEvent((DataMaster.Event)Util.SingletonMonoBehaviour<Master>.Instance.Event[Util.SingletonMonoBehaviour<UserData>.Instance.sJumpEventId]);
			}
			else if (this.State == 4) {
				this.ChangeState04_SelectPlace();
			}
			else if (this.State == 5) {
				this.ChangeState05_GetAntiquity();
			}
			else if (this.State == 6) {
				this.ChangeState06_MoveUp();
			}
			else if (this.State == 7) {
				this.ChangeState07_MoveUpEvent((DataMaster.Event)Util.SingletonMonoBehaviour<Master>.Instance.Event[Util.SingletonMonoBehaviour<UserData>.Instance.sJumpEventId]);
			}
			else if (this.State == 8) {
				this.ChangeState08_End();
			}

			// Any resumed state skips the menu, so the menu is faded out right away with no
			// callback.
			if (this.State != 0) {
				this.oSceneJump.FadeoutMenu(null);
			}
		}

		/// <summary>
		/// Each status setter stores its value and rewrites its UI Text, which it finds by path on
		/// every assignment.
		/// </summary>
		public string StatusJumper {
			get {
				return statusJumper;
			}

			set {
				statusJumper = value;
				GameObject.Find("/ui-canvas/status/jumper").GetComponent<UnityEngine.UI.Text>().text = value;
			}
		}
		public int StatusLevel {
			get {
				return statusLevel;
			}

			set {
				statusLevel = value;
				GameObject.Find("/ui-canvas/status/level").GetComponent<UnityEngine.UI.Text>().text = value.ToString();
			}
		}
		public int StatusPpMax {
			get {
				return statusPpMax;
			}

			set {
				statusPpMax = value;
				// Changing the maximum does not re-clamp the current value. It only redraws "pp /
				// max".
				GameObject.Find("/ui-canvas/status/pp").GetComponent<UnityEngine.UI.Text>().text = statusPp.ToString() + " / " +  statusPpMax.ToString();
			}
		}
		public int StatusPp {
			get {
				return statusPp;
			}

			set {
				// Clamps against the current maximum, so the maximum must be set first. With max
				// 50, setting 70 stores 50 and setting -5 stores 0.
				statusPp = Mathf.Clamp(value, 0, this.statusPpMax);
				GameObject.Find("/ui-canvas/status/pp").GetComponent<UnityEngine.UI.Text>().text = statusPp.ToString() + " / " +  statusPpMax.ToString();
			}
		}
		public int StatusMpMax {
			get {
				return statusMpMax;
			}

			set {
				statusMpMax = value;
				GameObject.Find("/ui-canvas/status/mp").GetComponent<UnityEngine.UI.Text>().text = statusMp.ToString() + " / " +  statusMpMax.ToString();
			}
		}
		public int StatusMp {
			get {
				return statusMp;
			}

			set {
				// Same clamp as StatusPp. With max 30, setting 45 shows "30 / 30".
				statusMp = Mathf.Clamp(value, 0, this.statusMpMax);
				GameObject.Find("/ui-canvas/status/mp").GetComponent<UnityEngine.UI.Text>().text = statusMp.ToString() + " / " +  statusMpMax.ToString();
			}
		}
		public string StatusSkill {
			get {
				return statusSkill;
			}

			set {
				statusSkill = value;
				GameObject.Find("/ui-canvas/status/skill").GetComponent<UnityEngine.UI.Text>().text = this.statusSkill;
			}
		}
		public string StatusEquip {
			get {
				return statusEquip;
			}

			set {
				statusEquip = value;
				GameObject.Find("/ui-canvas/status/equip").GetComponent<UnityEngine.UI.Text>().text = this.statusEquip;
			}
		}
		public int StatusDepth {
			get {
				return this.statusDepth;
			}

			set {
				this.statusDepth = value;
				// Uses the Text cached in the constructor instead of a path lookup.
				this.oTextStatusDepth.text = this.statusDepth.ToString();
			}
		}
		private int statusDepth;
		public int StatusDepthTarget {
			get {
				return this.statusDepthTarget;
			}

			set {
				this.statusDepthTarget = value;
				// Shown as a slash, the value and "m". A target of 1200 displays "/1200m".
				GameObject.Find("/ui-canvas/status/depth-target").GetComponent<UnityEngine.UI.Text>().text = "/" + value + "m";
			}
		}
		private int statusDepthTarget;
		private string statusJumper = string.Empty;
		private string statusSkill = string.Empty;
		private string statusEquip = string.Empty;

		// 制御

		public void Update () {
			// Digits only spin while moving (states 2, 4 and 6); the first branch is deliberately
			// empty.
			if (this.State != 2 && this.State != 4 && this.State != 6) {
			}
			else {
				this.fDepthAnime += Time.deltaTime;
				// Steps at most once per call after more than 0.01 s has built up, so the spin
				// rate is tied to the call rate.
				if (this.fDepthAnime > 0.01f) {
					this.fDepthAnime = 0f;
					// Adding 3 and resetting past 9 makes the ones digit cycle 0, 3, 6, 9, 0. The
					// tens digit counts 0 to 9 and wraps.
					this.statusDepthE1 += 3;
					if (this.statusDepthE1 > 9) {
						this.statusDepthE1 = 0;
					}
					if (++this.statusDepthE10 > 9) {
						this.statusDepthE10 = 0;
					}
				}
			}

			// States 5 and 8 keep the depth they set explicitly (the target, or 0). All other
			// states, including paused event states, rebuild the display from the three digits.
			if (this.State == 5 || this.State == 8) {
			}
			else {
				// For example, E100 = 4, E10 = 7 and E1 = 3 show 473.
				this.StatusDepth = this.statusDepthE100 * 100 + this.statusDepthE10 * 10 + this.statusDepthE1;
			}
		}

		public void RefreshStatus () {
			// With no current character, every status field is blanked or zeroed.
			if (Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara < 0 || Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count == 0) {
				this.StatusJumper = string.Empty;
				this.StatusLevel = 0;
				this.StatusPpMax = 0;
				this.StatusPp = 0;
				this.StatusMpMax = 0;
				this.StatusMp = 0;
				this.StatusSkill = string.Empty;
				this.StatusEquip = string.Empty;
			}
			else {
				var oCC = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara];

				this.StatusJumper = oCC.Name;
				this.StatusLevel = oCC.Lv;
				// Maximums are assigned before current values so the clamps in StatusPp and
				// StatusMp use the new maximums.
				this.StatusPpMax = oCC.PP.nValD;
				this.StatusPp = oCC.PP.nVal;
				this.StatusMpMax = oCC.MP.nValD;
				this.StatusMp = oCC.MP.nVal;

				this.StatusSkill = string.Empty;
				foreach (var skill in oCC.SkillCount) {
					// Joins one line per skill, with a newline only after the first non-empty
					// text.
					this.StatusSkill += (this.StatusSkill == string.Empty ? string.Empty : "\n") + skill.GetOnelineStatus();
				}

				this.StatusEquip = string.Empty;
				foreach (var equip in oCC.EquipCount) {
					this.StatusEquip += (this.StatusEquip == string.Empty ? string.Empty : "\n") + equip.GetOnelineStatus();
				}
			}
		}

		// メニュー

		public void ChangeState00_Menu () {
			// The menu can be reached without a character, so oBehalf is null-checked here and
			// nowhere else.
			this.State = 0;
			this.ChangePropState00();
			if (this.oBehalf != null) {
				this.oBehalf.ChangeASetIdle();
			}
			Character.RefreshAll();
			this.RefreshStatus();
			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM("bgm002");
		}
		public void ChangePropState00 () {
			// ClearProp hides everything first, so each ChangePropStateNN only enables what its
			// state shows.
			this.ClearProp();

			GameObject.Find("/prop").transform.Find("prop_floor_00").gameObject.SetActive(true);
			GameObject.Find("/bg").transform.Find("bg_abyss_00").gameObject.SetActive(true);
		}



		// ゲーム開始

		public void ChangeState01_Start () {
			// Countdown with no BGM. Each number resets alpha, sets its text, snaps scale to 1,
			// grows to 1.5 over 1 s, and fades in 0.5 s then out 0.5 s with a voice and a sound.
			this.State = 1;
			this.ChangePropState01();
			this.oBehalf.ChangeASetIdle();
			this.RefreshStatus();
			Util.SingletonMonoBehaviour<Sound>.Instance.StopBGM();

			var goText = GameObject.Find("/ui-canvas/largetext/01");
			var oCG = goText.GetComponent<CanvasGroup>();
			var oSequence = DOTween.Sequence();
			// Callbacks appended back to back run at the same point in time, so the win pose
			// starts together with "３".
			oSequence.AppendCallback(delegate () {
				this.oBehalf.ChangeASetWin();
			});
			oSequence.AppendCallback(delegate () {
				oCG.alpha = 0f;
				goText.GetComponent<UnityEngine.UI.Text>().text = "３";
				goText.transform.DOScale(1f, 0f);
				goText.transform.DOScale(1.5f, 1f);
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("voice001");
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("se004");
			});
			oSequence.Append(oCG.DOFade(1f, 0.5f));
			oSequence.Append(oCG.DOFade(0f, 0.5f));
			oSequence.AppendCallback(delegate () {
				oCG.alpha = 0f;
				goText.GetComponent<UnityEngine.UI.Text>().text = "２";
				goText.transform.DOScale(1f, 0f);
				goText.transform.DOScale(1.5f, 1f);
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("voice002");
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("se004");
			});
			oSequence.Append(oCG.DOFade(1f, 0.5f));
			oSequence.Append(oCG.DOFade(0f, 0.5f));
			oSequence.AppendCallback(delegate () {
				// The pose changes before "１" appears, at the end of the "２" fade-out.
				this.oBehalf.ChangeASetTPose();
			});
			oSequence.AppendCallback(delegate () {
				oCG.alpha = 0f;
				goText.GetComponent<UnityEngine.UI.Text>().text = "１";
				goText.transform.DOScale(1f, 0f);
				goText.transform.DOScale(1.5f, 1f);
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("voice003");
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("se004");
			});
			oSequence.Append(oCG.DOFade(1f, 0.5f));
			oSequence.Append(oCG.DOFade(0f, 0.5f));
			oSequence.AppendCallback(delegate () {
				// The jump animation is started before the final text. Its completion callback
				// fades the screen and enters state 2, so the switch waits on Behalf's animation
				// rather than on this sequence.
				this.oBehalf.ChangeASetStartMovedown(delegate () {
					GameObject.Find("/FadeCanvas").GetComponent<Fade>().FadeIn(Param.TRANSITION_DURATION, delegate () {
						this.ChangeState02_MoveDown();
					});
				});
			});
			oSequence.AppendCallback(delegate () {
				oCG.alpha = 0f;
				goText.GetComponent<UnityEngine.UI.Text>().text = "バンジー！";
				goText.transform.DOScale(0.8f, 0f);
				goText.transform.DOScale(1.2f, 1f);
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("voice004");
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("se005");
			});
			oSequence.Append(oCG.DOFade(1f, 0.5f));
			oSequence.Append(oCG.DOFade(0f, 0.5f));
			oSequence.Play();
		}
		public void ChangePropState01 () {
			this.ClearProp();

			GameObject.Find("/prop").transform.Find("prop_floor_00").gameObject.SetActive(true);
			GameObject.Find("/bg").transform.Find("bg_abyss_00").gameObject.SetActive(true);
		}



		// 移動-下り

		public void ChangeState02_MoveDown () {
			// Descending. The screen is faded back in with FadeOut, pairing with the FadeIn that
			// ran before this transition.
			this.State = 2;
			this.ChangePropState02();
			this.oBehalf.ChangeASetMovedown();
			this.RefreshStatus();
			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM("bgm001");
			GameObject.Find("/FadeCanvas").GetComponent<Fade>().FadeOut(Param.TRANSITION_DURATION);

			// Guard shared with the timeline callback. While a layer name or event lookup is
			// pending it is false, so the step is skipped. It goes back to true only when the next
			// step is scheduled.
			var bG = true;
			var oTL = new Util.Timeline();
			oTL.Init().After(Param.JUMP_MOVE_INTERVAL, delegate () {
				if (bG == false) {
				}
				else {
					bG = false;
					// One step adds 100 depth.
					this.statusDepthE100++;
					// Descending stops once within 100 of the target. With target 1200, reaching
					// E100 = 11 gives 1100 >= 1100, so the place choice starts. With target 150,
					// the first step already gives 100 >= 50.
					if ((this.statusDepthE100 * 100) >= (this.StatusDepthTarget - 100)) {
						this.ChangeState04_SelectPlace();
					}
					else {
						// Any layer title is shown before the event lookup, so both the name and
						// the event use the new depth.
						this.ShowAbyssLayerName(delegate () {
							var oE = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetNextEvent(this.statusDepthE100 * 100, true);
							if (oE == null) {
								// With no event, the only task's callback is taken, the timeline
								// is cleared and the same callback is scheduled again, which
								// continues the loop at one step per interval.
								var cb = oTL.tasks[0].cb;
								oTL.Clear().After(Param.JUMP_MOVE_INTERVAL, cb);
								bG = true;
							}
							else {
								// With an event, the timeline is left unscheduled. PrepareEvent
								// later calls ChangeState02_MoveDown, which builds a new timeline.
								this.ChangeState03_MoveDownEvent(oE);
							}
						});
					}
				}
			}).Start();
		}
		public void ChangePropState02 () {
			// Only the speed lines are shown; ClearProp has hidden every background.
			this.ClearProp();

			GameObject.Find("/bg-f").transform.Find("bg_speedline").gameObject.SetActive(true);
		}

		/// <summary>
		/// Calls cb exactly once: right away when there is no layer or it is the one already
		/// announced, otherwise after a 0.5 s fade-in, a 1 s hold and a 0.5 s fade-out.
		/// </summary>
		protected void ShowAbyssLayerName (Util.Delegate.NoArg cb) {
			var oAL = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetAbyssLayer(this.statusDepthE100 * 100);
			if (oAL != null && Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.sCurrentLayerName != oAL.sAbyssId) {
				// The last shown layer id is kept on the abyss object, so each layer is announced
				// once per change in either direction.
				Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.sCurrentLayerName = oAL.sAbyssId;

				var goText = GameObject.Find("/ui-canvas/largetext/02");
				var oCG = goText.GetComponent<CanvasGroup>();
				oCG.alpha = 0f;
				goText.GetComponent<UnityEngine.UI.Text>().text = oAL.GetMaster().name;
				var oSequence = DOTween.Sequence();
				oSequence.Append(oCG.DOFade(1f, 0.5f));
				oSequence.AppendInterval(1f);
				oSequence.Append(oCG.DOFade(0f, 0.5f));
				oSequence.AppendCallback(delegate () {
					cb();
				});
				oSequence.Play();
			}
			else {
				cb();
			}
		}

		// 移動-下り-イベント

		public void ChangeState03_MoveDownEvent (DataMaster.Event oEvent) {
			// The event id is stored before State is set, so the save made by the setter includes
			// it for a resume into state 3.
			Util.SingletonMonoBehaviour<UserData>.Instance.sJumpEventId = oEvent.id;
			this.State = 3;
			this.ChangePropState03();
			this.oBehalf.ChangeASetMovedownEvent();
			this.RefreshStatus();
			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM("bgm001");
			this.PrepareEvent(oEvent, true);
		}
		public void ChangePropState03 () {
			this.ClearProp();

			GameObject.Find("/bg-f").transform.Find("bg_speedline").gameObject.SetActive(true);
			// The layer background is picked from the current depth. GetMaster().goBG names a
			// child of /bg.
			var oAL = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetAbyssLayer(this.statusDepthE100 * 100);
			GameObject.Find("/bg").transform.Find(oAL.GetMaster().goBG).gameObject.SetActive(true);
		}



		// 掴む所を選択

		public void ChangeState04_SelectPlace () {
			// Place choice. The character keeps the falling animation while the canvas is shown.
			this.State = 4;
			this.ChangePropState04();
			this.oBehalf.ChangeASetMovedown();
			this.RefreshStatus();
			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM("bgm001");
			Util.SingletonMonoBehaviour<Sound>.Instance.Play("se009");
			this.goUiCanvasSelectplace.SetActive(true);
			// Reapplies the saved place (2 after InitParam), so the character position and the
			// image highlights match it from the start.
			this.OnClickSelectPlace(Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace);

			var goText = GameObject.Find("/ui-canvas/largetext/01");
			var oCG = goText.GetComponent<CanvasGroup>();
			// Total window: 0.5 s fade-in, 1 s hold, 0.5 s fade-out, then 5 s more, about 7 s
			// before the screen fades and state 5 begins.
			var oSequence = DOTween.Sequence();
			oSequence.AppendCallback(delegate () {
				oCG.alpha = 0f;
				goText.GetComponent<UnityEngine.UI.Text>().text = "降りる場所を選んで！";
				goText.transform.DOScale(0.4f, 0f);
				goText.transform.DOScale(0.5f, 2f);
			});
			oSequence.Append(oCG.DOFade(1f, 0.5f));
			oSequence.AppendInterval(1f);
			oSequence.Append(oCG.DOFade(0f, 0.5f));
			oSequence.AppendInterval(5f);
			oSequence.AppendCallback(delegate () {
				GameObject.Find("/FadeCanvas").GetComponent<Fade>().FadeIn(Param.TRANSITION_DURATION, delegate () {
					this.ChangeState05_GetAntiquity();
				});
			});
			oSequence.Play();
		}
		public void ChangePropState04 () {
			this.ClearProp();

			GameObject.Find("/bg-f").transform.Find("bg_speedline").gameObject.SetActive(true);
			var oAL = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetAbyssLayer(this.statusDepthE100 * 100);
			GameObject.Find("/bg").transform.Find(oAL.GetMaster().goBG).gameObject.SetActive(true);
		}

		/// <summary>
		/// Ignored once the grab has started. Any n other than 1 or 2 places the character at the
		/// third x, and only n = 1 to 3 highlights an image.
		/// </summary>
		public void OnClickSelectPlace (int n) {
			if (this.bSelectPlace == false) {
				return;
			}

			Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace = n;
			// These x positions match afX in ChangeState05_GetAntiquity, so the character lines up
			// over the chosen item.
			var fX = Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace == 1 ? -732.5f : Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace == 2 ? -356.5f : 19.5f;
			// Tweens only the x of Behalf's home position over 1 s and keeps y and z.
			DOTween.To(
				() => this.oBehalf.homePosition,
				(Vector3 x) => this.oBehalf.homePosition = x,
				new Vector3(fX, this.oBehalf.homePosition.y, this.oBehalf.homePosition.z),
				1f
			);
			// The chosen image goes to full alpha and the others to 0.2, over 0.2 s.
			this.oImageSelectPlace01.DOFade((Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace == 1 ? 1f : 0.2f), 0.2f);
			this.oImageSelectPlace02.DOFade((Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace == 2 ? 1f : 0.2f), 0.2f);
			this.oImageSelectPlace03.DOFade((Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace == 3 ? 1f : 0.2f), 0.2f);
		}



		// 古代級以上の品物を掴む

		public void ChangeState05_GetAntiquity () {
			// Grab. The character is hidden and the depth display is pinned to the target, which
			// Update leaves alone in this state.
			this.State = 5;
			this.ChangePropState05();
			this.oBehalf.ChangeASetHide();
			this.RefreshStatus();
			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM("bgm001");
			this.StatusDepth = this.StatusDepthTarget;
			// Moves onto the target layer. With target 1200, descent ended at E100 = 11, so this
			// makes it 12 and the floor and background use layer 1200.
			this.statusDepthE100++;
			this.goUiCanvasSelectplace.SetActive(true);
			// Reshown and reapplied because state 5 can also be entered straight from a resume.
			this.OnClickSelectPlace(Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace);

			// 床を広げる

			var oAL = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetAbyssLayer(this.statusDepthE100 * 100);
			var oPO = (GameObject)Resources.Load(oAL.GetMaster().prefabFloor);

			// Two copies of the layer floor. The second is turned 180° about y at x -112 to mirror
			// the first.
			var goFloor0 = Object.Instantiate(
				oPO,
				new Vector3(-588f, -600f, this.goPropD.transform.localPosition.z),
				Quaternion.identity
			);
			goFloor0.transform.SetParent(this.goPropD.transform);

			var goFloor1 = Object.Instantiate(
				oPO,
				new Vector3(-112f, -600f, this.goPropD.transform.localPosition.z),
				Quaternion.identity
			);
			goFloor1.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			goFloor1.transform.SetParent(this.goPropD.transform);

			// 品物を出現させる

			var goAntiquity = GameObject.Find("/antiquity");
			var afX = new float[] { -732.5f, -356.5f, 19.5f };
			var aGoAntiquity = new GameObject[3];
			for (var i = 0; i < afX.Length; i++) {
				// One item per place, each from the rank rolled by InitParam for that place.
				var oPOA = (GameObject)Resources.Load(Util.SingletonMonoBehaviour<UserData>.Instance.aJumpAntiquityLank[i]);

				aGoAntiquity[i] = Object.Instantiate(
					oPOA,
					new Vector3(afX[i], -383f, this.goPropD.transform.localPosition.z),
					Quaternion.identity
				);
				aGoAntiquity[i].transform.SetParent(goAntiquity.transform);
			}

			// 品物を持たせる

			var oSequence = DOTween.Sequence();
			var oC = Character.GetCurrentChar();
			// A negative selectTime means no override and gives 1 s. With 3 s, the player can
			// still change place for 3 s after this point.
			var fTime = oC.oSkillPack.selectTime < 0f ? 1f : oC.oSkillPack.selectTime;
			GameObject.Find("/FadeCanvas").GetComponent<Fade>().FadeOut(Param.TRANSITION_DURATION, delegate () {
			});
			oSequence.AppendInterval(fTime);
			oSequence.AppendCallback(delegate () {
				// From here on place clicks are ignored and the images fade out over 0.5 s.
				this.bSelectPlace = false;
				this.SetViewSelectPlaceUI(false, 0.5f);
				// The grab animation gets the chosen place's x and two callbacks: one before the
				// item is attached, one after.
				this.oBehalf.ChangeASetGetAntiquity(afX[Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace - 1], delegate () { // 持たせる直前のコールバック
					// Renamed "antiquity" and moved under the character before the cleanup below,
					// so it survives the destruction of the other items and ChangeState08_End can
					// find it.
					aGoAntiquity[Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace - 1].name = "antiquity";
					aGoAntiquity[Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace - 1].transform.SetParent(this.goCharCurrent.transform);
					Util.SingletonMonoBehaviour<Sound>.Instance.Play("se011");
				}, delegate () { // 持たせた直後のコールバック
					GameObject.Find("/FadeCanvas").GetComponent<Fade>().FadeIn(Param.TRANSITION_DURATION, delegate () {
						// Same local offset and sortingOrder -1 as the constructor uses when it
						// rebuilds a carried item.
						aGoAntiquity[Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace - 1].transform.localPosition = new Vector3(-55f, 120f, 5f);
						aGoAntiquity[Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace - 1].GetComponent<SpriteRenderer>().sortingOrder = -1;

						// 下に吊る品物を全て削除

						for (var i = goAntiquity.transform.childCount - 1; i >= 0; i--) {
							var go = goAntiquity.transform.GetChild(i).gameObject;
							Object.Destroy(go);
						}
						this.goUiCanvasSelectplace.SetActive(false);
						this.ChangeState06_MoveUp();
					});
				});
			});
			oSequence.Play();
		}
		public void ChangePropState05 () {
			// No speed lines: the character is still at the bottom, so only the layer background
			// shows.
			this.ClearProp();

			var oAL = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetAbyssLayer(this.statusDepthE100 * 100);
			GameObject.Find("/bg").transform.Find(oAL.GetMaster().goBG).gameObject.SetActive(true);
		}



		// 移動-上り

		public void ChangeState06_MoveUp () {
			// Ascending. This mirrors state 2, except depth falls each step.
			this.State = 6;
			this.ChangePropState06();
			this.oBehalf.ChangeASetMoveup();
			this.RefreshStatus();
			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM("bgm001");
			GameObject.Find("/FadeCanvas").GetComponent<Fade>().FadeOut(Param.TRANSITION_DURATION);

			var bG = true;
			var oTL = new Util.Timeline();
			oTL.Init().After(Param.JUMP_MOVE_INTERVAL, delegate () {
				if (bG == false) {
				}
				else {
					bG = false;

					// Decrements before checking. Starting at E100 = 12, steps 11 down to 1 look
					// up layers and events, and the step reaching 0 ends the run.
					this.statusDepthE100--;
					if (this.statusDepthE100 <= 0) {
						GameObject.Find("/FadeCanvas").GetComponent<Fade>().FadeIn(Param.TRANSITION_DURATION, delegate () {
							this.ChangeState08_End();
						});
					}
					else {
						this.ShowAbyssLayerName(delegate () {
							// false asks the abyss for an event in the upward direction.
							var oE = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetNextEvent(this.statusDepthE100 * 100, false);
							if (oE == null) {
								var cb = oTL.tasks[0].cb;
								oTL.Clear().After(Param.JUMP_MOVE_INTERVAL, cb);
								bG = true;
							}
							else {
								this.ChangeState07_MoveUpEvent(oE);
							}
						});
					}
				}
			}).Start();
		}
		public void ChangePropState06 () {
			this.ClearProp();

			GameObject.Find("/bg-f").transform.Find("bg_speedline").gameObject.SetActive(true);
		}



		// 移動-上り-イベント

		public void ChangeState07_MoveUpEvent (DataMaster.Event oEvent) {
			// Stored before State for the same reason as in ChangeState03_MoveDownEvent.
			Util.SingletonMonoBehaviour<UserData>.Instance.sJumpEventId = oEvent.id;
			this.State = 7;
			this.ChangePropState07();
			this.oBehalf.ChangeASetMoveupEvent();
			this.RefreshStatus();
			Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM("bgm001");
			this.PrepareEvent(oEvent, false);
		}
		public void ChangePropState07 () {
			this.ClearProp();

			GameObject.Find("/bg-f").transform.Find("bg_speedline").gameObject.SetActive(true);
			var oAL = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetAbyssLayer(this.statusDepthE100 * 100);
			GameObject.Find("/bg").transform.Find(oAL.GetMaster().goBG).gameObject.SetActive(true);
		}



		// 最後

		public void ChangeState08_End () {
			// End. Update skips state 8, so the 0 set below stays on screen.
			this.State = 8;
			this.ChangePropState08();
			this.oBehalf.ChangeASetEnd(delegate () {
			});
			this.StatusDepth = 0;
			this.RefreshStatus();
			Util.SingletonMonoBehaviour<Sound>.Instance.StopBGMFadeout(1f);
			// Slows the ending animation to a tenth of normal speed.
			this.oBehalf.animator.speed = 0.1f;

			// 品物を出す

			var goAntiquity = GameObject.Find("/char/current/antiquity");

			// もし死んでたらダークを出す

			var oC = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara];
			// A dead character's body turns dark and a second copy of the prefab is spawned
			// playing the ghost animation.
			if (oC.IsAlive() == false) {
				this.oBehalf.GotoDark();

				// 品物もろとも消える確率を使用して消す

				if (goAntiquity != null) {
					// A negative percentTakeout means no override and gives 10. The rows weigh
					// drop at 100 - n and takeout at n, so 10 gives 90 to 10.
					var nUngetPer = oC.oSkillPack.percentTakeout < 0 ? 10 : oC.oSkillPack.percentTakeout;
					var oPR = Util.RandomPR<Util.PercentRow>.Table(new Util.PercentRow[] { new Util.PercentRow(100 - nUngetPer, "drop"), new Util.PercentRow(nUngetPer, "takeout") });
					if (oPR.value == "drop") {
						Object.Destroy(goAntiquity);
						goAntiquity = null;
					}
				}

				// 肉体を作成

				var oPO = (GameObject)Resources.Load(oC.Prefab);

				// goCharCurrent now points at the ghost copy; the dark body stays in the scene.
				this.goCharCurrent = Object.Instantiate(
					oPO,
					new Vector3(0f, 0f, 0f),
					Quaternion.identity
				);
				this.goCharCurrent.transform.SetParent(GameObject.Find("/char").transform);

				var oBehalfGhost = this.goCharCurrent.GetComponent<MbStaging.Behalf>();
				oBehalfGhost.Init();
				oBehalfGhost.ChangeASetGhost(delegate () {
				});
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("se006");
			}
			else {
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("se005");
			}

			// もし品物が取れていたら名前などを保存

			if (goAntiquity != null) {
				// The layer is looked up at the target depth, where the item was taken.
				var oAL = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetAbyssLayer(Util.SingletonMonoBehaviour<UserData>.Instance.nDepthTarget);
				Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType = goAntiquity.GetComponent<SpriteRenderer>().sprite.name;
				// The item id comes from the layer using a digit parsed from index 16 of the
				// sprite name. int.Parse throws if that character is not a digit.
				Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityItemId = oAL.GetAntiquityItemId(int.Parse(Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType.Substring(16, 1)));
			}

			var oSequence = DOTween.Sequence();
			// The result or epilogue scene loads 5 s after the ending starts.
			oSequence.AppendInterval(5f);
			oSequence.AppendCallback(delegate () {
				// The epilogue is chosen only when death came from that event id and the epilogue
				// flag is still false.
				if (Util.SingletonMonoBehaviour<UserData>.Instance.sCauseOfDeath == "event-？？？？" && Util.SingletonMonoBehaviour<UserData>.Instance.bEpilogue == false) {
					this.oSceneJump.ChangeScene("Resources/scene/etc-epilogue");
				}
				else {
					this.oSceneJump.ChangeScene("Resources/scene/jump-result");
				}
			});
			oSequence.Play();
			// Fades the screen back in after the FadeIn that preceded this state.
			GameObject.Find("/FadeCanvas").GetComponent<Fade>().FadeOut(Param.TRANSITION_DURATION);
		}
		public void ChangePropState08 () {
			// Same setup as the menu: the top floor and the abyss_00 background.
			this.ClearProp();

			GameObject.Find("/prop").transform.Find("prop_floor_00").gameObject.SetActive(true);
			GameObject.Find("/bg").transform.Find("bg_abyss_00").gameObject.SetActive(true);
		}

		// イベント

		private void PrepareEvent (DataMaster.Event oEvent, bool isDown) {
			var oC = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara];

			// 先にスキルの発動可能かを調べる

			Character oCCM;
			// Also uses up one count of the chosen skill now, before anything is shown.
			var oSCCM = this.GetCountermove(oEvent, out oCCM);
			var bPerfect = true;

			// The avoid amounts stay 0 without a skill. With a skill, the base value is scaled by
			// the owner's ratio when positive and clamped to DAMAGE_MIN to DAMAGE_MAX; base 20
			// with ratio 1.5 gives 30 before clamping.
			var nAvertP = 0;
			var nAvertM = 0;
			if (oSCCM != null) {
				nAvertP = oSCCM.GetMaster().avertPhysical;
				if (oCCM.oSkillPack.ratioAvertPhyPower > 0f) {
					nAvertP = Mathf.Clamp((int)(nAvertP * oCCM.oSkillPack.ratioAvertPhyPower), Param.DAMAGE_MIN, Param.DAMAGE_MAX);
				}
				nAvertM = oSCCM.GetMaster().avertMental;
				if (oCCM.oSkillPack.ratioAvertMenPower > 0f) {
					nAvertM = Mathf.Clamp((int)(nAvertM * oCCM.oSkillPack.ratioAvertMenPower), Param.DAMAGE_MIN, Param.DAMAGE_MAX);
				}
			}

			// 重症度

			if (oSCCM != null && oEvent.type == "pp-damage" && oEvent.ppDamage > nAvertP) {
				bPerfect = false;
			}
			if (oSCCM != null && oEvent.type == "mp-damage" && oEvent.mpDamage > nAvertM) {
				bPerfect = false;
			}

			// 床

			if (oEvent.hasFloor) {
				var oAL = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetAbyssLayer(this.statusDepthE100 * 100);
				var oPO = (GameObject)Resources.Load(oAL.GetMaster().prefabFloor);

				// Floor placed at x -588, y -148 inside goPropD.
				var goFloor = Object.Instantiate(
					oPO,
					new Vector3(-588f, -148f, this.goPropD.transform.localPosition.z),
					Quaternion.identity
				);
				goFloor.transform.SetParent(this.goPropD.transform);
			}

			// オブジェクト

			GameObject goO = null;
			// An empty prefab string means no event object. goO stays null, and the timing
			// fallback below is used.
			if (oEvent.prefab != string.Empty) {
				var oPO = (GameObject)Resources.Load(oEvent.prefab);

				goO = Object.Instantiate(
					oPO,
					new Vector3(-564f, 0f, this.goPropD.transform.localPosition.z),
					Quaternion.identity
				);
				goO.transform.SetParent(this.goPropD.transform);
			}

			// Props start off-screen, below (-540) when descending and above when ascending. The
			// background uses a tenth of that offset (54).
			this.goPropD.transform.localPosition = new Vector3(0f, isDown ? -540 : 540, this.goPropD.transform.localPosition.z);
			this.goBg.transform.localPosition = new Vector3(0f, isDown ? -54 : 54, this.goBg.transform.localPosition.z);

			var oText = GameObject.Find("/ui-canvas/mw/text").GetComponent<UnityEngine.UI.Text>();
			oText.text = oEvent.desc + "\n";

			var oCG = GameObject.Find("/ui-canvas/mw").GetComponent<CanvasGroup>();
			// The message window stays hidden until the sequence fades it in.
			oCG.alpha = 0f;

			// ダメージ

			TweenCallback cbDamage = delegate () {
				// Does nothing by default. It is only run inside the cursing overlay sequence, so
				// image changes happen only on cursing events.
				TweenCallback cbCure = delegate () {
				};
				// Perfect avoid shows the avoid amount as a popup, and no stats change. Other
				// event types get no popup or sound here.
				if (oSCCM != null && bPerfect == true) { // カウンタービット
					if (oEvent.type == "pp-damage") {
						TallaVik.PopupDamageCure.CreateO("prefab/ui/popup-ppdamage", nAvertP.ToString());
						Util.SingletonMonoBehaviour<Sound>.Instance.Play("se008");
					}
					else if (oEvent.type == "mp-damage") { 
						TallaVik.PopupDamageCure.CreateO("prefab/ui/popup-mpdamage", nAvertM.ToString());
						Util.SingletonMonoBehaviour<Sound>.Instance.Play("se008");
					}
					this.RefreshStatus();

					oText.text = (oEvent.desc + "\n" + oEvent.descDamage).Replace("<%= skill %>", oSCCM.GetMaster().name);
				}
				else if (oSCCM != null && bPerfect == false) { // 差し引ける
					var ad = 0;
					if (oEvent.type == "pp-damage") {
						ad = oEvent.ppDamage - nAvertP;
						oC.AddPP(-ad);
						TallaVik.PopupDamageCure.Create("prefab/ui/popup-ppdamage", ad.ToString());
						Util.SingletonMonoBehaviour<Sound>.Instance.Play("se007");
					}
					else {
						ad = oEvent.mpDamage - nAvertM;
						oC.AddMP(-ad);
						TallaVik.PopupDamageCure.Create("prefab/ui/popup-mpdamage", ad.ToString());
						Util.SingletonMonoBehaviour<Sound>.Instance.Play("se007");
					}
					this.RefreshStatus();

					oText.text = (oEvent.desc + "\n" + oEvent.descSetoff).Replace("<%= damage %>", ad.ToString()).Replace("<%= skill %>", oSCCM.GetMaster().name);

					if (oC.IsAlive() == false) {
						this.oBehalf.GotoDark();
					}
				}
				else {
					var nDamage = 0;

					// Instant death writes both values straight to 0 and leaves nDamage at 0.
					if (oEvent.quickDeath == true) { // 即死
						oC.PP.val = 0;
						oC.MP.val = 0;
						TallaVik.PopupDamageCure.Create("prefab/ui/popup-ppdamage", "即死");
						TallaVik.PopupDamageCure.Create("prefab/ui/popup-mpdamage", "即死");
						Util.SingletonMonoBehaviour<Sound>.Instance.Play("se007");
					}
					else {
						// Applies both damages and then both cures from the event.
						oC.AddPP(-oEvent.ppDamage);
						oC.AddMP(-oEvent.mpDamage);
						oC.AddPP(oEvent.ppCure);
						oC.AddMP(oEvent.mpCure);

						// Shows the first non-zero of ppDamage, mpDamage, ppCure and mpCure. pp 0
						// with mp 12 shows 12.
						nDamage = (oEvent.ppDamage != 0 ? oEvent.ppDamage : (oEvent.mpDamage != 0 ? oEvent.mpDamage : (oEvent.ppCure != 0 ? oEvent.ppCure : oEvent.mpCure)));

						if (oEvent.ppDamage > 0) {
							TallaVik.PopupDamageCure.Create("prefab/ui/popup-ppdamage", oEvent.ppDamage.ToString());
						}
						if (oEvent.mpDamage > 0) {
							TallaVik.PopupDamageCure.Create("prefab/ui/popup-mpdamage", oEvent.mpDamage.ToString());
						}
						if (oEvent.ppCure > 0) {
							TallaVik.PopupDamageCure.Create("prefab/ui/popup-ppcure", oEvent.ppCure.ToString());
						}
						if (oEvent.mpCure > 0) {
							TallaVik.PopupDamageCure.Create("prefab/ui/popup-mpcure", oEvent.mpCure.ToString());
						}

						if (oEvent.ppDamage > 0 || oEvent.mpDamage > 0) {
							Util.SingletonMonoBehaviour<Sound>.Instance.Play("se007");
						}

						if (oEvent.ppCure > 0 || oEvent.mpCure > 0) {
							Util.SingletonMonoBehaviour<Sound>.Instance.Play("se010");
						}
					}

					// "b" is skipped once the character is monsterized. "m" monsterizes and sets
					// the flag.
					if (oEvent.changeImage == "b" && oC.bMonsterize == false) {
						cbCure = delegate () {
							this.oBehalf.ChangeImageB();
						};
					}
					else if (oEvent.changeImage == "m") {
						cbCure = delegate () {
							this.oBehalf.ChangeImageM();
							oC.bMonsterize = true;
						};
					}

					this.RefreshStatus();

					oText.text = (oEvent.desc + "\n" + oEvent.descAttack).Replace("<%= damage %>", nDamage.ToString());

					if (oC.IsAlive() == false) {
						this.oBehalf.GotoDark();
					}
				}

				// The curse overlay fades in 0.3 s, the image change runs, then it fades out.
				// Sickness only flashes to 0.8 alpha.
				if (oEvent.type == "cursing") {
					var oSRCurse = GameObject.Find("/fg/curse").GetComponent<SpriteRenderer>();
					var oSequenceCurse = DOTween.Sequence();
					oSequenceCurse.Append(oSRCurse.DOFade(1f, 0.3f));
					oSequenceCurse.AppendCallback(cbCure);
					oSequenceCurse.Append(oSRCurse.DOFade(0f, 0.3f));
				}
				else if (oEvent.type == "sickness") {
					var oSRSickness = GameObject.Find("/fg/sickness").GetComponent<SpriteRenderer>();
					var oSequenceSickness = DOTween.Sequence();
					oSequenceSickness.Append(oSRSickness.DOFade(0.8f, 0.3f));
					oSequenceSickness.Append(oSRSickness.DOFade(0f, 0.3f));
				}
			};

			// Records the event id as the cause of death, which ChangeState08_End checks for the
			// epilogue, then fades and ends.
			Util.Delegate.NoArg cbDeadEnd = delegate () {
				Util.SingletonMonoBehaviour<UserData>.Instance.sCauseOfDeath = oEvent.id;

				GameObject.Find("/FadeCanvas").GetComponent<Fade>().FadeIn(Param.TRANSITION_DURATION, delegate () {
					this.ChangeState08_End();
				});
			};

			// しゅばっと画面が切り替わる

			var oSR = GameObject.Find("/bg-f/bg_speedline").GetComponent<SpriteRenderer>();
			// Entry phase. The speed lines fade out while the window fades in and the props slide
			// from off-screen to 100 units past centre in 0.2 s.
			var oSequence = DOTween.Sequence();
			if (oEvent.type == "drowning") {
				oSequence.AppendCallback(delegate () {
					GameObject.Find("/fg/sea").GetComponent<SpriteRenderer>().DOFade(0.5f, 0.2f);
				});
			}
			oSequence.AppendCallback(delegate () {
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("se009");
			});
			oSequence.Append(oSR.DOFade(0f, 0.2f));
			oSequence.Join(oCG.DOFade(1f, 0.2f));
			if (isDown) {
				oSequence.Join(this.goPropD.transform.DOMoveY(-100f, 0.2f).SetEase(Ease.OutCubic));
				oSequence.Join(this.goBg.transform.DOMoveY(-30f, 0.2f).SetEase(Ease.OutCubic));
			}
			else {
				oSequence.Join(this.goPropD.transform.DOMoveY(100f, 0.2f).SetEase(Ease.OutCubic));
				oSequence.Join(this.goBg.transform.DOMoveY(30f, 0.2f).SetEase(Ease.OutCubic));
			}

			// しゅばっと画面内が動く

			oSequence.AppendCallback(delegate () {
				// Slows the character animation for the length of the event.
				this.oBehalf.animator.speed = 0.1f;
			});
			oSequence.AppendCallback(delegate () {
				if (goO != null) {
					var oSequenceSub = DOTween.Sequence();
					// && binds tighter than ||, so bDmg is false only for a perfect avoid.
					bool bDmg = oSCCM != null && bPerfect == false || oSCCM == null;
					// Every branch calls cbDamage exactly once, timed to the hit or avoid motion.
					// The sub-sequence runs alongside the main sequence's 2 s drift.
					if (bDmg == true && oEvent.animeAttack == "attack-01") {
						// Lunge: 200 units right, hit, then back in 0.4 s.
						oSequenceSub.Append(goO.transform.DOMoveX(-364f, 0.2f));
						oSequenceSub.AppendCallback(cbDamage);
						oSequenceSub.Append(goO.transform.DOMoveX(-564f, 0.4f));
					}
					else if (bDmg == true && oEvent.animeAttack == "attack-02") {
						oSequenceSub.Append(goO.transform.DOMoveY(302f, 0.3f).SetEase(Ease.OutBounce));
						oSequenceSub.AppendCallback(cbDamage);
						oSequenceSub.Append(goO.transform.DOMoveY(102f, 0.3f).SetEase(Ease.InBounce));
					}
					else if (bDmg == false && oEvent.animeDamage == "damage-01") {
						oSequenceSub.AppendCallback(cbDamage);
						oSequenceSub.Append(goO.transform.DOMoveX(goO.transform.localPosition.x - 200f, 0.3f).SetEase(Ease.OutCubic));
						oSequenceSub.Append(goO.GetComponentInChildren<SpriteRenderer>().DOFade(0f, 0.5f));
					}
					else if ((bDmg == false && oEvent.animeDamage == "damage-02") || (bDmg == true && oEvent.animeAttack == "attack-03")) {
						oSequenceSub.AppendCallback(cbDamage);
						oSequenceSub.AppendInterval(0.5f);
						oSequenceSub.Append(goO.GetComponentInChildren<SpriteRenderer>().DOFade(0f, 0.5f));
					}
					else {
						oSequenceSub.AppendInterval(0.3f);
						oSequenceSub.AppendCallback(cbDamage);
					}
					oSequenceSub.Play();
				}
				else {
					var oSequenceSub = DOTween.Sequence();
					oSequenceSub.AppendInterval(0.3f);
					oSequenceSub.AppendCallback(cbDamage);
					oSequenceSub.Play();
				}
			});

			// しゅばっと画面が切り替わり戻る

			if (isDown) {
				oSequence.Append(this.goPropD.transform.DOMoveY(100f, 2f));
				oSequence.Join(this.goBg.transform.DOMoveY(30f, 2f));
			}
			else {
				oSequence.Append(this.goPropD.transform.DOMoveY(-100f, 2f));
				oSequence.Join(this.goBg.transform.DOMoveY(-30f, 2f));
			}
			if (oEvent.type == "drowning") {
				oSequence.AppendCallback(delegate () {
					GameObject.Find("/fg/sea").GetComponent<SpriteRenderer>().DOFade(0f, 0.2f);
				});
			}
			oSequence.AppendCallback(delegate () {
				this.oBehalf.animator.speed = 1f;
			});
			// Exit phase. The speed lines return while the window fades and the props leave past
			// ±540 in 0.2 s.
			oSequence.Append(oSR.DOFade(1f, 0.2f));
			oSequence.Join(oCG.DOFade(0f, 0.2f));
			if (isDown) {
				oSequence.Join(this.goPropD.transform.DOMoveY(540f, 0.2f).SetEase(Ease.InCubic));
				oSequence.Join(this.goBg.transform.DOMoveY(54f, 0.2f).SetEase(Ease.InCubic));
				oSequence.AppendCallback(delegate () {
					// Life is checked after the exit, so a fatal outcome still plays the full
					// event.
					if (oC.IsAlive() == true) {
						this.ChangeState02_MoveDown();
					}
					else {
						cbDeadEnd();
					}
				});
			}
			else {
				oSequence.Join(this.goPropD.transform.DOMoveY(-540f, 0.2f).SetEase(Ease.InCubic));
				oSequence.Join(this.goBg.transform.DOMoveY(-54f, 0.2f).SetEase(Ease.InCubic));
				oSequence.AppendCallback(delegate () {
					if (oC.IsAlive() == true) {
						this.ChangeState06_MoveUp();
					}
					else {
						cbDeadEnd();
					}
				});
			}
			oSequence.Play();
		}

		// 使用可能な回避スキルを取得

		private SkillCount GetCountermove (DataMaster.Event oEvent, out Character oCOwner) {
			// oSC1 is the smallest avoid amount that still covers the full damage. oSC2 is the
			// largest positive avoid amount. oSC1 is preferred.
			SkillCount oSC1 = null;
			Character oC_SC1 = null;
			SkillCount oSC2 = null;
			Character oC_SC2 = null;
			_GetCountermove _getCountermove = delegate (bool bMe, List<SkillCount> aSC, Character oC) {
				if (oEvent.type == "pp-damage") {
					foreach (var oSTemp in aSC) {
						var nAvertPTemp = oSTemp.GetMaster().avertPhysical;
						if (oC.oSkillPack.ratioAvertPhyPower > 0f) {
							nAvertPTemp = Mathf.Clamp((int)(nAvertPTemp * oC.oSkillPack.ratioAvertPhyPower), Param.DAMAGE_MIN, Param.DAMAGE_MAX);
						}

						// The current best candidates are rescaled each iteration with their own
						// owners' ratios, so skills owned by different characters compare fairly.
						var nAvertPSc1 = 0;
						if (oSC1 != null) {
							nAvertPSc1 = oSC1.GetMaster().avertPhysical;
							if (oC_SC1.oSkillPack.ratioAvertPhyPower > 0f) {
								nAvertPSc1 = Mathf.Clamp((int)(nAvertPSc1 * oC_SC1.oSkillPack.ratioAvertPhyPower), Param.DAMAGE_MIN, Param.DAMAGE_MAX);
							}
						}

						var nAvertPSc2 = 0;
						if (oSC2 != null) {
							nAvertPSc2 = oSC2.GetMaster().avertPhysical;
							if (oC_SC2.oSkillPack.ratioAvertPhyPower > 0f) {
								nAvertPSc2 = Mathf.Clamp((int)(nAvertPSc2 * oC_SC2.oSkillPack.ratioAvertPhyPower), Param.DAMAGE_MIN, Param.DAMAGE_MAX);
							}
						}

						if (oSTemp.IsValid(bMe) == true && oEvent.ppDamage <= nAvertPTemp) {
							// Strict comparisons keep the earlier candidate on ties. With ppDamage
							// 30 and avoid amounts 20, 35 and 50, oSC1 is 35 and oSC2 is 50, so 35
							// is used; with damage 60, only oSC2 exists and the partial path
							// charges 10.
							if (oSC1 == null || nAvertPSc1 > nAvertPTemp) { // 短い
								oSC1 = oSTemp;
								oC_SC1 = oC;
							}
						}
						if (oSTemp.IsValid(bMe) == true && nAvertPTemp > 0) {
							if (oSC2 == null || nAvertPSc2 < nAvertPTemp) { // 長い
								oSC2 = oSTemp;
								oC_SC2 = oC;
							}
						}
					}
				}
				else if (oEvent.type == "mp-damage") {
					foreach (var oSTemp in aSC) {
						var nAvertMTemp = oSTemp.GetMaster().avertMental;
						if (oC.oSkillPack.ratioAvertMenPower > 0f) {
							nAvertMTemp = Mathf.Clamp((int)(nAvertMTemp * oC.oSkillPack.ratioAvertMenPower), Param.DAMAGE_MIN, Param.DAMAGE_MAX);
						}

						var nAvertMSc1 = 0;
						if (oSC1 != null) {
							nAvertMSc1 = oSC1.GetMaster().avertMental;
							if (oC_SC1.oSkillPack.ratioAvertMenPower > 0f) {
								nAvertMSc1 = Mathf.Clamp((int)(nAvertMSc1 * oC_SC1.oSkillPack.ratioAvertMenPower), Param.DAMAGE_MIN, Param.DAMAGE_MAX);
							}
						}

						var nAvertMSc2 = 0;
						if (oSC2 != null) {
							nAvertMSc2 = oSC2.GetMaster().avertMental;
							if (oC_SC2.oSkillPack.ratioAvertMenPower > 0f) {
								nAvertMSc2 = Mathf.Clamp((int)(nAvertMSc2 * oC_SC2.oSkillPack.ratioAvertMenPower), Param.DAMAGE_MIN, Param.DAMAGE_MAX);
							}
						}

						if (oSTemp.IsValid(bMe) == true && oEvent.mpDamage <= nAvertMTemp) {
							if (oSC1 == null || nAvertMSc1 > nAvertMTemp) { // 短い
								oSC1 = oSTemp;
								oC_SC1 = oC;
							}
						}
						if (oSTemp.IsValid(bMe) == true && nAvertMTemp > 0) {
							if (oSC2 == null || nAvertMSc2 < nAvertMTemp) { // 長い
								oSC2 = oSTemp;
								oC_SC2 = oC;
							}
						}
					}
				}
				else if (oEvent.type == "cursing") {
					// Flag-based types have no amounts; the last valid matching skill scanned
					// wins.
					foreach (var oSTemp in aSC) {
						if (oSTemp.IsValid(bMe) == true && oSTemp.GetMaster().avertCursing == true) {
							oSC1 = oSTemp;
							oC_SC1 = oC;
						}
					}
				}
				else if (oEvent.type == "sickness") {
					foreach (var oSTemp in aSC) {
						if (oSTemp.IsValid(bMe) == true && oSTemp.GetMaster().avertSickness == true) {
							oSC1 = oSTemp;
							oC_SC1 = oC;
						}
					}
				}
				else if (oEvent.type == "drowning") {
					foreach (var oSTemp in aSC) {
						if (oSTemp.IsValid(bMe) == true && oSTemp.GetMaster().avertDrowning == true) {
							oSC1 = oSTemp;
							oC_SC1 = oC;
						}
					}
				}
			};

			for (var i = 0; i < Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count; i++) {
				var oC = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[i];
				_getCountermove(i == Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara, oC.SkillCount, oC);
			}
			{
				// Requires nCurrenChara to be a valid index.
				var oC = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara];
				_getCountermove(true, oC.EquipCount, oC);
			}

			// Set before returning; null when nothing was found.
			oCOwner = oSC1 != null ? oC_SC1 : oC_SC2;
			if (oSC1 != null) {
				oSC1.DownCount();
				return oSC1;
			}
			else 
			if (oSC2 != null) {
				oSC2.DownCount();
				return oSC2;
			}

			return null;
		}

		// ゲームの最初の状態に戻す

		private void ClearProp () {
			this.goPropD.transform.localPosition = new Vector3(0f, 0f, this.goPropD.transform.localPosition.z);
			for (var i = this.goPropD.transform.childCount - 1; i >= 0; i--) {
				var go = this.goPropD.transform.GetChild(i).gameObject;
				Object.Destroy(go);
			}

			var goCanvasProp = GameObject.Find("/prop");
			for (var i = 0; i < goCanvasProp.transform.childCount; i++) {
				var go = goCanvasProp.transform.GetChild(i).gameObject;
				go.SetActive(false);
			}

			this.goBg.transform.localPosition = new Vector3(0f, 0f, this.goBg.transform.localPosition.z);
			for (var i = 0; i < this.goBg.transform.childCount; i++) {
				var go = this.goBg.transform.GetChild(i).gameObject;
				go.SetActive(false);
			}

			var goCanvasBgF = GameObject.Find("/bg-f");
			for (var i = 0; i < goCanvasBgF.transform.childCount; i++) {
				var go = goCanvasBgF.transform.GetChild(i).gameObject;
				go.SetActive(false);
			}

			var goCanvasFg = GameObject.Find("/fg");
			for (var i = 0; i < goCanvasFg.transform.childCount; i++) {
				var go = goCanvasFg.transform.GetChild(i).gameObject;
				go.GetComponent<SpriteRenderer>().DOFade(0f, 0f);
			}
		}

		// 掴む所を選択UIの見た目を変える

		private void SetViewSelectPlaceUI (bool b, float fD) {
			// b chooses alpha 1 or 0 and fD is the fade time in seconds; 0 applies it at once.
			this.oImageSelectPlace01.DOFade((b == true ? 1 : 0), fD);
			this.oImageSelectPlace02.DOFade((b == true ? 1 : 0), fD);
			this.oImageSelectPlace03.DOFade((b == true ? 1 : 0), fD);
		}

		// パラメーターの初期化

		public static void InitParam () {
			Util.SingletonMonoBehaviour<UserData>.Instance.nJumpState = 0;
			Util.SingletonMonoBehaviour<UserData>.Instance.nJumpDepth100 = 0;
			Util.SingletonMonoBehaviour<UserData>.Instance.nJumpSelectPlace = 2;
			Util.SingletonMonoBehaviour<UserData>.Instance.aJumpAntiquityLank = new string[3];
			Util.SingletonMonoBehaviour<UserData>.Instance.sCauseOfDeath = string.Empty;
			Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType = string.Empty;
			Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityItemId = string.Empty;

			Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss = Abyss.Create();
			for (var i = 0; i < 3; i++) {
				// The depth ratio depends only on the target depth, so it is the same for all
				// three rolls.
				var fRat = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetAbyssLayerDepthRatio(Util.SingletonMonoBehaviour<UserData>.Instance.nDepthTarget);
				// One row per roll. Weights are 50 for rank 1, 30 + 40r for rank 2, 15 + 35r for
				// rank 3 and 5 + 15r for rank 4, truncated to int. r = 0 gives 50/30/15/5, and r =
				// 0.5 gives 50/50/32/12, so higher ranks gain weight with depth.
				var oPR = Util.RandomPR<Util.PercentRow>.TableMulti(new Util.PercentRow[] { new Util.PercentRow(50, "1"), new Util.PercentRow((int)(30f + 40f * fRat), "2"), new Util.PercentRow((int)(15f + 35f * fRat), "3"), new Util.PercentRow((int)(5f + 15f * fRat), "4") }, 1);
				// The rolled rank digit completes the prefab path, for example
				// "prefab/prop/antiquity_03".
				Util.SingletonMonoBehaviour<UserData>.Instance.aJumpAntiquityLank[i] = "prefab/prop/antiquity_0" + oPR[0].value;
			}
		}
	}
}

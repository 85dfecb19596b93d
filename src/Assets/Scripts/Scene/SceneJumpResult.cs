/*
 * Builds and runs the result screen shown after a jump (a dive into the abyss), using shared state
 * read from the UserData and Master singletons. Start decides the outcome: a win is a character
 * still alive and not monsterized. It plays the matching music and pose, awards experience and
 * depth progress, and resolves the brought-back antiquity. It then reveals the result papers one
 * by one and fades in the buttons last. Two closures stored in fields carry the later phases: the
 * first OK or resurrect press runs the antiquity reveal once. The second OK press, or a sale,
 * clears the screen and passes through the unlock checks to the jump scene.
 */
using UnityEngine;
using DG.Tweening;

namespace MbScene
{

  /**
  * シーンジャンプリザルトクラス

  * @classname SceneJumpResult
  * @namespace MbScene
  * @extends SceneBase
  **/
  [System.Serializable]
  public class SceneJumpResult : SceneBase
  {
    /// <summary>
    /// Antiquity reveal built in Start and run once by the first OK or resurrect confirmation;
    /// nulling it after use is what switches OnClickMenuOK into its second phase.
    /// </summary>
    [System.NonSerialized] Util.Delegate.NoArg cbAboutAntiquity = null;
    /// <summary>
    /// Item looked up from the antiquity id in Start; non-null only when the item id was set and
    /// found. OK adds its id to the inventory, and Sell converts it to money.
    /// </summary>
    [System.NonSerialized] DataMaster.Item oItem = null;
    /// <summary>
    /// Fade-out of the antiquity screen and the remaining buttons, built in Start and run by
    /// GotoSceneJump just before the scene change.
    /// </summary>
    [System.NonSerialized] Util.Delegate.NoArg cbClear = null;
    /// <summary>
    /// Either "dead" or "alive" after Start; a monsterized survivor is also recorded as "dead", so
    /// it gets the death papers and resurrect buttons.
    /// </summary>
    [System.NonSerialized] string sResultType = string.Empty;

    /**
    * 開始
    **/
    void Start()
    {
      Gm.GMSingleton.CreateIfNotExists();
      this.StartScene();

      // The character who made the jump is the one at index nCurrenChara in the shared roster.
      Game.Character oChara = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara];

      // Surviving alone is not a win: a character that is alive but monsterized takes the losing
      // music, ghost pose and dead background.
      bool bWin = (oChara.IsAlive() && ! oChara.Monsterize);
      if(bWin)
      {
        Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM("bgm003");
      }
      else
      {
        Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM("bgm004");
      }
    
      GameObject goButtonOK = GameObject.Find("/ui-canvas-5/menu/button-ok" );
      GameObject goButtonSell = GameObject.Find("/ui-canvas-5/menu/button-sell" );
      GameObject goButtonResLv1 = GameObject.Find("/ui-canvas-5/menu/button-resurrect-lv1" );
      GameObject goButtonResFul = GameObject.Find("/ui-canvas-5/menu/button-resurrect-full" );
      // A fade to 0 over 0 seconds hides the button at once; together with the SetActive(false)
      // calls below, no button can be seen or clicked until the reveal sequence turns it on.
      CanvasGroup oCGButtonOK = System.Linq.Enumerable.FirstOrDefault<CanvasGroup>(goButtonOK.GetComponents<CanvasGroup>()); //ボタンにぶら下がっているCanvasGroupの最初の配置物を取得
      oCGButtonOK.DOFade( 0f, 0.0f ); //最初は非表示
      CanvasGroup oCGButtonSell = System.Linq.Enumerable.FirstOrDefault<CanvasGroup>(goButtonSell.GetComponents<CanvasGroup>()); //ボタンにぶら下がっているCanvasGroupの最初の配置物を取得
      oCGButtonSell.DOFade( 0f, 0.0f ); //最初は非表示
      CanvasGroup oCGButtonResLv1 = System.Linq.Enumerable.FirstOrDefault<CanvasGroup>(goButtonResLv1.GetComponents<CanvasGroup>()); //ボタンにぶら下がっているCanvasGroupの最初の配置物を取得
      oCGButtonResLv1.DOFade( 0f, 0.0f ); //最初は非表示
      CanvasGroup oCGButtonResFul = System.Linq.Enumerable.FirstOrDefault<CanvasGroup>(goButtonResFul.GetComponents<CanvasGroup>()); //ボタンにぶら下がっているCanvasGroupの最初の配置物を取得
      oCGButtonResFul.DOFade( 0f, 0.0f ); //最初は非表示
      goButtonOK.SetActive( false );
      goButtonSell.SetActive( false );
      goButtonResLv1.SetActive( false );
      goButtonResFul.SetActive( false );

      //遺物
      TallaVik.Paper oPaperAntiquityName = GameObject.Find("/ui-canvas-4/paper/01").GetComponent<TallaVik.Paper>();
      TallaVik.Paper oPaperAntiquityDesc = GameObject.Find("/ui-canvas-4/paper/02").GetComponent<TallaVik.Paper>();

      TallaVik.Paper oPaperAntiquityBase = GameObject.Find("/ui-canvas-3/paper/01").GetComponent<TallaVik.Paper>();
      SpriteRenderer oSRAntiquity01 = GameObject.Find("/ui-canvas-3/antiquity/antiquity_01").GetComponent<SpriteRenderer>();
      SpriteRenderer oSRAntiquity02 = GameObject.Find("/ui-canvas-3/antiquity/antiquity_02").GetComponent<SpriteRenderer>();
      SpriteRenderer oSRAntiquity03 = GameObject.Find("/ui-canvas-3/antiquity/antiquity_03").GetComponent<SpriteRenderer>();
      SpriteRenderer oSRAntiquity04 = GameObject.Find("/ui-canvas-3/antiquity/antiquity_04").GetComponent<SpriteRenderer>();
      oSRAntiquity01.DOFade( 0f, 0.0f );
      oSRAntiquity02.DOFade( 0f, 0.0f );
      oSRAntiquity03.DOFade( 0f, 0.0f );
      oSRAntiquity04.DOFade( 0f, 0.0f );
      oSRAntiquity01.gameObject.SetActive( false );
      oSRAntiquity02.gameObject.SetActive( false );
      oSRAntiquity03.gameObject.SetActive( false );
      oSRAntiquity04.gameObject.SetActive( false );

      GameObject goAntiquityHalo = GameObject.Find("/ui-canvas-3/antiquity/effect_halo" );
      // The halo starts at zero scale and is scaled up to 1 only in the antiquity reveal, when an
      // item was actually obtained.
      goAntiquityHalo.transform.localScale = new Vector3( 0f, 0f, 0f );

      CanvasGroup oCGBlack = GameObject.Find("/ui-canvas-2/black").GetComponent<CanvasGroup>();
      // The black overlay starts transparent and is faded to opaque as the first step of the
      // antiquity reveal, covering the result list behind it.
      oCGBlack.alpha = 0f;
      
      //一覧
      TallaVik.Paper oPaper01 = GameObject.Find("/ui-canvas-1/paper/01").GetComponent<TallaVik.Paper>();
      TallaVik.Paper oPaper02 = GameObject.Find("/ui-canvas-1/paper/02").GetComponent<TallaVik.Paper>();
      TallaVik.Paper oPaper03 = GameObject.Find("/ui-canvas-1/paper/03").GetComponent<TallaVik.Paper>();
      TallaVik.Paper oPaper04 = GameObject.Find("/ui-canvas-1/paper/04").GetComponent<TallaVik.Paper>();
      TallaVik.Paper oPaper05 = GameObject.Find("/ui-canvas-1/paper/05").GetComponent<TallaVik.Paper>();
      TallaVik.Paper oPaper06 = GameObject.Find("/ui-canvas-1/paper/06").GetComponent<TallaVik.Paper>();
      TallaVik.Paper oPaper07 = GameObject.Find("/ui-canvas-1/paper/07").GetComponent<TallaVik.Paper>();
      TallaVik.Paper oPaper08 = GameObject.Find("/ui-canvas-1/paper/08").GetComponent<TallaVik.Paper>();
      TallaVik.Paper oPaper09 = GameObject.Find("/ui-canvas-1/paper/09").GetComponent<TallaVik.Paper>();
      TallaVik.Paper oPaper10 = GameObject.Find("/ui-canvas-1/paper/10").GetComponent<TallaVik.Paper>();

      //キャラ
      GameObject goPrefab = (GameObject)Resources.Load( oChara.Prefab );
      // The character prefab is placed at a fixed position, then moved under the /char object. The
      // losing branch below overrides its local Y so the ghost pose sits higher.
      GameObject goCurrent = GameObject.Instantiate( goPrefab, new Vector3(-772, -495, 0), Quaternion.identity );
      goCurrent.transform.SetParent( GameObject.Find("/char").transform );
      goCurrent.name = "current";

      MbStaging.Behalf behalf = goCurrent.GetComponent<MbStaging.Behalf>();
      behalf.Init();
    
      if(bWin)
      {
        behalf.animator.SetTrigger( "goto-win" );
      }
      else
      {
        goCurrent.transform.localPosition = new Vector3(-772, -171, goCurrent.transform.localPosition.z);
        behalf.animator.SetTrigger( "goto-ghost" );
      }

      GameObject goBackDead = GameObject.Find("/bg/ui_jump_result_bg_01" );
      GameObject goBackAlive = GameObject.Find("/bg/ui_jump_result_bg_02" );
      // Only one of the two backgrounds stays active: the dead one is disabled on a win and the
      // alive one on a loss.
      if(bWin)
      {
        goBackDead.SetActive( false );
      }
      else
      {
        goBackAlive.SetActive( false );
      }

      // The layer for the targeted depth supplies the experience offset below, and it is also
      // checked for null before any antiquity can be awarded.
      Game.AbyssLayer oLayer = Util.SingletonMonoBehaviour<UserData>.Instance.oAbyss.GetAbyssLayer( Util.SingletonMonoBehaviour<UserData>.Instance.nDepthTarget );



      bool bLvUp = false;
      bool bProUp = false;
      DataMaster.Event oEvent = null;
      GameObject goPrefabEvent = null;
      // Cause-of-death papers are filled whenever a cause is recorded, but they are only queued
      // for display when the result is "dead". In the damage placeholder, ppDamage is used unless
      // it is 0, in which case mpDamage is used.
      if( Util.SingletonMonoBehaviour<UserData>.Instance.sCauseOfDeath != string.Empty )
      {
        oEvent = (DataMaster.Event)Util.SingletonMonoBehaviour<Master>.Instance.Event[Util.SingletonMonoBehaviour<UserData>.Instance.sCauseOfDeath];
        oPaper09.SetText( oEvent.name + "に関するメモ：\n" + oEvent.descDeath.Replace("<%= damage %>", ((oEvent.ppDamage != 0) ? oEvent.ppDamage : oEvent.mpDamage).ToString() ) );
        oPaper08.SetText( "死因：" + oEvent.causeOfDeath.Replace("<%= name %>", oEvent.name ) );

        if(oEvent.prefab != string.Empty)
        {
          GameObject goPrefabEventLoader = (GameObject)Resources.Load( oEvent.prefab );
          // The event picture is parented under /ui-base/event and hidden instantly, so it can
          // fade in after a short pause once the papers start.
          goPrefabEvent = GameObject.Instantiate( goPrefabEventLoader, new Vector3(0, 0, 0), Quaternion.identity );
          goPrefabEvent.transform.SetParent( GameObject.Find("/ui-base/event").transform );
          goPrefabEvent.transform.localPosition = new Vector3( -773f, -520f, 0 );
          goPrefabEvent.GetComponentInChildren<SpriteRenderer>().DOFade( 0f,0.0f );
        }
      }

      if(! oChara.IsAlive())
      {
        oPaper02.SetText("死んでしまった…");
        this.sResultType = "dead";
      }
      else if(oChara.Monsterize)
      {
        oPaper02.SetText("アビスから生還…");
        // Overwrites any cause of death set above, because monsterization takes precedence over
        // the recorded event.
        oPaper08.SetText("死因：成れ果て（死亡扱い）");
        this.sResultType = "dead";
        oPaper09.SetText("成れ果て（死亡扱い）に関するメモ：\n深界六層の呪いで人間性を喪失した場合、生還しても死亡扱いとなる。呪いの対策で回避するしかない。");
      }
      else
      {
        // Values are snapshotted before AddExp so the papers can show "before → after". A level
        // change is detected by comparing against nCurrentLv.
        int nCurrentExp = oChara.Exp;
        int nCurrentLv = oChara.Lv;
        int nCurrentPP = oChara.PP.valD;
        int nCurrentMP = oChara.MP.valD;

        oPaper02.SetText("アビスから生還！");
        this.sResultType = "alive";
        // Example: a target depth of 2500 with an expOffset of 3 gives 2500/100 + 3 = 28. With a
        // ratioExp of 1.5 this becomes (int)42. A negative ratio leaves the base value unchanged.
        int nGettingExp = Util.SingletonMonoBehaviour<UserData>.Instance.nDepthTarget / 100 + oLayer.GetMaster().expOffset; //まずは深度から定数計算
        if( oChara.oSkillPack.ratioExp >= 0 ) //そして倍率計算
        {
          nGettingExp = (int)( nGettingExp * oChara.oSkillPack.ratioExp );
        }
        // With a non-negative shareExp, every other roster character gets the truncated share.
        // Example: 42 × 0.5 gives 21 each, while the jumper still receives the full 42 below. A
        // shareExp of 0 still runs the loop but adds 0.
        if( oChara.oSkillPack.shareExp >= 0 ) //経験値共有あるならここ通す
        {
          for(int i=0; i<Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count; i++)
          {
            Game.Character oCharaShare = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[i];
            if(oCharaShare != oChara)
            {
              oCharaShare.AddExp( (int)( nGettingExp * oChara.oSkillPack.shareExp ) );
            }
          }
        }
        oChara.AddExp( nGettingExp );
        oPaper03.SetText( oChara.Name + "は" + nGettingExp + "の経験値を手に入れた！" );
        oPaper04.SetText( nCurrentExp + " → " + oChara.Exp );

        if( nCurrentLv != oChara.Lv )
        {
          bLvUp = true;
          oPaper05.SetText( nCurrentLv + " → " + oChara.Lv );
          oPaper06.SetText( nCurrentPP + " → " + oChara.PP.valD );
          oPaper07.SetText( nCurrentMP + " → " + oChara.MP.valD );
        }

        // A survivor unlocks 1000 m beyond the depth just reached, clamped to the allowed range.
        // Example: a target of 2500 gives 3500, which is stored and announced only if it exceeds
        // the current nDepthAllowed.
        int nDepthTargetNext = Mathf.Clamp(Util.SingletonMonoBehaviour<UserData>.Instance.nDepthTarget + 1000, Game.Param.DEPTH_MIN, Game.Param.DEPTH_MAX);
        if( nDepthTargetNext > Util.SingletonMonoBehaviour<UserData>.Instance.nDepthAllowed ) //中深部以降解放条件
        {
          Util.SingletonMonoBehaviour<UserData>.Instance.nDepthAllowed = nDepthTargetNext;
          bProUp = true;
          oPaper10.SetText("深度" + nDepthTargetNext + "mまで\n行けるようになった！");
        }
      }

      //遺物を得られるなら
      bool bGetAntiquity = false;
      // An antiquity needs both a recorded antiquity type and a resolved layer. The item itself
      // comes from a separate id, so a type without a usable id still shows the "could not bring
      // back" text and leaves oItem null.
      if( Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType != string.Empty && oLayer != null )
      {
        if( Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityItemId != string.Empty )
        {
          oItem = (DataMaster.Item)Util.SingletonMonoBehaviour<Master>.Instance.Item[Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityItemId];
        }

        if( oItem != null )
        {
          bGetAntiquity = true;
          oPaperAntiquityName.SetText( oItem.name );
          oPaperAntiquityDesc.SetText( oItem.desc );
        }
        else //万が一
        {
          oPaperAntiquityName.SetText("遺物を持ち帰れなかった…");
        }
      }
      else
      {
        oPaperAntiquityName.SetText("遺物を持ち帰れなかった…");
      }

      //言う順番通りのリスト
      System.Collections.Generic.List<TallaVik.Paper> aList = new System.Collections.Generic.List<TallaVik.Paper>();
      aList.Add( oPaper01 );
      aList.Add( oPaper02 );
      if(this.sResultType != "dead")
      {
        aList.Add( oPaper03 );
        aList.Add( oPaper04 );
        if( bLvUp )
        {
          aList.Add( oPaper05 );
          aList.Add( oPaper06 );
          aList.Add( oPaper07 );
        }
        if( bProUp )
        {
          aList.Add( oPaper10 );
        }
      }
      else
      {
        aList.Add( oPaper08 );
        aList.Add( oPaper09 );
      }

      //順番に表示演出を出す＋最後はボタン表示
      Util.Delegate.NoArg cbAnimLast = new Util.Delegate.NoArg(
          () => {
            goButtonOK.SetActive( true );
            oCGButtonOK.DOFade( 1f, 0.5f );
            if(this.sResultType == "dead")
            {
              goButtonResLv1.SetActive( true );
              oCGButtonResLv1.DOFade( 1f, 0.5f );
              goButtonResFul.SetActive( true );
              oCGButtonResFul.DOFade( 1f, 0.5f );
            }
          }
        );
      // The sell button appears only at the end of the antiquity reveal, and only when an item was
      // obtained.
      Util.Delegate.NoArg cbAnimLast02 = new Util.Delegate.NoArg(
          () => {
            goButtonSell.SetActive( true );
            oCGButtonSell.DOFade( 1f, 0.5f );
          }
        );

      // Papers start 0.5 s in, or 0.8 s when an event picture is shown, so the picture can fade in
      // first over 0.5 s + 0.5 s.
      float fIntervalSec = 0.5f;
      if( goPrefabEvent != null ) //イベントありなら一時間取って演出
      {
        fIntervalSec = 0.8f;
        //一瞬間が出来てから絵を出す
        Sequence oSeq = DOTween.Sequence();
        oSeq.AppendInterval( 0.5f );
        oSeq.Append(goPrefabEvent.GetComponentInChildren<SpriteRenderer>().DOFade( 1f, 0.5f ));
        oSeq.Play();
      }

      //アニメーション
      for(int i=0; i<aList.Count; i++)
      {
        // Each paper is delayed 0.2 s more than the one before. Example: six papers without an
        // event start at 0.5, 0.7, 0.9, 1.1, 1.3 and 1.5 s. Only the last one carries cbAnimLast,
        // so the buttons wait for the whole list.
        aList[i].Show( fIntervalSec + 0.2f * i, 0.5f, ( i < (aList.Count - 1) ) ? new Util.Delegate.NoArg( ()=> {} ) : cbAnimLast  );
      }

      this.cbAboutAntiquity = new Util.Delegate.NoArg(
          () => {
            // On a "dead" result the resurrect buttons are faded out and then deactivated, since
            // this reveal runs only once.
            if(this.sResultType == "dead")
            {
              oCGButtonResLv1.DOFade( 0f, 0.5f ).OnComplete(
                    () => {
                      goButtonResLv1.SetActive( false );
                    }
                   );
              oCGButtonResFul.DOFade( 0f, 0.5f ).OnComplete(
                    () => {
                      goButtonResFul.SetActive( false );
                    }
                   );
            }
            
            //黒背景でパスを出して、絵を出す。
            Sequence oSeq = DOTween.Sequence();
            // The overlay must finish darkening before the antiquity paper opens, so the paper is
            // chained through AppendCallback rather than started in parallel.
            oSeq.Append(oCGBlack.DOFade( 1f, 0.5f ));
            oSeq.AppendCallback( 
                () => {
                  oPaperAntiquityBase.Show( 0f, 0.5f,
                      () => {
                        //該当する絵だけ有効に。
                        if(Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType == "prop_antiquity_01")
                        {
                          oSRAntiquity01.gameObject.SetActive( true );
                          oSRAntiquity01.DOFade( 1f, 0.5f );
                        }
                        else if(Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType == "prop_antiquity_02")
                        {
                          oSRAntiquity02.gameObject.SetActive( true );
                          oSRAntiquity02.DOFade( 1f, 0.5f );
                        }
                        else if(Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType == "prop_antiquity_03")
                        {
                          oSRAntiquity03.gameObject.SetActive( true );
                          oSRAntiquity03.DOFade( 1f, 0.5f );
                        }
                        else if(Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType == "prop_antiquity_04")
                        {
                          oSRAntiquity04.gameObject.SetActive( true );
                          oSRAntiquity04.DOFade( 1f, 0.5f );
                        }
                        
                        // With an item, the halo grows and the name and description follow 0.5 s
                        // and 0.7 s later; the description's completion then brings in the sell
                        // button. Without one, only the failure text appears.
                        if( bGetAntiquity )
                        {
                          goAntiquityHalo.transform.DOScale( new Vector3(1f, 1f, 1f), 0.5f );
                          oPaperAntiquityName.Show( 0.5f, 0.5f, () => {} );
                          oPaperAntiquityDesc.Show( 0.7f, 0.5f, cbAnimLast02 );
                        }
                        else
                        {
                          oPaperAntiquityName.Show( 0f, 0.5f, () => {} );

                        }
                      }
                   );
                }
               );
          }
         );
      // Reverses the antiquity screen and fades out Sell and OK. Touch is turned off before each
      // fade, so no second press can arrive during the 0.5 s before the button is deactivated.
      this.cbClear = new Util.Delegate.NoArg(
          () => {
            oCGBlack.DOFade( 0f, 0.5f );
            oPaperAntiquityBase.Hide( 0f, 0.5f, () => {} );
            //該当する絵だけ消去()
            if(Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType == "prop_antiquity_01")
            {
              oSRAntiquity01.DOFade( 0f, 0.5f );
            }
            else if(Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType == "prop_antiquity_02")
            {
              oSRAntiquity02.DOFade( 0f, 0.5f );
            }
            else if(Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType == "prop_antiquity_03")
            {
              oSRAntiquity03.DOFade( 0f, 0.5f );
            }
            else if(Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType == "prop_antiquity_04")
            {
              oSRAntiquity04.DOFade( 0f, 0.5f );
            }
            goAntiquityHalo.transform.DOScale( new Vector3(0f, 0f, 0f), 0.5f );
            oPaperAntiquityName.Hide( 0f, 0.5f, () => {} );
            oPaperAntiquityDesc.Hide( 0f, 0.5f, () => {} );

            //最後にボタンを消去する
            goButtonSell.GetComponent<TallaVik.ButtonFlower>().SetTouchAction( false );
            oCGButtonSell.DOFade( 0f, 0.5f ).OnComplete(
                () => {
                  goButtonSell.SetActive( false );
                }
               );
            goButtonOK.GetComponent<TallaVik.ButtonFlower>().SetTouchAction( false );

            oCGButtonOK.DOFade( 0f, 0.5f ).OnComplete(
                () => {
                  goButtonOK.SetActive( false );
                }
               );
            
          }
         );
    }

    void Update()
    {
    }

    /// <summary>
    /// Clears the screen first, then runs the two unlock checks in a fixed order. Each check either
    /// shows an unlock dialog with the next step as its callback, or calls the next step at once,
    /// so the jump parameters are reset and the scene changes only after every dialog is closed.
    /// </summary>
    void GotoSceneJump()
    {
      this.cbClear.Invoke();

      this.CheckUnlockRiko(
          () => this.CheckUnlockNanati(
            () => {
              Game.Jump.InitParam();
              ChangeScene("Resources/scene/jump");
            }
          )
        );
    }

    /**
    * メニューボタン(OK)クリック
    **/
    public void OnClickMenuOK()
    {
      // The first press runs the antiquity reveal, and a later press, with cbAboutAntiquity null,
      // leaves the scene. On a "dead" result, the confirmation calls LostCurrentChar before the
      // reveal; cancelling leaves everything unchanged.
      if( this.cbAboutAntiquity != null )
      {
        if(this.sResultType == "dead")
        {
          Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup(
              "確認",
              "ユニットの復活を行わずに終了します。",
              "OK","キャンセル",
              () =>
              {
                Game.Character.LostCurrentChar();
                this.cbAboutAntiquity.Invoke();
                this.cbAboutAntiquity = null;
              },
              null
            )
            .Show();
        }
        else
        {
          this.cbAboutAntiquity.Invoke();
          this.cbAboutAntiquity = null;
        }
      }
      else
      {
        //ただのOK
        if(this.oItem != null)
        {
          // A full inventory blocks leaving: the dialog is shown and the scene stays, so the
          // player can sell the item instead.
          if(Util.SingletonMonoBehaviour<UserData>.Instance.aItem.Count + 1 > Game.Param.ITEM_MAX)
          {
            Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup(
                "失敗…",
                "アイテムはこれ以上持てません。",
                "OK",null,
                null,
                null
              )
              .Show();
            return;
          }

          Util.SingletonMonoBehaviour<UserData>.Instance.aItem.Add( this.oItem.id );
        }
        this.GotoSceneJump();
      }
    }

    /**
    * メニューボタン(売却)クリック
    **/
    public void OnClickMenuSell()
    {
      // Does nothing without an item. On confirmation, the item's sell value is added, clamped to
      // the money range, and the scene exits without adding the item to the inventory.
      if( this.oItem != null )
      {
        Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup(
            "売却の確認",
            "この遺物を" + string.Format("{0:#,0} オース", this.oItem.sell) + "で売ります。",
            "OK","キャンセル",
            () =>
            {
              Util.SingletonMonoBehaviour<UserData>.Instance.nMoney = Mathf.Clamp( Util.SingletonMonoBehaviour<UserData>.Instance.nMoney + this.oItem.sell, Game.Param.MONEY_MIN, Game.Param.MONEY_MAX );
              Util.SingletonMonoBehaviour<Sound>.Instance.Play("se014");
              this.GotoSceneJump();
            },
            null
          )
          .Show();
      }
    }

    /**
    * メニューボタン(Lv1復活)クリック
    **/
    public void OnClickMenuResurrectLv1()
    {
      // Confirming this dialog charges 3000, gives the current character the negative of its
      // experience through AddExp so its total returns to zero, then runs the antiquity reveal.
      Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup(
          "Lv1復活の確認",
          "死んだユニットを " + "3000" + " オースを使い Lv1 の状態で復活させます。",
          "OK","キャンセル",
          () =>
          {
            // When the balance is below the cost, a failure dialog replaces this one and nothing
            // is charged. The charge that follows is clamped to MONEY_MIN.
            if( Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count > 0 && Util.SingletonMonoBehaviour<UserData>.Instance.nMoney < 3000 )
            {
              Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup(
                  "失敗…",
                  "資金が足りません。\nLv1復活には " + "3000" + " オース必要です。",
                  "OK",null,
                  null,
                  null
                )
                .Show();
              return;
            }
            Util.SingletonMonoBehaviour<UserData>.Instance.nMoney = Mathf.Clamp( Util.SingletonMonoBehaviour<UserData>.Instance.nMoney - 3000, Game.Param.MONEY_MIN, Game.Param.MONEY_MAX );
            Game.Character oChara = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara];
            oChara.AddExp( -oChara.Exp );
            this.cbAboutAntiquity.Invoke();
            this.cbAboutAntiquity = null;
          },
          null
        )
        .Show();
    }

    /**
    * メニューボタン(完全復活)クリック
    **/
    public void OnClickMenuResurrectFull()
    {
      Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup(
          "完全復活の確認",
          "死んだユニットを " + "12,000" + " オースを使い完全な状態で復活させます。",
          "OK","キャンセル",
          () =>
          {
            // Same flow as the Lv1 resurrection but at 12000 and with no experience change. The
            // character stays as it is and is not removed.
            if( Util.SingletonMonoBehaviour<UserData>.Instance.nMoney < 12000 )
            {
              Util.SingletonMonoBehaviour<TallaVik.ModalDialog>.Instance.Setup(
                  "失敗…",
                  "資金が足りません。\n完全復活には " + "12,000" + " オース必要です。",
                  "OK",null,
                  null,
                  null
                )
                .Show();
              return;
            }
            Util.SingletonMonoBehaviour<UserData>.Instance.nMoney = Mathf.Clamp( Util.SingletonMonoBehaviour<UserData>.Instance.nMoney - 12000, Game.Param.MONEY_MIN, Game.Param.MONEY_MAX );
            this.cbAboutAntiquity.Invoke();
            this.cbAboutAntiquity = null;
          },
          null
        )
        .Show();
    }

    //アンロック-------------------------------------------------------------------------

    void CheckUnlockRiko( Util.Delegate.NoArg cb )
    {
      // Adds this unlock key only when the recorded antiquity type is the fourth one and the key
      // is not already present, so the unlock dialog appears at most once per save.
      string sKey = "spchar-リコ";
      if( Util.SingletonMonoBehaviour<UserData>.Instance.sGetAntiquityType == "prop_antiquity_04" && ! Util.SingletonMonoBehaviour<UserData>.Instance.aUnlockSpcharId.Contains( sKey ) )
      {
        Util.SingletonMonoBehaviour<UserData>.Instance.aUnlockSpcharId.Add( sKey );
        Util.SingletonMonoBehaviour<TallaVik.Unlock>.Instance.Setup(
            sKey,
            cb
          )
          .Show();
      }
      else
      {
        cb.Invoke();
      }
    }

    void CheckUnlockNanati( Util.Delegate.NoArg cb )
    {
      string sKey = "spchar-ナナチ";
      // Checks the inventory after any item from OK has been added, so an item kept from this very
      // jump can trigger the unlock.
      if( Util.SingletonMonoBehaviour<UserData>.Instance.aItem.Contains( "item-鳥のぬいぐるみ" ) && ! Util.SingletonMonoBehaviour<UserData>.Instance.aUnlockSpcharId.Contains( sKey ) )
      {
        Util.SingletonMonoBehaviour<UserData>.Instance.aUnlockSpcharId.Add( sKey );
        Util.SingletonMonoBehaviour<TallaVik.Unlock>.Instance.Setup(
            sKey,
            cb
          )
          .Show();
      }
      else
      {
        cb.Invoke();
      }
    }

  }
}

/*
 * Runs the settings screen. Start prepares the singleton and scene, stops BGM, and hides the left
 * menu when UserData.bTitle is set. It then makes the four buttons transparent and fades them in
 * after the title paper shows. The handlers toggle mute, reset save data through three chained
 * dialogs, open the site address and return to the title scene.
 */
using UnityEngine;
using DataMaster;
using TallaVik;
using Game;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace MbScene
{
  [System.Serializable]
  public class SceneConfig : SceneBase
  {
    // ====================
    // Unity側の制御
    // ====================
    void Start()
    {
      Gm.GMSingleton.CreateIfNotExists();
      StartScene();

      // BGM
      Util.SingletonMonoBehaviour<Sound>.Instance.StopBGM();

      // メニュー左
      GameObject.Find( "/ui-canvas/menu-left" ).GetComponent<MenuLeft>().SetActive( "config" );
      // When bTitle is set, the left menu is hidden entirely, right after being marked on its
      // config entry.
      if ( Util.SingletonMonoBehaviour<UserData>.Instance.bTitle )
        GameObject.Find( "/ui-canvas/menu-left" ).SetActive( false );

      // ボタン
      GameObject goBM = GameObject.Find( "/ui-canvas/menu/button-mute" );
      CanvasGroup oCGButtonMute = goBM.GetComponent<CanvasGroup>();
      // Zero-duration fades make each button invisible at once, so the buttons only appear through
      // oNext.
      oCGButtonMute.DOFade( 0f, 0f ); // ミュート

      // The label offers the opposite of the current state: when muted, it offers turning mute
      // off.
      goBM.GetComponent<ButtonFlower>().text = Util.SingletonMonoBehaviour<UserData>.Instance.bMute ? "ミュート\nOFFにする" : "ミュート\nONにする";

      GameObject goBD = GameObject.Find( "/ui-canvas/menu/button-datareset" );
      CanvasGroup oCGButtonDatareset = goBD.GetComponent<CanvasGroup>();
      oCGButtonDatareset.DOFade( 0f, 0f ); // データリセット

      GameObject goBS = GameObject.Find( "/ui-canvas/menu/button-site" );
      CanvasGroup oCGButtonSite = goBS.GetComponent<CanvasGroup>();
      oCGButtonSite.DOFade( 0f, 0f ); // サイト

      GameObject goBT = GameObject.Find( "/ui-canvas/menu/button-title" );
      CanvasGroup oCGButtonTitle = goBT.GetComponent<CanvasGroup>();
      oCGButtonTitle.DOFade( 0f, 0f ); // タイトル

      // 画面を作成
      Paper oPTitle = GameObject.Find( "/ui-canvas/paper/title" ).GetComponent<Paper>();

      // 表示
      Util.Delegate.NoArg oNext = () =>
      {
        oCGButtonMute.DOFade( 1f, 0.5f );
        oCGButtonDatareset.DOFade( 1f, 0.5f );
        oCGButtonSite.DOFade( 1f, 0.5f );
        oCGButtonTitle.DOFade( 1f, 0.5f );
      };
      // oNext runs as the title paper's callback and fades all four buttons in together over 0.5
      // seconds.
      oPTitle.Show( 0.5f, 0.5f, oNext );
    }
    void Update()
    {
    }

    // ====================
    // コールバック
    // ====================
    // メニュー/「ミュート」ボタンクリック
    public void OnClickMenuMute()
    {
      // Flips the stored flag, then updates the label and sets global volume to 0 when muted or 1
      // otherwise.
      Util.SingletonMonoBehaviour<UserData>.Instance.bMute = !Util.SingletonMonoBehaviour<UserData>.Instance.bMute;
      GameObject goBM = GameObject.Find( "/ui-canvas/menu/button-mute" );
      goBM.GetComponent<ButtonFlower>().text = Util.SingletonMonoBehaviour<UserData>.Instance.bMute ? "ミュート\nOFFにする" : "ミュート\nONにする";
      AudioListener.volume = Util.SingletonMonoBehaviour<UserData>.Instance.bMute ? 0f : 1f;
    }

    // メニュー/「データ初期化」ボタンクリック
    public void OnClickMenuDatareset()
    {
      // Save data is deleted only inside the second dialog's OK callback, and the title scene
      // loads only from the third dialog's callback.
      Util.SingletonMonoBehaviour<ModalDialog>.Instance.Setup(
       "データ初期化の確認",
       "初期化すると最初の状態に戻ります。元には戻せません。",
       "OK",
       "キャンセル",
       () =>
       {
         // ダイアログ表示
         Util.SingletonMonoBehaviour<ModalDialog>.Instance.Setup(
          "データ初期化の最終確認",
          "確定します。",
          "OK",
          "キャンセル",
          () =>
          {
            // 初期化
            Util.SingletonMonoBehaviour<UserData>.Instance.DeleteSaveData();

            // ダイアログ表示
            Util.SingletonMonoBehaviour<ModalDialog>.Instance.Setup(
             "成功",
             "データを初期化しました。タイトルに戻ります。",
             "OK",
             null,
             () =>
             {
               // This is this scene's own ChangeScene, which fades and records the scene name in
               // UserData.
               ChangeScene( "Resources/scene/title" );
             },
             null ).Show();
          },
          null ).Show();
       },
       null ).Show();
    }

    // メニュー/「サイト」ボタンクリック
    public void OnClickMenuSite()
    {
      Application.OpenURL( Param.URL_SITE );
    }

    // メニュー/「タイトル」ボタンクリック
    public void OnClickMenuTitle()
    {
      // Goes through UserData.oScene, the scene registered by the latest StartScene, rather than
      // calling ChangeScene on this object.
      Util.SingletonMonoBehaviour<UserData>.Instance.oScene.ChangeScene( "Resources/scene/title" );
    }
  }
}

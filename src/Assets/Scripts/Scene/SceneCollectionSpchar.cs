using UnityEngine;
using System.Linq;
using DataMaster;
using TallaVik;
using Game;
using MbStaging;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MbScene
{
  [System.Serializable]
  public class SceneCollectionSpchar : SceneBase
  {
    [System.NonSerialized] private Button oBF_p;
    [System.NonSerialized] private Button oBF_m;
    [System.NonSerialized] private Paper oPaperName;
    [System.NonSerialized] private Paper oPaperDesc;
    [System.NonSerialized] private int nIndex;

    // ====================
    // Unity側の制御
    // ====================
    void Start()
    {
      Gm.GMSingleton.CreateIfNotExists();
      StartScene();

      // BGM
      Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM( "bgm002" );

      // メニュー左
      GameObject.Find( "/ui-canvas/menu-left" ).GetComponent<MenuLeft>().SetActive( "collection" );

      // ボタン
      oBF_p = GameObject.Find( "/ui-canvas/menu/button-p" ).GetComponent<Button>();
      oBF_m = GameObject.Find( "/ui-canvas/menu/button-m" ).GetComponent<Button>();

      oBF_p.interactable = false;
      oBF_m.interactable = false;

      // 画面を作成
      Paper oPTitle = GameObject.Find( "/ui-canvas/paper/title" ).GetComponent<Paper>();
      oPaperName = GameObject.Find( "/ui-canvas/paper/name" ).GetComponent<Paper>();
      oPaperDesc = GameObject.Find( "/ui-canvas/paper/desc" ).GetComponent<Paper>();

      GameObject.Find( "/char/effect_halo" ).transform.localScale = new Vector3( 0f, 0f, 1f );
      GameObject.Find( "/char/lock" ).GetComponent<SpriteRenderer>().DOFade( 0f, 0f );

      // 表示
      oPTitle.Show( 0.5f, 0.5f, () =>
       {
         Show( () =>
          {
            oBF_p.interactable = true;
            oBF_m.interactable = true;
          } );
       } );
    }
    void Update()
    {
    }

    // ====================
    // 制御
    // ====================
    private void Show( Util.Delegate.NoArg cb )
    {
      var oChar = Util.SingletonMonoBehaviour<Master>.Instance.SpcharUnlock[nIndex];
      bool bUnlock = Util.SingletonMonoBehaviour<UserData>.Instance.aUnlockSpcharId.Contains( oChar.id );

      GameObject.Find( "/ui-canvas/menu/count/text" ).GetComponent<Text>().text = ( nIndex + 1 ) + " / " + Util.SingletonMonoBehaviour<Master>.Instance.SpcharUnlock.Count;

      GameObject goFind = GameObject.Find( "/char/char/p" );
      if ( goFind != null )
        Destroy( goFind );

      GameObject oFab = ( GameObject )Resources.Load( oChar.prefab );
      GameObject goInstns = UnityEngine.Object.Instantiate( oFab, new Vector3( 1920, 1024, 0 ), Quaternion.identity ) as GameObject;
      goInstns.transform.SetParent( GameObject.Find( "/char/char" ).transform );
      goInstns.name = "p";
      goInstns.transform.localPosition = new Vector3( 390f, 34f, 100f );
      goInstns.transform.localScale = new Vector3( 1.5f, 1.5f, 1f );
      Behalf oChr = goInstns.GetComponent<Behalf>();
      oChr.Init();
      oChr.animator.SetTrigger( "goto-idle" );

      GameObject.Find( "/char/effect_halo" ).transform.localScale = new Vector3( 0f, 0f, 1f );
      GameObject.Find( "/char/lock" ).GetComponent<SpriteRenderer>().DOFade( 0f, 0f );

      Util.Delegate.NoArg oNext;
      if ( bUnlock )
      {
        oPaperName.SetText( oChar.name );
        oPaperDesc.SetText( oChar.desc );

        oNext = () =>
        {
          GameObject.Find( "/char/effect_halo" ).transform.DOScale( 1f, 0.5f );
          goInstns.GetComponentInChildren<SpriteRenderer>().DOFade( 1, 0.5f ).OnComplete( () =>
          {
            cb();
          } );
        };
      }
      else
      {
        oPaperName.SetText( oChar.nameLock );
        oPaperDesc.SetText( oChar.descLock );

        oNext = () =>
        {
          goInstns.GetComponentInChildren<SpriteRenderer>().color = new Color( 0.2f, 0.2f, 0.2f, 0f );
          GameObject.Find( "/char/lock" ).GetComponent<SpriteRenderer>().DOFade( 1, 0.5f );
          goInstns.GetComponentInChildren<SpriteRenderer>().DOFade( 1, 0.5f ).OnComplete( () =>
          {
            cb();
          } );
        };
      }

      oPaperName.Show( 0.1f, 0.3f, () =>
       {
       } );
      oPaperDesc.Show( 0.3f, 0.3f, () =>
       {
       } );

      oNext();
    }
    private void Hide( Util.Delegate.NoArg cb )
    {
      var goFind = GameObject.Find( "/char/char/p" );

      GameObject.Find( "/char/lock" ).GetComponent<SpriteRenderer>().DOFade( 0f, 0.5f );
      GameObject.Find( "/char/effect_halo" ).transform.DOScale( 0f, 0.5f );
      goFind.GetComponentInChildren<SpriteRenderer>().DOFade( 0f, 0.5f ).OnComplete( () =>
      {
      } );

      oPaperName.Hide( 0.1f, 0.3f, () =>
       {
       } );
      oPaperDesc.Hide( 0.3f, 0.3f, cb );
    }

    private void OnClickMove( int n )
    {
      nIndex += n;
      if ( nIndex < 0 )
        nIndex = Util.SingletonMonoBehaviour<Master>.Instance.SpcharUnlock.Count - 1;
      else if ( nIndex >= Util.SingletonMonoBehaviour<Master>.Instance.SpcharUnlock.Count )
        nIndex = 0;

      oBF_p.interactable = false;
      oBF_m.interactable = false;

      Hide( () =>
       {
         Show( () =>
          {
            oBF_p.interactable = true;
            oBF_m.interactable = true;
          } );
       } );
    }
    public void OnClickMoveM()
    {
      OnClickMove( -1 );
    }
    public void OnClickMoveP()
    {
      OnClickMove( 1 );
    }
  }
}

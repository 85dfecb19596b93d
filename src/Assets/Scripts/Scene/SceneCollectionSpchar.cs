/*
 * Pages through Master's SpcharUnlock list on the collection screen. Each character prefab is
 * shown with its name and description, or as a dark figure with a lock sprite and lock texts when
 * UserData has not unlocked it. Start shows the title paper and then the first entry. Each page
 * change runs Hide, then Show, with both buttons disabled until Show's figure fade completes.
 */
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
    [System.NonSerialized] private Button oButtonP;
    [System.NonSerialized] private Button oButtonM;
    [System.NonSerialized] private Paper oPaperName;
    [System.NonSerialized] private Paper oPaperDesc;
    /// <summary>
    /// Position in SpcharUnlock; it starts at 0 and wraps at both ends.
    /// </summary>
    [System.NonSerialized] private int nIndex;

    // ====================
    // Unity側の制御
    // ====================
    void Start()
    {
      // The singleton must exist before StartScene and the Sound, Master and UserData calls below
      // use it.
      Gm.GMSingleton.CreateIfNotExists();
      StartScene();

      // BGM
      Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM( "bgm002" );

      // メニュー左
      GameObject.Find( "/ui-canvas/menu-left" ).GetComponent<MenuLeft>().SetActive( "collection" );

      // ボタン
      oButtonP = GameObject.Find( "/ui-canvas/menu/button-p" ).GetComponent<Button>();
      oButtonM = GameObject.Find( "/ui-canvas/menu/button-m" ).GetComponent<Button>();

      oButtonP.interactable = false;
      oButtonM.interactable = false;

      // 画面を作成
      Paper oPTitle = GameObject.Find( "/ui-canvas/paper/title" ).GetComponent<Paper>();
      oPaperName = GameObject.Find( "/ui-canvas/paper/name" ).GetComponent<Paper>();
      oPaperDesc = GameObject.Find( "/ui-canvas/paper/desc" ).GetComponent<Paper>();

      // The halo is shrunk and the lock made transparent at once, so neither shows before Show
      // chooses which to fade in.
      GameObject.Find( "/char/effect_halo" ).transform.localScale = new Vector3( 0f, 0f, 1f );
      GameObject.Find( "/char/lock" ).GetComponent<SpriteRenderer>().DOFade( 0f, 0f );

      // 表示
      oPTitle.Show( 0.5f, 0.5f, () =>
       {
         Show( () =>
          {
            oButtonP.interactable = true;
            oButtonM.interactable = true;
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

      // The counter is 1-based: index 0 of 12 entries shows 1 / 12.
      GameObject.Find( "/ui-canvas/menu/count/text" ).GetComponent<Text>().text = ( nIndex + 1 ) + " / " + Util.SingletonMonoBehaviour<Master>.Instance.SpcharUnlock.Count;

      // The previous character, named p under /char/char, is destroyed before the next one is
      // created with the same name.
      GameObject goFind = GameObject.Find( "/char/char/p" );
      if ( goFind != null )
        Destroy( goFind );

      GameObject oFab = ( GameObject )Resources.Load( oChar.prefab );
      GameObject goInstance = UnityEngine.Object.Instantiate( oFab, new Vector3( 1920, 1024, 0 ), Quaternion.identity );
      goInstance.transform.SetParent( GameObject.Find( "/char/char" ).transform );
      goInstance.name = "p";
      // The spawn position is replaced right after parenting by this local position.
      goInstance.transform.localPosition = new Vector3( 390f, 34f, 100f );
      goInstance.transform.localScale = new Vector3( 1.5f, 1.5f, 1f );
      Behalf oChr = goInstance.GetComponent<Behalf>();
      oChr.Init();
      oChr.animator.SetTrigger( "goto-idle" );

      GameObject.Find( "/char/effect_halo" ).transform.localScale = new Vector3( 0f, 0f, 1f );
      GameObject.Find( "/char/lock" ).GetComponent<SpriteRenderer>().DOFade( 0f, 0f );

      Util.Delegate.NoArg oNext;
      // Unlocked entries show the real texts and fade in the halo with the figure; locked entries
      // show the lock texts, a dark grey figure and the lock sprite.
      if ( bUnlock )
      {
        oPaperName.SetText( oChar.name );
        oPaperDesc.SetText( oChar.desc );

        oNext = () =>
        {
          GameObject.Find( "/char/effect_halo" ).transform.DOScale( 1f, 0.5f );
          // Only the figure's fade calls cb, so the buttons return once the figure reaches full
          // opacity.
          goInstance.GetComponentInChildren<SpriteRenderer>().DOFade( 1, 0.5f ).OnComplete( () =>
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
          // The figure is tinted dark grey with alpha 0, so the locked figure fades in as a dark
          // shape.
          goInstance.GetComponentInChildren<SpriteRenderer>().color = new Color( 0.2f, 0.2f, 0.2f, 0f );
          GameObject.Find( "/char/lock" ).GetComponent<SpriteRenderer>().DOFade( 1, 0.5f );
          goInstance.GetComponentInChildren<SpriteRenderer>().DOFade( 1, 0.5f ).OnComplete( () =>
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
    /// <summary>
    /// Hide relies on the p object made by Show and passes cb to the description paper, so the next
    /// step starts when that paper finishes hiding.
    /// </summary>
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
      // Wrap-around with 12 entries: moving -1 from 0 gives 11, and moving +1 from 11 gives 0.
      nIndex += n;
      if ( nIndex < 0 )
        nIndex = Util.SingletonMonoBehaviour<Master>.Instance.SpcharUnlock.Count - 1;
      else if ( nIndex >= Util.SingletonMonoBehaviour<Master>.Instance.SpcharUnlock.Count )
        nIndex = 0;

      oButtonP.interactable = false;
      oButtonM.interactable = false;

      Hide( () =>
       {
         Show( () =>
          {
            oButtonP.interactable = true;
            oButtonM.interactable = true;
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

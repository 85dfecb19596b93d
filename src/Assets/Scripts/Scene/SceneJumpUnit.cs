/*
 * Runs the unit selection screen. Start recomputes every character, fills one card per roster
 * character up to UNIT_MAX with name, level/potential, PP, MP and an idle character figure, and
 * hides the offer panel when the roster is not empty. It then reveals the title and the filled
 * cards in a staggered sequence. Each card button selects its roster index as the current
 * character, resets the jump parameters and loads the jump scene.
 */
using UnityEngine;

namespace MbScene
{

  /**
  * シーンジャンプユニットクラス

  * @classname SceneJumpUnit
  * @namespace MbScene
  * @extends SceneBase
  **/
  [System.Serializable]
  public class SceneJumpUnit : SceneBase
  {

    /**
    * 開始
    **/
    void Start()
    {
      Gm.GMSingleton.CreateIfNotExists();
      this.StartScene();

      Util.SingletonMonoBehaviour<Sound>.Instance.PlayBGM("bgm002");

      Game.Character.RefreshAll();

      //表示演出--------
      TallaVik.Paper oPaperTitle = GameObject.Find("/ui-canvas/paper/title").GetComponent<TallaVik.Paper>();
      // Cards are found by name as unit01, unit02 and so on, which matches this path pattern for
      // up to nine units.
      TallaVik.Paper[] aPaperUnit = new TallaVik.Paper[ Game.Param.UNIT_MAX ];
      GameObject[] aGoUnit = new GameObject[ Game.Param.UNIT_MAX ];
      for(int i=0; i<Game.Param.UNIT_MAX; i++)
      {
        aGoUnit[i] = GameObject.Find("/ui-canvas/paper/unit0" + (i+1));
        aPaperUnit[i] = aGoUnit[i].GetComponent<TallaVik.Paper>();
      }
      GameObject goOffer = GameObject.Find("/ui-canvas/paper/offer");
      //----------------

      int nLastMotionIndex = -1;

      if(Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count != 0)
      {
        goOffer.SetActive( false );
        // Stops at whichever is smaller, UNIT_MAX or the roster size, so extra characters get no
        // card.
        for(int i=0; i<Game.Param.UNIT_MAX && i<Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count; i++)
        {
          Game.Character oChara = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[i];
          aGoUnit[i].transform.Find("text-name").gameObject.GetComponent<UnityEngine.UI.Text>().text = oChara.Name;
          aGoUnit[i].transform.Find("param-lv/value").gameObject.GetComponent<UnityEngine.UI.Text>().text = oChara.Lv + "/" + oChara.Potential.val;
          aGoUnit[i].transform.Find("param-pp/value").gameObject.GetComponent<UnityEngine.UI.Text>().text = oChara.PP.valD.ToString();
          aGoUnit[i].transform.Find("param-mp/value").gameObject.GetComponent<UnityEngine.UI.Text>().text = oChara.MP.valD.ToString();

          GameObject goPrefab = (GameObject)Resources.Load( oChara.Prefab );
          GameObject goCurrent = GameObject.Instantiate( goPrefab, new Vector3(0, 0, 0), Quaternion.identity );
          goCurrent.transform.SetParent( aGoUnit[i].transform.Find("char").transform );
          goCurrent.transform.localPosition = new Vector3(0, -180, 0);
          goCurrent.transform.localScale = new Vector3(1, 1, 1);

          MbStaging.Behalf behalf = goCurrent.GetComponent<MbStaging.Behalf>();
          behalf.Init();
          behalf.animator.SetTrigger( "goto-idle" );

          // The figure is drawn only inside the card's sprite mask, which keeps it within the card
          // frame.
          goCurrent.transform.Find("img").gameObject.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

          nLastMotionIndex = i;
        }
      }

      //表示演出--------
      oPaperTitle.Show( 0.5f, 0.5f, ()=>{} );
      // With an empty roster nLastMotionIndex stays -1, so only the title is revealed. Otherwise
      // card i appears 0.7 + 0.2·i seconds in.
      for(int i=0; i<=nLastMotionIndex; i++)
      {
        aPaperUnit[i].Show( 0.7f + (i * 0.2f), 0.5f, ()=>{} );
      }
      //----------------
    }

    void Update()
    {
    }

    //クリック時処理
    void OnClickUnit( int n )
    {
      // Clicks on an empty card slot are ignored, because the index must exist in the roster.
      if( n < Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count )
      {
        Util.SingletonMonoBehaviour<UserData>.Instance.nCurrenChara = n;

        Game.Jump.InitParam();

        ChangeScene("Resources/scene/jump");
      }
    }

    /**
    * メニューボタン(ユニット1)クリック
    **/
    public void OnClickUnit01() { this.OnClickUnit(0); }

    /**
    * メニューボタン(ユニット2)クリック
    **/
    public void OnClickUnit02() { this.OnClickUnit(1); }

    /**
    * メニューボタン(ユニット3)クリック
    **/
    public void OnClickUnit03() { this.OnClickUnit(2); }

    /**
    * メニューボタン(ユニット4)クリック
    **/
    public void OnClickUnit04() { this.OnClickUnit(3); }

    /**
    * メニューボタン(ユニット5)クリック
    **/
    public void OnClickUnit05() { this.OnClickUnit(4); }

  }
}

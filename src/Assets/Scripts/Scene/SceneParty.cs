/*
 * Fills the party screen from UserData's characters. Each used unit paper gets a character's name,
 * level over potential, PP and MP, and the unused papers are switched off. The title and units are
 * then shown. A unit press stores its index in UserData and moves to the unit detail scene; the
 * offer button moves to the offer scene.
 */
using UnityEngine;
using TallaVik;
using Game;
using UnityEngine.UI;

namespace MbScene
{
  [System.Serializable]
  public class SceneParty : SceneBase
  {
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
      GameObject.Find( "/ui-canvas/menu-left" ).GetComponent<MenuLeft>().SetActive( "party" );

      // 画面を作成
      Paper oPTitle = GameObject.Find( "/ui-canvas/paper/title" ).GetComponent<Paper>();
      var aCharacter = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter;
      Paper[] aPUnit = new Paper[ Param.UNIT_MAX ];
      for ( int i = 0; i < Param.UNIT_MAX; i++ )
      {
        GameObject goUnit = GameObject.Find( "/ui-canvas/paper/unit0" + ( i + 1 ) );
        aPUnit[i] = goUnit.GetComponent<Paper>();
        // Papers past the last character are deactivated: with two characters, unit03 onward are
        // hidden.
        if ( i >= aCharacter.Count )
        {
          goUnit.SetActive( false );
          continue;
        }
        Character oChara = aCharacter[i];
        goUnit.transform.Find( "text-name" ).GetComponent<Text>().text = oChara.Name;
        goUnit.transform.Find( "param-lv/value" ).GetComponent<Text>().text = oChara.Lv + "/" + oChara.Potential.val;
        goUnit.transform.Find( "param-pp/value" ).GetComponent<Text>().text = oChara.PP.valD.ToString();
        goUnit.transform.Find( "param-mp/value" ).GetComponent<Text>().text = oChara.MP.valD.ToString();
      }

      // 表示
      oPTitle.Show( 0.5f, 0.5f, () => { } );
      // The first Show argument steps up by 0.2 per unit (0.7, 0.9, 1.1 …) after the title's 0.5;
      // deactivated papers are skipped.
      for ( int i = 0; i < Param.UNIT_MAX && i < aCharacter.Count; i++ )
        aPUnit[i].Show( 0.7f + ( i * 0.2f ), 0.5f, () => { } );
    }
    void Update()
    {
    }

    // ====================
    // コールバック
    // ====================
    // ユニットクリック: 詳細へ
    private void OnClickUnit( int n )
    {
      // A press on a unit with no character behind it is ignored.
      if ( n >= Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter.Count )
        return;

      // The index goes into UserData, which lives on the singleton kept across scenes, before the
      // scene change.
      Util.SingletonMonoBehaviour<UserData>.Instance.nCharaIndexDetail = n;
      ChangeScene( "Resources/scene/party-unit" );
    }
    /// <summary>
    /// These fixed-index wrappers give the buttons handlers without arguments, mapping 01 to 05
    /// onto indexes 0 to 4.
    /// </summary>
    public void OnClickUnit01() { OnClickUnit( 0 ); }
    public void OnClickUnit02() { OnClickUnit( 1 ); }
    public void OnClickUnit03() { OnClickUnit( 2 ); }
    public void OnClickUnit04() { OnClickUnit( 3 ); }
    public void OnClickUnit05() { OnClickUnit( 4 ); }

    // メニュー/「求人を出す」ボタンクリック
    public void OnClickOffer()
    {
      ChangeScene( "Resources/scene/party-offer" );
    }
  }
}

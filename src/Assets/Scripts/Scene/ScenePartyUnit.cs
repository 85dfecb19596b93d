/*
 * Shows the hired unit at UserData.nCharaIndexDetail: name, level over potential, exp, PP, MP and
 * one line per skill, on three papers shown in turn. The unit can be dismissed after a
 * confirmation dialog, or the player can go back to the party scene.
 */
using UnityEngine;
using TallaVik;
using Game;
using UnityEngine.UI;

namespace MbScene
{
  [System.Serializable]
  public class ScenePartyUnit : SceneBase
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

      // 対象のユニット
      UserData oUD = Util.SingletonMonoBehaviour<UserData>.Instance;
      // nCharaIndexDetail must be inside aCharacter before this scene loads. The offer scene sets
      // it to the last index.
      Character oChara = oUD.aCharacter[oUD.nCharaIndexDetail];

      // 画面を作成
      Paper oPTitle = GameObject.Find( "/ui-canvas/paper/title" ).GetComponent<Paper>();
      GameObject goUnit = GameObject.Find( "/ui-canvas/paper/unit" );
      Paper oPSkill = GameObject.Find( "/ui-canvas/paper/skill" ).GetComponent<Paper>();
      goUnit.transform.Find( "text-name" ).GetComponent<Text>().text = oChara.Name;
      // This is written as level/potential, for example 3/10.
      goUnit.transform.Find( "param-lv/value" ).GetComponent<Text>().text = oChara.Lv + "/" + oChara.Potential.val;
      goUnit.transform.Find( "param-exp/value" ).GetComponent<Text>().text = oChara.Exp.ToString();
      goUnit.transform.Find( "param-pp/value" ).GetComponent<Text>().text = oChara.PP.valD.ToString();
      goUnit.transform.Find( "param-mp/value" ).GetComponent<Text>().text = oChara.MP.valD.ToString();
      string sSkill = string.Empty;
      // Skill lines are joined with newlines and nothing comes before the first: two skills give
      // "A\nB".
      foreach ( SkillCount oSC in oChara.SkillCount )
        sSkill += ( sSkill.Length == 0 ? "" : "\n" ) + oSC.GetOnelineStatus();
      oPSkill.SetText( sSkill );

      // 表示
      oPTitle.Show( 0.5f, 0.5f, () => { } );
      goUnit.GetComponent<Paper>().Show( 0.7f, 0.5f, () => { } );
      oPSkill.Show( 0.9f, 0.5f, () => { } );
    }
    void Update()
    {
    }

    // ====================
    // コールバック
    // ====================
    // メニュー/「解雇」ボタンクリック
    public void OnClickLost()
    {
      // The index is read once, before the dialog opens, so the OK callback removes the same unit
      // that the dialog names.
      int n = Util.SingletonMonoBehaviour<UserData>.Instance.nCharaIndexDetail;
      string sName = Util.SingletonMonoBehaviour<UserData>.Instance.aCharacter[n].Name;
      Util.SingletonMonoBehaviour<ModalDialog>.Instance.Setup(
       "解雇の確認",
       "「" + sName + "」を解雇します。元には戻せません。",
       "OK",
       "キャンセル",
       () =>
       {
         // This runs only on OK: the buttons stop taking touches, the unit at n is removed and the
         // party scene loads. Cancel passes null and changes nothing.
         GameObject.Find( "/ui-canvas/menu/button-lost" ).GetComponent<ButtonFlower>().SetTouchAction( false );
         GameObject.Find( "/ui-canvas/menu/button-back" ).GetComponent<ButtonFlower>().SetTouchAction( false );
         Character.LostCharAt( n );
         ChangeScene( "Resources/scene/party" );
       },
       null ).Show();
    }

    // メニュー/「戻る」ボタンクリック
    public void OnClickBack()
    {
      ChangeScene( "Resources/scene/party" );
    }
  }
}

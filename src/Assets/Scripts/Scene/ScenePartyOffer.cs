/*
 * Runs the hiring screen. Start calls Gm.GMSingleton.CreateIfNotExists, plays the party music,
 * marks the party entry on the left menu, caches the name field and the two sex toggles, writes
 * the current money and shows four papers in turn. The auto button fills the field and toggles
 * from a random default character. The OK button checks the input against UserData and the master
 * data. When every check passes, it charges the fee, adds the new Character, refreshes all
 * characters, stores the new unit's index and loads the unit detail scene, which reads that index.
 */
using UnityEngine;
using TallaVik;
using Game;
using UnityEngine.UI;

namespace MbScene
{
  [System.Serializable]
  public class ScenePartyOffer : SceneBase
  {
    /// <summary>
    /// These are cached in Start, and both click handlers use them, so Start must have run before
    /// any click.
    /// </summary>
    [System.NonSerialized] private InputField oInputName;
    [System.NonSerialized] private Toggle oToggleMale;
    [System.NonSerialized] private Toggle oToggleFemale;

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

      // 入力
      oInputName = GameObject.Find( "/ui-canvas/paper/name/input" ).GetComponent<InputField>();
      oToggleMale = GameObject.Find( "/ui-canvas/paper/sex/toggle-male" ).GetComponent<Toggle>();
      oToggleFemale = GameObject.Find( "/ui-canvas/paper/sex/toggle-female" ).GetComponent<Toggle>();

      // 画面を作成
      Paper oPTitle = GameObject.Find( "/ui-canvas/paper/title" ).GetComponent<Paper>();
      Paper oPMoney = GameObject.Find( "/ui-canvas/paper/money" ).GetComponent<Paper>();
      Paper oPName = GameObject.Find( "/ui-canvas/paper/name" ).GetComponent<Paper>();
      Paper oPSex = GameObject.Find( "/ui-canvas/paper/sex" ).GetComponent<Paper>();
      // The money is written with thousands grouped: 12345 shows as 12,345 under a culture that
      // groups with commas.
      oPMoney.SetText( string.Format( "{0:#,0} オース", Util.SingletonMonoBehaviour<UserData>.Instance.nMoney ) );

      // 表示
      oPTitle.Show( 0.5f, 0.5f, () => { } );
      // The first argument grows 0.5, 0.7, 0.9, 1.1 down the page. The completion callbacks do
      // nothing.
      oPMoney.Show( 0.7f, 0.5f, () => { } );
      oPName.Show( 0.9f, 0.5f, () => { } );
      oPSex.Show( 1.1f, 0.5f, () => { } );
    }
    void Update()
    {
    }

    // ====================
    // 制御
    // ====================
    private void Warn( string sText )
    {
      Util.SingletonMonoBehaviour<ModalDialog>.Instance.Setup( "警告", sText, "OK", null, null ).Show();
    }

    // ====================
    // コールバック
    // ====================
    // メニュー/「おまかせ入力」ボタンクリック
    public void OnClickAuto()
    {
      DataMaster.DefaultCharacter oDefChar = Character.GetCharNameRandom();
      oInputName.text = oDefChar.name;
      // Any value other than "female" selects male. Both toggles are then set explicitly, so
      // exactly one is on whether or not they share a ToggleGroup.
      bool bFemale = oDefChar.sex == "female";
      ( bFemale ? oToggleFemale : oToggleMale ).isOn = true;
      ( bFemale ? oToggleMale : oToggleFemale ).isOn = false;
    }

    // メニュー/「OK」ボタンクリック: 雇う
    public void OnClickOK()
    {
      UserData oUD = Util.SingletonMonoBehaviour<UserData>.Instance;
      string sName = oInputName.text.Trim();
      // With neither toggle on, the unit is hired as male.
      string sSex = oToggleFemale.isOn ? "female" : "male";

      // Length counts UTF-16 chars after trimming. A blank or whitespace-only name gives 0 and is
      // refused, and nine characters is too many.
      if ( sName.Length == 0 || sName.Length > 8 )
      {
        Warn( "名前は1～8文字で入力してください。" );
        return;
      }
      // The checks run in this order. The first one that fails warns and returns, so nothing is
      // charged or added until all of them pass.
      if ( oUD.aCharacter.Count >= Param.UNIT_MAX )
      {
        Warn( "ユニットは" + Param.UNIT_MAX + "人までしか雇えません。" );
        return;
      }
      if ( oUD.nMoney < Param.MONEY_OFFER )
      {
        // The warning names the shortfall: with nMoney 300 and a fee of 1000, it would show 700.
        Warn( "求人を出すには" + string.Format( "{0:#,0} オース", Param.MONEY_OFFER - oUD.nMoney ) + "足りません。" );
        return;
      }
      // Names are compared with ordinal ==, so names that differ only in case or width are not
      // duplicates.
      if ( oUD.aCharacter.Exists( c => c.Name == sName ) )
      {
        Warn( "「" + sName + "」はすでにパーティにいます。別の名前にしてください。" );
        return;
      }
      // A name in the master's special-character set is refused until UserData holds the unlock id
      // "spchar-" plus that name.
      if ( Util.SingletonMonoBehaviour<Master>.Instance.SPChar.Contains( sName ) && !oUD.aUnlockSpcharId.Contains( "spchar-" + sName ) )
      {
        Warn( "「" + sName + "」という名前はまだ使えません。" );
        return;
      }

      // 雇う（確認なし: チュートリアルはそのまま詳細画面を待つ）
      GameObject.Find( "/ui-canvas/menu/button-ok" ).GetComponent<ButtonFlower>().SetTouchAction( false );
      GameObject.Find( "/ui-canvas/menu/button-auto" ).GetComponent<ButtonFlower>().SetTouchAction( false );
      oUD.nMoney -= Param.MONEY_OFFER;
      oUD.aCharacter.Add( Character.Create( sName, sSex ) );
      // RefreshAll runs after the Add, so the new unit is included when party skills and equipment
      // are applied.
      Character.RefreshAll();
      // The new unit is last in aCharacter, so Count - 1 is its index. ScenePartyUnit reads this
      // index to show the unit.
      oUD.nCharaIndexDetail = oUD.aCharacter.Count - 1;
      Util.SingletonMonoBehaviour<Sound>.Instance.Play( "se015" );
      ChangeScene( "Resources/scene/party-unit" );
    }
  }
}

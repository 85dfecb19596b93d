/*
 * Plays the epilogue as typewriter text. After a one second delay, Next reveals the current line
 * one character every 0.05 seconds with a sound, then enables the button. Each click either types
 * the following line after 0.5 seconds or, once every line has been shown, sets UserData.bEpilogue
 * and changes to the jump-result scene.
 */
using UnityEngine;
using System.Collections.Generic;
using TallaVik;
using Game;
using UnityEngine.UI;
using DG.Tweening;

namespace MbScene
{
  [System.Serializable]
  public class SceneEtcEpilogue : SceneBase
  {
    [System.NonSerialized] private int nIndex;
    /// <summary>
    /// nIndex is the current line in aText, and nIndex02 is the index of the last character
    /// revealed in it.
    /// </summary>
    [System.NonSerialized] private int nIndex02;

    void Start()
    {
      Gm.GMSingleton.CreateIfNotExists();
      StartScene();

      // BGM
      Util.SingletonMonoBehaviour<Sound>.Instance.StopBGM();

      // 画面を作成
      ButtonFlower oButton = GameObject.Find( "/ui-canvas/menu/button" ).GetComponent<ButtonFlower>();
      // The button stays disabled while text is typing and is re-enabled only when a line
      // finishes.
      oButton.SetTouchAction( false );

      // テキストリスト作成
      aText.Add( "アビスの奥から戻った\n探窟家の遺体には手紙が挟まっていた" );
      aText.Add( "「深界七層への到着\nおめでとうございます」" );
      aText.Add( "「斬新な手法で急速に力をつけ、\n此処まで来れたことは称賛に値します」" );
      aText.Add( "「ですが、あなた方は少し急ぎすぎました」" );
      aText.Add( "「これ以上の深度に挑むことは、\nいかに強力な遺物で武装していても\n即ち死であると承知おき下さい」" );
      aText.Add( "「それでもあなた方は\n跳躍を止めないかもしれませんね」" );
      aText.Add( "「それもまたいいでしょう\nそれではまた、アビスの底で」" );
      aText.Add( "ゲームオーバー" );

      // 表示
      var oSeq = DOTween.Sequence();
      oSeq.AppendInterval( 1f );
      oSeq.AppendCallback( () =>
      {
        Next();
      } );
      oSeq.Play();
    }
    void Update()
    {
    }

    // ====================
    // コールバック
    // ====================
    [System.NonSerialized] List<string> aText = new List<string>(); // テキスト
    void Next()
    {
      ButtonFlower oButton = GameObject.Find( "/ui-canvas/menu/button" ).GetComponent<ButtonFlower>();
      oButton.SetTouchAction( false );

      var oSeq = DOTween.Sequence();
      oSeq.AppendInterval( 0.05f );
      oSeq.AppendCallback( () =>
      {
        var strText = string.Empty;
        for ( var i = 0; i < aText[nIndex].Length; i++ )
        {
          var s = aText[nIndex][i].ToString();
          strText += s == "\n" ? "\n" : i <= nIndex02 ? s : "　";
        }
        GameObject.Find( "/ui-canvas/text/main" ).GetComponent<Text>().text = strText;
        Util.SingletonMonoBehaviour<Sound>.Instance.Play( "se002" );

        nIndex02++;
        // The last tick shows the whole line and advances to the next line; after the final line
        // the button label becomes OK.
        if ( aText[nIndex].Length <= nIndex02 )
        {
          oButton.SetTouchAction( true );
          nIndex++;
          nIndex02 = 0;

          if ( nIndex >= aText.Count )
            oButton.text = "OK";
        }
        else
          oSeq.Restart();
      } );
      oSeq.Play();
    }

    public void OnClickOK()
    {
      // Reaching aText.Count means every line has been typed.
      if ( nIndex >= aText.Count )
      {
        ButtonFlower oButton = GameObject.Find( "/ui-canvas/menu/button" ).GetComponent<ButtonFlower>();
        oButton.SetTouchAction( false );

        Util.SingletonMonoBehaviour<UserData>.Instance.bEpilogue = true;
        ChangeScene( "Resources/scene/jump-result" );
      }
      else
      {
        GameObject.Find( "/ui-canvas/menu/button" ).GetComponent<ButtonFlower>().SetTouchAction( false );
        var oSeq = DOTween.Sequence();
        oSeq.AppendInterval( 0.5f );
        oSeq.AppendCallback( () =>
        {
          Next();
        } );
        oSeq.Play();
      }
    }
  }
}

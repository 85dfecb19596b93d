/*
 * Plays the prologue's eight lines of text. Each line is typed one character per 0.05-second step,
 * with a sound on each step. The button is locked while a line types and unlocked at its end, and
 * each OK press types the next line. After the last line the button reads OK, and a press records
 * the prologue as seen, moves to the menu scene and starts the tutorial.
 */
using DG.Tweening;
using TallaVik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MbScene
{
	[System.Serializable]
	public class SceneEtcPrologue : SceneBase
	{
		[System.NonSerialized]
		int nIndex = 0;
		[System.NonSerialized]
		int nIndex02 = 0;
		[System.NonSerialized]
		List<string> aText = new List<string>();

		// Start is called before the first frame update
		void Start() {
			Gm.GMSingleton.CreateIfNotExists();
			StartScene();
			Util.SingletonMonoBehaviour<Sound>.Instance.StopBGM();

			// ボタン操作を無効
			GameObject goButton = GameObject.Find("/ui-canvas/menu/button");
			goButton.GetComponent<ButtonFlower>().SetTouchAction(false);

			// 文章を追加
			aText.Add("これまで幾多の探窟家たちを\n飲み込んできたアビスへの挑戦に\n新たな手法が開発された！");
			aText.Add("それは『バンジージャンプ』！");
			aText.Add("決して切れないゴムを足にくくりつけ\n穴の中心からジャンプ！");
			aText.Add("あまたの危険をすっ飛ばして目的層に到達！\n貴重な遺物を素早く回収し！\nアビスの呪いも追いつけぬ勢いで帰還！");
			aText.Add("そんな爆速探窟に挑むのは\n『流れ者』の君だ！");
			aText.Add("新たに組織した『跳躍する探窟家組合』に\n命知らずを集め\nジャンプでアビスに挑むのだ！");
			aText.Add("目指せ一獲千金！\n何があっても自己責任！");
			aText.Add("グッドラック！ストレンジャー！");


			// 演出終了後に実行
			Sequence seq = DOTween.Sequence();
			seq.AppendInterval( 1.0f );
			seq.AppendCallback( () => {
				Next();
			} );
			seq.Play();
		}

		// Update is called once per frame
		void Update() {
		}

		//! 進行
		private void Next() {
			// ボタン操作を無効
			GameObject goButton = GameObject.Find("/ui-canvas/menu/button");
			goButton.GetComponent<ButtonFlower>().SetTouchAction(false);

			// 演出予約
			Sequence seq = DOTween.Sequence();
			seq.AppendInterval( 0.05f );
			seq.AppendCallback( () => {
				
				// テキスト表示
				string sText = string.Empty;
				for( int i=0; i<aText[nIndex].Length; i++ ) {
					string sTemp = aText[nIndex][i].ToString();
					sText += ((sTemp == "\n") ? "\n" : ((i <= nIndex02) ? sTemp : "　") );
				}
				GameObject goText = GameObject.Find("/ui-canvas/text/main");
				goText.GetComponent<Text>().text = sText;
				Util.SingletonMonoBehaviour<Sound>.Instance.Play("se002");
				// nIndex02 counts newlines too, so a newline step reveals nothing new but still
				// plays the sound.
				nIndex02++;

				if( aText[nIndex].Length <= nIndex02 ) {
					// ボタン操作を有効
					GameObject goButton = GameObject.Find("/ui-canvas/menu/button");
					goButton.GetComponent<ButtonFlower>().SetTouchAction(true);

					nIndex++;
					nIndex02 = 0;
					
					// 終了したら文字を変える
					if( nIndex >= aText.Count ) {
						goButton.GetComponent<ButtonFlower>().text = "OK";
					}
					
				} else {
					// Restart runs this same sequence again: another 0.05-second wait, then this
					// callback for the next character.
					seq.Restart( true, -1 );
				}
			} );
			seq.Play();
		}

		//! OK押下
		public void OnClickOK() {
			// nIndex reaches aText.Count only after Next has finished the last line.
			if( nIndex >= aText.Count ) {
				Util.SingletonMonoBehaviour<UserData>.Instance.bPrologue = true;
				// ボタン操作を無効
				GameObject goButton = GameObject.Find("/ui-canvas/menu/button");
				goButton.GetComponent<ButtonFlower>().SetTouchAction(false);
				ChangeScene( "Resources/scene/etc-menuonly" );

				// チュートリアル開始
				Util.SingletonMonoBehaviour<Tutorial>.Instance.Play();

			} else {
				// ボタン操作を無効
				GameObject.Find("/ui-canvas/menu/button").GetComponent<ButtonFlower>().SetTouchAction(false);

				// 演出終了後に実行
				Sequence seq = DOTween.Sequence();
				// Half a second passes before the next line starts typing.
				seq.AppendInterval( 0.5f );
				seq.AppendCallback( () => {
					Next();
				} );
				seq.Play();
			}
		}
	}
}

/*
 * Keeps the player's game state in one persistent singleton component and moves it to and from a
 * save file at a fixed storage path. Init is the entry point: it tries Load, and if no file exists
 * it fills the fields with a fresh-game set of defaults. Load writes the file's values into this
 * same instance and then lets each owned character rebuild itself. Save writes the whole instance
 * back, and DeleteSaveData removes the file and then reruns Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MbStaging;

//
// 現在のゲームのユーザーデータ
//
[Serializable]
public class UserData : Util.SingletonMonoBehaviour<UserData>
{
  //[アセットに保管されないデータ]
  // 処理中のシーンインスタンス
  public MbScene.SceneBase oScene;
  // タイトル状態か
  [NonSerialized] public bool bTitle = true;

  //[アセットに保管されるデータ]
  // 遷移中のシーン
  public string sScene = string.Empty;
  // ジャンプ中のイベントID
  public string sJumpEventId = string.Empty;
  // 所持しているキャラクター
  public List<Game.Character> aCharacter;
  // 選択中のキャラ
  public int nCurrenChara;
  // 選択中のキャラクター詳細
  public int nCharaIndexDetail;
  // ジャンパー所持装備
  public List<string> aJamperEquip;
  // アイテム所持状態
  public List<string> aItem;
  // 所持金
  public int nMoney;
  // 目標深さ
  public int nDepthTarget;
  // 到達深さ
  public int nDepthAllowed;
  // 死亡理由
  public string sCauseOfDeath = string.Empty;
  // 解析結果
  public string sGetAntiquityType = string.Empty;
  // ジャンプで取得したアイテムのid
  public string sGetAntiquityItemId = string.Empty;
  // 救助状態
  public int nJumpState;
  // ジャンプ地点の深さ
  public int nJumpDepth100;
  // 選択したトーテムポール
  public int nJumpSelectPlace;
  // アイテムランク所持データ
  public string[] aJumpAntiquityLank;

  // 解放された特殊キャラID一覧管理
  public List<string> aUnlockSpcharId;

  // ギャラリー探検
  public Game.Abyss   oAbyss;

  // ミュートON/OFF
  public bool bMute;

  // プロローグ表示済か
  public bool bPrologue;
  // エピローグ表示済か
  public bool bEpilogue;

  // チュートリアル進行度
  public int nTutorialState;

  public void Init()
  {
    // After a successful load, only the mute flag touches the engine; when it is off, the listener
    // volume is left as it was.
    if (Load())
    {
      if (bMute)
      {
        AudioListener.volume = 0f;
      }
    }
    else
    {
      // No save file: start a new game at the title scene with the starting money and a target and
      // reached depth of 1300.
      bTitle = true ;
      this.oScene = null;
      sScene = "Resources/scene/title";
      aCharacter = new List<Game.Character>();
      nCurrenChara = 0;
      aJamperEquip = new List<string>();
      aItem = new List<string>();
      nMoney = Game.Param.MONEY_START;
      nDepthTarget = 1300;
      nDepthAllowed = 1300;
      sCauseOfDeath = string.Empty;
      sGetAntiquityType = string.Empty;
      aUnlockSpcharId = new List<string>();
      oAbyss = null;
      bMute = false;
      AudioListener.volume = 1f;
      bPrologue = false;
      bEpilogue = false;
      nTutorialState = 0;
    }
  }

  //パスの定義
  [System.NonSerialized] readonly string PATH_PARTS_STRAGE = "storage/quarebex/userData.json";

  //
  //ゲーム終了時
  //
  public void OnApplicationQuit()
  {
  }

  //
  //保存
  //
  public void Save()
  {
    Util.PermanentData save = new Util.PermanentData(PATH_PARTS_STRAGE);
    save.Write<UserData>(this);
  }

  //
  //読み込み
  //
  public bool Load()
  {
    Util.PermanentData save = new Util.PermanentData(PATH_PARTS_STRAGE);
    // セーブデータが無ければ、重複上書きしない
    if (!save.IsExists())
    {
      return false;
    }
    else
    {
      // The values go into this existing instance rather than a new object, so other code holding
      // a reference to the singleton sees them.
      save.ReadOverwrite<UserData>(this);
      // プロパティはロード後に初期化してあげないといけない
      foreach (Game.Character c in this.aCharacter)
      {
        c.OnLoad();
      }
      return true;
    }
  }

  public bool IsExistsSaveData()
  {
    Util.PermanentData save = new Util.PermanentData(PATH_PARTS_STRAGE);
    return save.IsExists();
  }

  public void DeleteSaveData()
  {
    Util.PermanentData save = new Util.PermanentData(PATH_PARTS_STRAGE);
    save.Delete();
    // Init runs after the delete, so its Load attempt finds no file and the defaults branch
    // refills the fields.
    Init();
  }
}

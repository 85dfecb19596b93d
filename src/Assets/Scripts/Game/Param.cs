/*
 * Read-only static limits and settings shared by other classes: transition time, level range,
 * experience, depth, party size, money, equipment, jump interval, item and damage limits, and the
 * site address.
 */
using UnityEngine;

namespace Game
{
  public class Param
  {
    // トランジション時間
    static public readonly float TRANSITION_DURATION = 0.5f;

    // レベル関係
    static public readonly int LV_MIN = 1;
    /// <summary>
    /// LvStatus clamps levels to LV_MIN..LV_MAX but reaches nValMax at LV_TARGET, where its easing
    /// input is exactly 1.
    /// </summary>
    static public readonly int LV_TARGET = 15;
    static public readonly int LV_MAX = 100;

    // 経験値
    static public readonly int EXP_MIN = 0;
    static public readonly int EXP_MAX = 99999;

    // 深度
    static public readonly int DEPTH_MIN = 500;
    static public readonly int DEPTH_MAX = 20000;

    // キャラ最大数
    static public readonly int UNIT_MAX = 5;

    // 所持金
    static public readonly int MONEY_OFFER = 3000;
    static public readonly int MONEY_MIN = 0;
    static public readonly int MONEY_MAX = 1000000000;
    static public readonly int MONEY_START = 30000;

    // 装備数
    static public readonly int EQUIP_MAX = 6;

    // グループ内ジャンプで進む最大数
    static public readonly float JUMP_MOVE_INTERVAL = 0.5f;

    // アイテム数
    static public readonly int ITEM_MAX = 1000;

    // ダメージ
    static public readonly int DAMAGE_MIN = 0;
    static public readonly int DAMAGE_MAX = 9999;

    // サイトURL
    static public readonly string URL_SITE = "http://site.example/game/index.html";
  }
}

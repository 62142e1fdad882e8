/*
 * Describes one item row and the master table that holds item rows, keyed by the numeric value of
 * item_id. A row whose status is 0 counts as invalid, so a sync that delivers such a row removes
 * that item from the table.
 */
using System;

[Serializable]
public class ItemData : DataBase
{
    public enum ItemEffectType
    {
        NONE = 0,       // なし
        LIFE_RECOVERY,  // 体力回復
        GET_EXP,        // 経験値ＵＰ
        CONDITION_UP,   // 調子ＵＰ
        GAME_EXP_UP,    // 経験値2.5倍
        CONTINUE,       // コンティニュー
        MEGAPHONE,      // 応援メガホン
        MEDAL,          // ヒーローメダル
        /// <summary>
        /// MIN and MAX are aliases that share the values of NONE (0) and MEDAL (7), so they mark
        /// the range rather than adding effects.
        /// </summary>
        MIN = NONE,
        MAX = MEDAL,
    }
    /// <summary>
    /// Values follow declaration order from NONE = 0, so RECOVERY_STAMINA is 1 and MEDAL is 10;
    /// inserting a member in the middle renumbers every member after it and changes their table
    /// keys.
    /// </summary>
    public enum ItemID
    {
        NONE = 0,
        RECOVERY_STAMINA,           // 【リカバリスタミナ】
        RECOVERY_CONDITION,         // 【リカバリコンディション】
        MATCH_PROTEST,              // 【抗議のプラカード】
        STRATEGY_BOARD_2,           // 【さくせんボード（２時間）】
        MURTON_NOTE50,              // 【50マートンノート】
        MURTON_NOTE100,             // 【100マートンノート】
        MURTON_NOTE200,             // 【200マートンノート】
        MURTON_NOTE300,             // 【300マートンノート】
        MEGAPHONE100,               // 【応援メガホン100】
        MEDAL,                      // 【ヒーローメダル】
        STRATEGY_BOARD_1_5,         // 【さくせんボード（１時間半）】
        STRATEGY_BOARD_3,           // 【さくせんボード（３時間）】
        BASE_RUNNING,               // 【走塁力】
        PRACTICE_SWING,             // 【素振り力】
        TOSS_BATTING,               // 【トス打撃力】
        IMAGE_TRAINING,             // 【イメージトレーニング力】
        TEE_BATTING,                // 【ティー打撃力】
        EXTRA_BASE_HIT_RARE,        // 【激レア長IN】
        FREE_BATTING,               // 【フリー打撃力】
        SEAT_BATTING,               // 【着座打撃力】
        SLOPE_DASH,                 // 【坂ダッシュ力】
        IRONMAN_MUSCLE_TRAINING,    // 【筋力トレーニング】
        IRONMAN_ESPECIALLY_STROKES, // 【特化ストローク】
        IRONMAN_GOMA_LINE,          // 【ゴマすりノック】
        IRONMAN_RELAY,              // 【連続リレー】
        MOUKODAMASHII,              // 【猛虎魂】
    }

    public ItemID item_id;
    public string item_name;
    public string item_detail;
    public string item_img;

    public int use_menu;
    public int use_prequest;
    public int use_preranking;
    public int use_game_over;
    
    public ItemEffectType effect_type;
    public float effect_value;

    public string dt_begin;
    public string dt_end;
    public int price;
    public int status;
    public string created;
    public string modified;

    /// <summary>
    /// The key is the enum's integer value, e.g. MURTON_NOTE100 gives 6.
    /// </summary>
    public override int GetPrimaryKey()
    {
        return (int)item_id;
    }

    public override bool IsValid()
    {
        return status != 0;
    }
}

/// <summary>
/// The GetName value names this master in the server request and, once hashed, sets its cache file
/// name in MasterDataBase.
/// </summary>
public class ItemMaster : MasterDataBase<ItemMaster, ItemData>
{
    public override string GetName()
    {
        return "items";
    }
}

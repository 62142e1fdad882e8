[System.Serializable]
public class StageMissionData : DataBase
{
    /// <summary>
    /// MissionId
    /// </summary>
    public int mission_id;

    /// <summary>
    /// ステージID
    /// </summary>
    public int stage_id;

    /// <summary>
    /// ミッション名称
    /// </summary>
    public string mission_name;

    /// <summary>
    /// 優先度
    /// </summary>
    public int priority;

    /// <summary>
    /// 必要度
    /// </summary>
    public int scalability;

    /// <summary>
    /// ミッションクリアのボーナスボール
    /// </summary>
    public int add_ball;

    /// <summary>
    /// 必須 1, オプション 2
    /// </summary>
    public MissionType necessity;

    /// <summary>
    /// ミッションのタイプ
    /// </summary>
    public Type mission_type;

    /// <summary>
    /// クリア条件の数値
    /// </summary>
    public int mission_value;

    /// <summary>
    /// ポジション
    /// </summary>
    public Target mission_target_id;

    /// <summary>
    /// ボーナス特殊アイテム用のボーナス経験値
    /// </summary>
    public int bonus_exp;

    /// <summary>
    /// ステータス
    /// </summary>
    public int status;

    /// <summary>
    /// created
    /// </summary>
    public string created;

    /// <summary>
    /// modified
    /// </summary>
    public string modified;

    // 必須種類
    public enum MissionType
    {
        /// <summary>
        /// メインミッション
        /// </summary>
        MAIN = 1,

        /// <summary>
        /// ボーナスミッション
        /// </summary>
        BONUS,
    }

    /// <summary>
    /// ミッションのタイプ
    /// </summary>
    public enum Type
    {
        NONE = 0,
        HIT = 1,
        TWO_BASE = 2,
        THREE_BASE = 3,
        HOMERUN = 4,
        SCORE = 5,
        STEAL = 6,
    }

    public enum Target
    {
        NONE = 0,
        LEFT = 1,
        CENTER = 2,
        RIGHT = 3,
    }

    public override int GetPrimaryKey()
    {
        return mission_id;
    }

    public override bool IsValid()
    {
        // Rows with status 0 are treated as disabled.
        return (status != 0);
    }

    /// <summary>
    /// ミッション対象文字列
    /// </summary>
    /// <returns></returns>
    public string GetMissionTargetName()
    {
        // NONE and unknown values give an empty string, so the text can be prefixed
        // unconditionally.
        switch( mission_target_id )
        {
            case Target.LEFT:
                return "レフト方向へ";

            case Target.CENTER:
                return "センター方向へ";

            case Target.RIGHT:
                return "ライト方向へ";

            default:
                return string.Empty;
        }
    }
}

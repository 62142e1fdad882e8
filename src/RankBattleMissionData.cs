[System.Serializable]
public class RankBattleMissionData : DataBase
{
    /// <summary>
    /// RankBattleMissionId
    /// </summary>
    public int rank_battle_mission_id;

    /// <summary>
    /// ランク戦ID
    /// </summary>
    public int rank_battle_id;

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
    /// ミッションのタイプ
    /// </summary>
    public Type mission_type;

    /// <summary>
    /// ポジション
    /// </summary>
    public int mission_target_id;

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

    /// <summary>
    /// 単位情報の取得
    /// </summary>
    /// <returns></returns>
    public string GetMissionTypeUnit()
    {
        // Score counts points, steals count times, every other type counts hits.
        if (mission_type == Type.SCORE)
        {
            return "点";
        }
        if (mission_type == Type.STEAL)
        {
            return "回";
        }
        return "本";
    }

    public override int GetPrimaryKey()
    {
        return rank_battle_mission_id;
    }

    /// <summary>
    /// Only status 1 counts as usable.
    /// </summary>
    public override bool IsValid()
    {
        return (this.status == 1);
    }
}

using System.Linq;

/// <summary>
/// ランク戦データ
/// </summary>
[System.Serializable]
public class RankBattleData : DataBase
{

    /// <summary>
    /// ランク戦ID
    /// </summary>
    public int rank_battle_id;

    /// <summary>
    /// ランク戦名称
    /// </summary>
    public string rank_battle_name;

    /// <summary>
    /// ランク戦タイプ
    /// </summary>
    public Type rank_battle_type;

    /// <summary>
    /// 説明文
    /// </summary>
    public string information;

    /// <summary>
    /// 挑戦チケット
    /// </summary>
    public string ticket;

    /// <summary>
    /// 報酬画像
    /// </summary>
    public string reward;

    /// <summary>
    /// カード枚数上限
    /// </summary>
    public int player_number;

    // アウト数上限
    public int out_limit;

    /// <summary>
    /// 投球数上限
    /// </summary>
    public int ball_limit;
    /// <summary>
    /// 初期ランナー有無
    /// </summary>
    public int init_runner;

    /// <summary>
    /// 連続攻撃連続回数
    /// </summary>
    public int situation_continuity;

    /// <summary>
    /// 表示開始時間
    /// </summary>
    public string dt_show_begin;
    /// <summary>
    /// 挑戦開始時間
    /// </summary>
    public string dt_begin;
    /// <summary>
    /// 挑戦終了時間
    /// </summary>
    public string dt_end;
    /// <summary>
    /// 表示終了時間
    /// </summary>
    public string dt_show_end;

    /// <summary>
    /// 画像パス
    /// </summary>
    public string rank_battle_img;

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
    /// 使用可能数
    /// </summary>
    public int available;

    /// <summary>
    /// ユーザー記録
    /// </summary>
    public UserRankBattleRecordData user_record;

    public enum Type
    {
        RANKING = 0, // ランキング投稿
        LADDER = 1, // ラダー戦
    }

    public override int GetPrimaryKey()
    {
        return rank_battle_id;
    }

    /// <summary>
    /// Only status 1 counts as usable; any other value is rejected.
    /// </summary>
    public override bool IsValid()
    {
        // 0:使用不可 1:使用可能
        return (this.status == 1);
    }

    /// <summary>
    /// Returns the first matching mission in table order, or null when the battle has none.
    /// </summary>
    public RankBattleMissionData GetMission()
    {
        return DataTableBase<RankBattleMissionMaster, RankBattleMissionData>.Instance.GetRankBattleMission(rank_battle_id).FirstOrDefault();
    }
}

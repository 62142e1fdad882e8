/// <summary>
/// ユーザーランク戦記録データ
/// </summary>
public class UserRankBattleRecordData : DataBase
{
    /// <summary>
    /// ユーザーID
    /// </summary>
    public int user_id;

    /// <summary>
    /// ランク戦ID
    /// </summary>
    public int rank_battle_id;

    /// <summary>
    /// 挑戦回数
    /// </summary>
    public int challenge_count;

    /// <summary>
    /// ベストスコア
    /// </summary>
    public int play_record_best;

    /// <summary>
    /// 合計スコア
    /// </summary>
    public int play_record_total;

    /// <summary>
    /// 最高順位
    /// </summary>
    public int best_ranking;

    /// <summary>
    /// 合計順位
    /// </summary>
    public int total_ranking;

    /// <summary>
    /// 賞与配布済みか
    /// </summary>
    public int prize_distributed;

    /// <summary>
    /// 使用カード
    /// </summary>
    public int player_id1;
    public int player_id2;
    public int player_id3;
    public int player_id4;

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
    /// ユーザー名
    /// </summary>
    public string user_name;

    public override int GetPrimaryKey()
    {
        // Composite key assumes rank_battle_id stays below 1000, e.g. user 7, battle 12 gives
        // 7012.
        return user_id * 1000 + rank_battle_id;
    }

    public override bool IsValid()
    {
        // 使用OK
        return status == 1;
    }
}

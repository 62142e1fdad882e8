/// <summary>
/// プレイヤーLvキャップ情報データ
/// card_rankに対応した最大値情報
/// </summary>
[System.Serializable]
public class LevelcapPatternData : DataBase
{
    /// <summary>
    /// キャップを上げる変数の種類
    /// 1：Lvキャップ
    /// 2：ミートキャップ
    /// 3：パワーキャップ
    /// 4：走力キャップ
    /// </summary>
    public int parameter_type;

    /// <summary>
    /// カードランク
    /// </summary>
    public int card_rank;

    /// <summary>
    /// Lv最大値
    /// </summary>
    public int max_level;

    /// <summary>
    /// 技術最大値
    /// </summary>
    public int technic_max;

    /// <summary>
    /// 力最大値
    /// </summary>
    public int power_max;

    /// <summary>
    /// 走力最大値
    /// </summary>
    public int run_max;
    /// <summary>
    /// created
    /// </summary>
    public string created;

    /// <summary>
    /// modified
    /// </summary>
    public string modified;

    /// <summary>
    /// Composite key assumes card_rank stays below 1000, e.g. type 1, rank 4 gives 1004.
    /// </summary>
    public override int GetPrimaryKey()
    {
        return parameter_type * 1000 + card_rank;
    }

    public override bool IsValid()
    {
        return true;
    }
}

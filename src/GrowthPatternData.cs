/// <summary>
/// プレイヤー成長パターンデータ
/// </summary>
[System.Serializable]
public class GrowthPatternData : DataBase
{
    /// <summary>
    /// レベルアップパターンID成長型ID
    /// </summary>
    public int levelup_pattern;

    /// <summary>
    /// プレイヤーLv
    /// </summary>
    public int player_level;

    /// <summary>
    /// 成長のために必要な経験値
    /// </summary>
    public int experience_point;

    /// <summary>
    /// 成長ポイント
    /// </summary>
    public int growth_point;

    /// <summary>
    /// created
    /// </summary>
    public string created;

    /// <summary>
    /// modified
    /// </summary>
    public string modified;

    public override int GetPrimaryKey()
    {
        // Composite key assumes player_level stays below 1000, e.g. pattern 2, level 15 gives
        // 2015.
        return levelup_pattern * 1000 + player_level;
    }

    public override bool IsValid()
    {
        return true;
    }
}

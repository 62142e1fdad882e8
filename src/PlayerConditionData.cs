/// <summary>
/// プレイヤーのコンディションデータ
/// </summary>
[System.Serializable]
public class PlayerConditionData : DataBase
{
    /// <summary>
    /// 最小スタミナ
    /// </summary>
    public int condition_min;

    /// <summary>
    /// 最大スタミナ
    /// </summary>
    public int condition_max;

    /// <summary>
    /// 表示ランク
    /// </summary>
    public string display_rank;

    /// <summary>
    /// 効果値
    /// </summary>
    public int effect_value;

    /// <summary>
    /// created
    /// </summary>
    public string created;

    /// <summary>
    /// modified
    /// </summary>
    public string modified;

    /// <summary>
    /// The lower bound doubles as key, so two bands cannot share condition_min.
    /// </summary>
    public override int GetPrimaryKey()
    {
        return condition_min;
    }

    public override bool IsValid()
    {
        return true;
    }
}

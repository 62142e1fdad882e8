[System.Serializable]
public class PlayerSkillData : DataBase
{
    /// <summary>
    /// id
    /// </summary>
    public int player_id;

    /// <summary>
    /// player_skill
    /// </summary>
    public int skill_id;

    /// <summary>
    /// 初期値
    /// </summary>
    public int skill_level_initial;

    /// <summary>
    /// 最大スキルレベル（限界突破可能）
    /// </summary>
    public int skill_level_max;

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

    public override int GetPrimaryKey()
    {
        // Composite key assumes skill_id stays below 1000, e.g. player 12, skill 34 gives 12034.
        return player_id * 1000 + skill_id;
    }

    public override bool IsValid()
    {
        return true;
    }
}

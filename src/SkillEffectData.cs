[System.Serializable]
public class SkillEffectData : DataBase
{
    /// <summary>
    /// id
    /// </summary>
    public int skill_effect_id;

    /// <summary>
    /// skill_id
    /// </summary>
    public int skill_id;

    /// <summary>
    /// 対象スキルレベル
    /// </summary>
    public int skill_level;

    /// <summary>
    /// 対象ステータス
    /// </summary>
    public Target effect_target;

    /// <summary>
    /// 効果量
    /// </summary>
    public int effect_value;

    /// <summary>
    /// 状態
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
    /// Values jump from 3 to 11; stored integers must match these numbers.
    /// </summary>
    public enum Target
    {
        TECHNIQUE = 1,  // ミートカーブ
        POWER,  // パワーカーブ
        CONDITION, // スタミナ
        RUN = 11,    // 走力カーブ
        STEAL_BASE_RUN,  // 盗塁カーブ
    }

    public override int GetPrimaryKey()
    {
        return skill_effect_id;
    }

    /// <summary>
    /// Rows with status 0 are treated as disabled.
    /// </summary>
    public override bool IsValid()
    {
        return ( status != 0 );
    }
}

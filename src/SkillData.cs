[System.Serializable]
public class SkillData : DataBase
{
    /// <summary>
    /// スキルID
    /// </summary>
    public int skill_id;

    /// <summary>
    /// スキルLv
    /// </summary>
    public int skill_level;

    /// <summary>
    /// スキル名
    /// </summary>
    public string skill_name;

    /// <summary>
    /// スキル説明
    /// </summary>
    public string skill_detail;

    /// <summary>
    /// １つ前に必要なスキルLv
    /// </summary>
    public int pre_skill_level;

    /// <summary>
    /// 発動条件
    /// </summary>
    public int skill_condition;

    /// <summary>
    /// 発動率
    /// </summary>
    public int active_rate;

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
    /// 練習でもらえるアイテム1
    /// </summary>
    public int item1_id;

    /// <summary>
    /// 練習でもらえるアイテム2
    /// </summary>
    public int item2_id;

    /// <summary>
    /// 練習でもらえるアイテム3
    /// </summary>
    public int item3_id;

    /// <summary>
    /// 練習でもらえるアイテム1の数量
    /// </summary>
    public int item1_count;

    /// <summary>
    /// 練習でもらえるアイテム2の数量
    /// </summary>
    public int item2_count;

    /// <summary>
    /// 練習でもらえるアイテム3の数量
    /// </summary>
    public int item3_count;

    /// <summary>
    /// 練習でもらえる育成チケット数量
    /// </summary>
    public int ticket_count;

    public override int GetPrimaryKey()
    {
        // Composite key assumes skill_level stays below 1000, e.g. skill 5, level 3 gives 5003.
        return skill_id * 1000 + skill_level;
    }

    public override bool IsValid()
    {
        return ( status != 0 );
    }

    /// <summary>
    /// スキル効果
    /// </summary>
    public SkillEffectData[] SkillEffects
    {
        // Queries the effect master on every access; cache the array when reading it in a loop.
        get
        {
            return DataTableBase<SkillEffectMaster, SkillEffectData>.Instance.GetArray( skill_id, skill_level );
        }
    }
}

using System.Linq;

/// <summary>
/// スキルマスター
/// </summary>
public class SkillMaster : MasterDataBase<SkillMaster, SkillData>
{
    public override string GetName()
    {
        return "skills";
    }

    /// <summary>
    /// スキル情報取得
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="skillLevel"></param>
    /// <returns></returns>
    public SkillData GetSkillData( int skillId, int skillLevel )
    {
        // Returns null when no row has that skill and level.
        return (from v in table.Values
                where v.skill_id == skillId && v.skill_level == skillLevel
                select v).FirstOrDefault();
    }
}

using System.Linq;

/// <summary>
/// スキル効果マスター
/// </summary>
public class SkillEffectMaster : MasterDataBase<SkillEffectMaster, SkillEffectData>
{
    public override string GetName()
    {
        return "skill_effects";
    }

    /// <summary>
    /// 効果データ取得
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="skillLevel"></param>
    /// <returns></returns>
    public SkillEffectData[] GetArray( int skillId, int skillLevel )
    {
        return ( from v in table.Values
                 where v.skill_id == skillId && v.skill_level == skillLevel
                 select v ).ToArray();
    }

    /// <summary>
    /// 指定した効果の数値を取得する
    /// </summary>
    /// <param name="skillId"></param>
    /// <param name="skillLevel"></param>
    /// <param name="target"></param>
    public int GetValue( int skillId, int skillLevel, SkillEffectData.Target target )
    {
        // Several rows for the same target add up; no match gives 0.
        return ( from v in table.Values
                 where v.skill_id == skillId && v.skill_level == skillLevel && v.effect_target == target
                 select v.effect_value ).Sum();
    }
}

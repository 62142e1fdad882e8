/// <summary>
/// Master table of skill condition rows, identified by skill_conditions.
/// </summary>
public class SkillConditionMaster : MasterDataBase<SkillConditionMaster, SkillConditionData>
{
    public override string GetName()
    {
        return "skill_conditions";
    }
}

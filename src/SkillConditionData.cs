/// <summary>
/// Row for one skill activation condition, holding its id and detail text. Every row counts as
/// valid.
/// </summary>
[System.Serializable]
public class SkillConditionData : DataBase
{
    public int skill_condition_id;
    public string skill_condition_detail;
    public string created;
    public string modified;

    public override int GetPrimaryKey()
    {
        return skill_condition_id;
    }

    public override bool IsValid()
    {
        return true;
    }
}

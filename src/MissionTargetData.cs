/// <summary>
/// ミッション対象
/// </summary>
[System.Serializable]
public class MissionTargetData : DataBase
{
    /// <summary>
    /// GetPrimaryKey returns this value as the row key.
    /// </summary>
    public int mission_target_id;
    public string mission_target_name;
    public string created;
    public string modified;

    public override int GetPrimaryKey()
    {
        return mission_target_id;
    }

    /// <summary>
    /// Every row counts as valid, so none is filtered out.
    /// </summary>
    public override bool IsValid()
    {
        return true;
    }
}

/// <summary>
/// Master table of mission target rows, identified by the name mission_targets.
/// </summary>
public class MissionTargetMaster : MasterDataBase<MissionTargetMaster, MissionTargetData>
{
    public override string GetName()
    {
        return "mission_targets";
    }
}

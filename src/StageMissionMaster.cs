/*
 * Lists the missions attached to one stage.
 */
using System.Linq;

/// <summary>
/// ミッションマスター
/// </summary>
public class StageMissionMaster : MasterDataBase<StageMissionMaster, StageMissionData>
{
    public override string GetName()
    {
        return "stage_missions";
    }

    public StageMissionData[] GetByStageId( int stage_id )
    {
        // StageData.StageMissions calls this. Order follows table.Values, and the result is empty
        // when the stage has no missions.
        return ( from v in table.Values
                 where v.stage_id == stage_id
                 select v ).ToArray();
    }
}

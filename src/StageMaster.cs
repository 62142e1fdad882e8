/*
 * Lists the stages belonging to one quest.
 */
using System.Linq;

/// <summary>
/// ステージマスター
/// </summary>
public class StageMaster : MasterDataBase<StageMaster, StageData>
{
    public override string GetName()
    {
        return "stages";
    }

    public StageData[] GetByQuestId( int quest_id )
    {
        // Order follows table.Values, and the result is empty when the quest has no stages.
        return ( from v in table.Values
                 where v.quest_id == quest_id
                 select v ).ToArray();
    }
}

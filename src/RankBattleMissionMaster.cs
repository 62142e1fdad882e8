/*
 * Lists the mission rows that belong to one rank battle.
 */
using System.Linq;

/// <summary>
/// ランク戦ミッションマスター
/// </summary>
public class RankBattleMissionMaster : MasterDataBase<RankBattleMissionMaster, RankBattleMissionData>
{
    public override string GetName()
    {
        return "rank_battle_missions";
    }

    public RankBattleMissionData[] GetRankBattleMission(int rankBattleId)
    {
        // Order follows table.Values. RankBattleData.GetMission takes the first element, or null
        // when the array is empty.
        return (from v in table.Values
                where v.rank_battle_id == rankBattleId
                select v).ToArray();
    }
}

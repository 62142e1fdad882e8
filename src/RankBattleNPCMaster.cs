/*
 * Chooses the NPC pitcher for a rank battle from the player's score, in two lookups.
 */
using System.Linq;

/// <summary>
/// ランク戦NPCマスター
/// </summary>
public class RankBattleNPCMaster : MasterDataBase<RankBattleNPCMaster, RankBattleNPCData>
{
    public override string GetName()
    {
        return "rank_battle_npc";
    }

    public NpcPitcherData GetNpcPitcher( int rankBattleId, int score )
    {
        // Both bounds are inclusive: a row with score_min 0 and score_max 99 matches scores 0
        // through 99. The first matching row wins.
        RankBattleNPCData targetData = (from v in table.Values
                                        where v.rank_battle_id == rankBattleId && v.score_min <= score && v.score_max >= score
                                        select v).FirstOrDefault();
        // When no range matches, this returns before the pitcher table is touched.
        if (targetData == null)
        {
            return null;
        }
        return DataTableBase<NpcPitcherMaster, NpcPitcherData>.Instance.Get( targetData.npc_pitcher_id );
    }
}

/*
 * Lists the player group rows for one rank battle.
 */
using System.Linq;

/// <summary>
/// ランク戦プレイヤーマスター
/// </summary>
public class RankBattlePlayerMaster : MasterDataBase<RankBattlePlayerMaster, RankBattlePlayerData>
{
    public override string GetName()
    {
        return "rank_battle_player";
    }

    public RankBattlePlayerData[] GetRankBattlePlayers( int rankBattleId )
    {
        // Returns an empty array when the battle has no rows.
        return ( from v in table.Values
                 where v.rank_battle_id == rankBattleId
                 select v ).ToArray();
    }
}

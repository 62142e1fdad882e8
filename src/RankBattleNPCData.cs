/// <summary>
/// Maps an inclusive score range within one rank battle to an NPC pitcher id. Every row counts as
/// valid.
/// </summary>
[System.Serializable]
public class RankBattleNPCData : DataBase
{
    public int rank_battle_npc_id;
    public int rank_battle_id;
    public int score_min;
    public int score_max;
    public int npc_pitcher_id;

    public override int GetPrimaryKey()
    {
        return rank_battle_npc_id;
    }

    public override bool IsValid()
    {
        return true;
    }
}

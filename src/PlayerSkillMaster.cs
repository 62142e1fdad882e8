/*
 * Lists the skill rows held by one player.
 */
using System.Linq;

/// <summary>
/// プレイヤーつき保有スキルマスター
/// </summary>
public class PlayerSkillMaster : MasterDataBase<PlayerSkillMaster, PlayerSkillData>
{
    public override string GetName()
    {
        return "player_skills";
    }

    public PlayerSkillData[] GetSkills( int playerId )
    {
        // Returns an empty array, not null, when the player has none.
        return table.Values.Where( v => ( v.player_id == playerId ) ).ToArray();
    }
}

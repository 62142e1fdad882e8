/*
 * User table of skill rows, with a linear filter that returns every row for one player_id, or an
 * empty array when none match.
 */
using System.Linq;

public class MemberSkillManager : UserDataBase<MemberSkillManager, MemberSkillData>
{
    public override string GetName()
    {
        return "member_skills";
    }

    public MemberSkillData[] GetMemberSkills(int player_id)
    {
        return table.Values.Where(v => v.player_id == player_id).ToArray();
    }
}

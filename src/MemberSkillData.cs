/*
 * A skill-level row keyed as player_id * 1000 + skill_id, so player 12 with skill 3 becomes key
 * 12003; IsValid is always true.
 */
using System;

[Serializable]
public class MemberSkillData : DataBase
{
    public int user_id;
    public int player_id;
    public int skill_id;
    public int skill_level;

    public string created;
    public string modified;

    public override int GetPrimaryKey()
    {
        return player_id * 1000 + skill_id;
    }
    public override bool IsValid()
    {
        return true;
    }
}

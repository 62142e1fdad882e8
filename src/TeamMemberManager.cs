// メンバー管理
public class TeamMemberManager : UserDataBase<TeamMemberManager, TeamMemberData>
{
	/// <summary>
	/// Identifies this member table by the name team_members.
	/// </summary>
	public override string GetName()
	{
		return "team_members";
	}
}

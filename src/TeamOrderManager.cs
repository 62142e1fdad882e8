// メンバーの打順管理
public class TeamOrderManager : UserDataBase<TeamOrderManager, TeamOrderData>
{
	public override string GetName()
	{
		return "team_orders";
	}

	/// <summary>
	/// teamIndex is the key order_number minus one; a bad orderIndex returns 0.
	/// </summary>
	public int Get(int teamIndex, int orderIndex)
	{
		return this.Get(teamIndex).GetOrder(orderIndex);
	}
}

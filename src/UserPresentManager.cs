// ユーザープレゼント管理
public class UserPresentManager : UserDataBase<UserPresentManager, UserPresentData>
{
	public override string GetName()
	{
		return "user_presents";
	}

	// 未受取り存在のチェック
	public bool Exist(UserPresentData.Status status = UserPresentData.Status.NOT_RECEIVED)
	{
		// Returns true at the first present whose status matches; with no argument it looks for
		// unreceived presents.
		foreach (UserPresentData datum in this.table.Values)
		{
			if (datum.status == status)
			{
				return true;
			}
		}
		return false;
	}
}

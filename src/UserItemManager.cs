// ユーザーアイテム管理
public class UserItemManager : UserDataBase<UserItemManager, UserItemData>
{
	public override string GetName()
	{
		return "user_items";
	}

	// 交換ポイントの残高
	public int GetAmount(ItemData.ItemID itemId)
	{
		// Items the user has no record for report a balance of 0.
		if (!this.Exist((int)itemId))
		{
			return 0;
		}
		return this.Get((int)itemId).amount;
	}
}

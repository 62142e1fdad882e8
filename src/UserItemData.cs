/*
 * Holds a user's balance for one item, keyed by item id; every record counts as valid, and Item
 * looks up the master data on each access.
 */
using System;

// ユーザアイテムデータ
[Serializable]
public class UserItemData : DataBase
{
	public int user_id;				// ユーザーID
	public ItemData.ItemID item_id;	// アイテムID
	public int amount;				// 交換ポイント残高
	public string created;			// データ作成時刻
	public string modified;			// データ更新時刻
	public ItemData Item { get { return ItemMaster.Instance.Get((int)this.item_id); } }

	// プライマリキー
	public override int GetPrimaryKey()
	{
		return (int)item_id;
	}

	// データが無効かどうか
	public override bool IsValid()
	{
		return true;
	}
}

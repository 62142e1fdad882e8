using System;

// ユーザープレゼントデータ
[Serializable]
public class UserPresentData : DataBase
{
	public enum Status
	{
		INVALID = 0,			// 無効状態
		NOT_RECEIVED,			// 未受取り
		RECEIVED				// 受取り済み
	}

	public int user_present_id;		// ユーザープレゼント番号
	public int user_id;				// ユーザーID
	public int present_id;			// プレゼントID
	public string present_name;		// プレゼント名
	public int present_amount;		// プレゼント量
	public Status status;			// プレゼント受け取り状態
	public string created;			// データ作成時刻
	public string modified;			// データ更新時刻

	// プライマリキー
	public override int GetPrimaryKey()
	{
		return this.user_present_id;
	}

	// データが無効かどうか
	public override bool IsValid()
	{
		// Both NOT_RECEIVED and RECEIVED count as valid. Only INVALID (0) is rejected.
		return (int)status > (int)Status.INVALID;
	}
}

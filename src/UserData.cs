using System;

// ユーザーデータ
[Serializable]
public class UserData : DataBase
{
	public int user_id;			// ユーザーID
	public string user_name;	// ユーザー名
	public string back_number;	// 背番号
	public string twitter;		// Twitter ID
	public string facebook;		// FacebookID
	public int status;			// 状態
	public int user_type;		// タイプ
	public string quit_dt;		// ゲーム終了時刻
	public string access_key;	// アクセスキー
	public string created;		// データ作成時刻
	public string modified;		// データ更新時刻

	// プライマリキー
	public override int GetPrimaryKey()
	{
		return this.user_id;
	}

	// データが無効かどうか
	public override bool IsValid()
	{
		// Validity rests on user_id alone. status is not checked.
		return this.user_id != 0;
	}
}

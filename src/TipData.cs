using System;
using LitJson;

// Tipデータ
[Serializable]
public class TipData : DataBase
{
	public int tips_id;			// ID
	public string tips_title;	// タイトル
	public string tips_body;	// 本文
	public string dt_begin;	    // 開始日
	public string dt_end;	    // 期限切れ
	public int status;			// 状態
	public string created;		// データ作成時刻
	public string modified;		// データ更新時刻

	// プライマリキー
	public override int GetPrimaryKey()
	{
		return tips_id;
	}

	public override bool IsValid()
	{
		// A status of 0 marks the tip invalid.
		return this.status != 0;
	}
}

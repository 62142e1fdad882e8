using System;

// ユーザーステータスデータ
[Serializable]
public class UserStatusData : DataBase
{
	// チュートリアルの状態
	public enum TutorialState
	{
		COMPLETE = 0,			// チュートリアル終了
		START,				    // チュートリアル開始
		TEAM_MEMBER,			// 【チーム編成】モーダルウインドウで解説中
		TEAM_LEADER,			// 【チーム編成】オーダー編成の解説が終わった
		BATTING,				// 【打席】演出で解説中
		/// <summary>
		/// The explicit values leave gaps. LAST follows END and so takes 1001.
		/// </summary>
		KAKUSEI = 100,			// 【覚醒】ステータスアップ pmID:10,11
		SKILL = 110,			// 【チームアップグレード】pmID:12
		END = 1000,				// コンプリートゼロステージ（ t_stage.stage_id = 0 のID:1000の特別ステージ）クリア後
        LAST                    // 番外編
	}

	public int user_id;					// ユーザーID
	public int cleared_stage;			// クリアしたゲームステージ番号
	public int stamina_max;				// スタミナ最大値
	public int stamina_curr;			// スタミナ現在値
	public string dt_stamina;			// スタミナ回復 / 更新時刻
	public int stamina_elapsed_time;	// スタミナ回復時刻経過時間 ※サーバ呼出時に取得
	public int ticket_max;				// チケット最大値
	public int ticket_curr;				// チケット現在値
	public string dt_ticket;			// チケット回復 / 更新時刻
	public int ticket_elapsed_time;		// チケット回復時刻経過時間 ※サーバ呼出時に取得
	public int order_max;				// オーダー保存最大数
	/// <summary>
	/// Per the original note, only 30 or 40 is expected.
	/// </summary>
	public int main_order_number;		// メインオーダー：30 or 40
	public string profile_img;			// プロフィール画像 ※未使用
	public int megaphone;				// クリア済みイニング応援メッセージ数 ※未使用
	public int no_ad;					// 広告表示フラグ ※1:非表示
	public string ad_present_date;		// 広告プレゼント配布日
	/// <summary>
	/// Starts at START until deserialized data replaces it.
	/// </summary>
	public TutorialState tutorial_state = TutorialState.START;	// チュートリアルの状態
	public string registration_id;		// push通知用デバイス識別子
	public string modified;				// データ更新時刻

	// プライマリキー
	public override int GetPrimaryKey()
	{
		return user_id;
	}

	public override bool IsValid()
	{
		return this.user_id != 0;
	}
}

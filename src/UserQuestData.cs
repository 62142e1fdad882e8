/*
 * Records a user's progress on one quest, keyed by quest id. It holds a fixed array of nine
 * per-inning details, each with a cleared flag and three bonus flags.
 */
using System;
using System.Collections.Generic;

// ユーザークエストデータ
[Serializable]
public class UserQuestData : DataBase
{
	// 最大9イニングまで
	public class Detail
	{
		public bool cleared;			// クリア判定
		public bool bonus1_cleared;	    // ボーナスミッション（１）クリア判定
		public bool bonus2_cleared;	    // ボーナスミッション（２）クリア判定
		public bool bonus3_cleared;	    // ボーナスミッション（３）クリア判定

		/// <summary>
		/// Always returns three flags, in bonus order 1 to 3.
		/// </summary>
		public bool[] GetBonusCleared()
		{
			return new bool [] {
				this.bonus1_cleared,
				this.bonus2_cleared,
				this.bonus3_cleared,
			};
		}
	}

	public int user_quest_id;		// ユーザークエストID
	public int user_id;				// ユーザーID
	public int quest_id;			// クエストID
	public int progress;			// 達成度
	public bool cleared;			// 全体クリア判定
	public string created;			// データ作成時刻
	public string modified;			// データ更新時刻
	public Detail[] detail = {	    // 詳細データ
		new Detail(), new Detail(), new Detail(),
		new Detail(), new Detail(), new Detail(),
		new Detail(), new Detail(), new Detail(),
	};

	// プライマリキー
	public override int GetPrimaryKey()
	{
		return this.quest_id;
	}

	// データが無効かどうか
	public override bool IsValid()
	{
		return true;
	}

	// イニングの結果の配列を取得
	// ※ clearedと同じなのだが...
	public bool[] GetInningCleared()
	{
		List<bool> result = new List<bool>();
		// Returns one flag per detail entry, nine unless the array has been replaced.
		for (int i = 0; i < this.detail.Length; i++)
		{
			result.Add(this.detail[i].cleared);
		}
		return result.ToArray();
	}

	// クエスト達成してるかどうか
	public bool IsQuestCleared()
	{
		// Counts as achieved only when the overall flag is set and progress is exactly 0.
		return this.progress == 0 && this.cleared;
	}
}

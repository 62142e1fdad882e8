/*
 * Stores one saved batting order of four player ids, numbered from 1 by order_number and keyed
 * from 0. Edits go through the SetOrder overloads, which swap a repeated id rather than duplicate
 * it. SaveTeamOrder sends the four ids to the server as one comma-separated string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

// メンバーの打順データ
[Serializable]
public class TeamOrderData : DataBase
{
	public int user_id;			// ユーザーID
	public int order_number;	// 打順番号 ※ 1始まり
	public int player_id1;		// プレイヤーID 1番目
	public int player_id2;		// プレイヤーID 2番目
	public int player_id3;		// プレイヤーID 3番目
	public int player_id4;		// プレイヤーID 4番目
	public int status;			// 状態
	public string created;		// データ作成時刻
	public string modified;		// データ更新時刻

	// プライマリキー
	public override int GetPrimaryKey()
	{
		// Turns the 1-based order number into a 0-based key, so order 1 is stored under 0.
		return order_number - 1;
	}

	public override bool IsValid()
	{
		return this.status != 0;
	}

	/// <summary>
	/// 複製することを推奨
	///
	/// 例：
	/// var updatingTeamOrder = this.teamOrder.Clone(); // とりあえず複製する
	/// updatingTeamOrder.SetOrder(slots.exchandeFromIndex, slots.exchangeToPlayerId);
	/// StartCoroutine(updatingTeamOrder.SaveTeamOrder());
	/// </summary>
	public TeamOrderData Clone()
	{
		// MemberwiseClone copies every field, all ints or strings, so editing the copy leaves the
		// original unchanged.
		return (TeamOrderData)this.MemberwiseClone();
	}

	// 打順（プレイヤーIDの配列）をセット
	public void SetOrder(int[] playerIds)
	{
		// Expects at least four entries; any after the fourth are ignored.
		player_id1 = playerIds[0];
		player_id2 = playerIds[1];
		player_id3 = playerIds[2];
		player_id4 = playerIds[3];
	}

	// 打順（プレイヤーIDの配列）を取得
	public int[] GetOrder()
	{
		return new int[] { player_id1, player_id2, player_id3, player_id4 };
	}

	// 指定した位置の打順（プレイヤーID）を取得
	public int GetOrder(int orderIndex)
	{
		if (orderIndex < 0 || 4 <= orderIndex)
		{
			// Out-of-range positions return 0 rather than throwing.
			return 0;
		}

		int[] playerIds = this.GetOrder();
		return playerIds[orderIndex];
	}

	// 打順を指定して入れ替え
	public void SetOrder(int position, int playerId)
	{
		if (position < 0 || 4 <= position)
		{
			return;
		}

		int[] playerIds = this.GetOrder();
		int beforePlayerId = playerIds[position];
		for (int i = 0; i < playerIds.Length; i++)
		{
			// If the new id already sits in another slot, that slot gets the outgoing id: [5, 7,
			// 9, 11] with SetOrder(0, 9) becomes [9, 7, 5, 11].
			if (playerIds[i] == playerId && i != position)
			{
				playerIds[i] = beforePlayerId;
				break;
			}
		}
		playerIds[position] = playerId;

		this.SetOrder(playerIds);
	}

	#region サーバー通信

	// チームオーダーを保存
	public IEnumerator SaveTeamOrder()
	{
		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		param["order_number"] = this.order_number;
		// For that order this sends 9,7,5,11.
		param["player_ids"] = string.Concat(this.player_id1, ",",
											this.player_id2, ",",
											this.player_id3, ",",
											this.player_id4);
		yield return WebAPI.Instance.RequestApi("setTeamOrder", param, false);
	}
	#endregion // サーバー通信
}

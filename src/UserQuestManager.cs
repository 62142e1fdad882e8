/*
 * Holds the user's quest records, refetches all of them from the server on Sync, and checks
 * whether a list of prerequisite quests is complete.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

// チーム編成ユーザーーザークエスト管理
public class UserQuestManager : UserDataBase<UserQuestManager, UserQuestData>
{
	public override string GetName()
	{
		return "user_quests";
	}

	/// <summary>
	/// バックグラウンドからフォアグランドに復帰時
	/// ユーザークエスト情報を取得する
	/// </summary>
	public override IEnumerator Sync()
	{
		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		yield return WebAPI.Instance.RequestApi("getUserQuests", param, false);
		// The fetched array replaces the stored records through Set.
		UserQuestData[] userQuests = WebAPI.Instance.GetObject<UserQuestData[]>();
		this.Set(userQuests);
	}

	// 連鎖クエスト関連でつかう
	// 配列内の全てのクエストが達成されてたらture
	public bool IsClearedQuest(int[] questIds)
	{
		// A null list and an empty list both count as met, and an unknown quest id counts as not
		// cleared. The check uses the overall cleared flag, not IsQuestCleared.
		if (questIds == null)
		{
			// 開放条件ないのでクリアと見なす
			return true;
		}

		foreach (int questId in questIds)
		{
			UserQuestData user_quest = this.Get(questId);
			if (user_quest == null || user_quest.cleared == false)
			{
				return false;
			}
		}
		return true;
	}
}

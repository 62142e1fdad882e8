/*
 * Shows the present earned by the last clear, using the shared result's present_id once master and
 * user data are synced, then refreshes the user's present table.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;

using LitJson;

public class GetPresent : PresentView {
	void Start () {
		StartCoroutine(this.Initialize());
	}

	private IEnumerator Initialize() {
		if (!MasterManager.Instance.IsSyncComplete()) {
			yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
		}
		if (!UserManager.Instance.IsSyncComplete()) {
			yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
		}

		// クリア用データの取得
		BattingResultData clearData = BattingResultData.Instance;
		Initialize(clearData.present_id);

		yield return DataTableBase<UserPresentManager, UserPresentData>.Instance.Sync();
	}

	public void OnNextButton() {
		BattingResultData clearData = BattingResultData.Instance;

		// A cleared quest leads on to the scout scene; otherwise two history entries are dropped
		// before the scene returns to stage selection.
		if (clearData.user_quest.IsQuestCleared()) {
			SceneManager.LoadScene("Scout");
		}
		else {
			EventManager.Instance.PopHistory();
			EventManager.Instance.PopHistory();
			SceneManager.LoadScene("Stage");
		}
	}
}

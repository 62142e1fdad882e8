/*
 * Runs a quest's game-over screen, showing the stamina a retry costs. Resume spends megaphones
 * through the server after a yes/no dialog and then continues the current BattingQuest. Retry
 * charges stage stamina, resets the strategy board and reloads batting. Exit returns to the inning
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;

using LitJson;

public class GameOver : MonoBehaviour {
	public Text retryStaminaText;
	public Button resumeButton;
	public Button retryButton;

	void Start() {
		StageData stage = Inning.stage;
		retryStaminaText.text = stage.stamina.ToString();

		StageMissionData mainMission = stage.GetMainMission();
		if (mainMission.mission_value == 1) {// 逆転できない試合
			resumeButton.interactable = false;
		}
	}

	public void Resume() {
		StartCoroutine(DoResume());
	}

	public IEnumerator DoResume() {
		// Resuming costs 100 megaphones; with fewer, the shop opens on top of this scene and
		// nothing is charged.
		if (UserManager.UserStatus.megaphone < 100) {// メガホン不足
			EventManager.Instance.NextScene("Shop", LoadSceneMode.Additive);
			yield break;
		}

		MessageBox messageBox = GameManager.Instance.CreateMessageBox();
		messageBox.Open("100メガホンを使用して\n試合を再開させますか？", MessageBox.Buttons.YES_NO);
		yield return messageBox.WaitClick();
		MessageBox.Result mbResult = messageBox.GetResult();
		Destroy(messageBox.gameObject);

		if (mbResult != MessageBox.Result.YES) {
			yield break;
		}
		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;

		yield return WebAPI.Instance.RequestApi("ResumeBatting", param, false);
		// When the server answers "false", the coroutine ends and the quest is not resumed.
		if (WebAPI.Instance.GetResult() == "false") {
			yield break;
		}

		BattingQuest battingQuest = SystemManager.battingBase as BattingQuest;
		battingQuest.Resume();
	}

	public void Retry() {
		StartCoroutine(StartGame());
	}

	public void Exit() {
		EventManager.Instance.PopHistory();
		SceneManager.LoadScene("Inning");
	}

	private IEnumerator StartGame() {
		StageData stage = Inning.stage;
		// Stamina is checked locally before anything is charged; if it is short, the recovery
		// dialog opens additively and the retry stops.
		if (UserManager.UserStatus.stamina_curr < stage.stamina) {
			SceneManager.LoadScene("StaminaMessageBox", LoadSceneMode.Additive);
			yield break;
		}

		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);

		// Waits for the server deduction and the status resync before the batting scene loads.
		yield return StartCoroutine(spendLife(stage.stamina));

		BattingQuest battingQuest = SystemManager.battingBase as BattingQuest;
		battingQuest.SetStrategyBoard(1f);

		SceneManager.LoadScene("Batting");
	}	

	/// <summary>
	/// Sends the amount as a string under spend_life_point, then re-reads user status so that
	/// stamina_curr reflects the deduction.
	/// </summary>
	public IEnumerator spendLife(int point) {
		WebAPI webApi = WebAPI.Instance;
		string spendLifePoint = point.ToString();

		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		param["spend_life_point"] = spendLifePoint;
		
		yield return StartCoroutine(webApi.RequestApi("spendUserLife", param, false));
		yield return UserManager.Instance.SyncUserStatus();
	}
}

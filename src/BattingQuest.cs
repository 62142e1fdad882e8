/*
 * Runs a quest-stage batting game on top of BattingBase, driven by a SystemManager that calls
 * Start once, Result after each pitch and IsGameOver to decide when play stops. SetStage must be
 * called first, because nearly every method reads the stage and its first mission. Result updates
 * the per-type hit counters, the per-batter stats table and the remaining ball count, then redraws
 * the mission panels. GameOver either loads the GameOver scene, which Resume later unloads, or
 * runs upStageClear. upStageClear posts the stats to the server, copies the returned members and
 * experience into BattingResultData and loads GameClear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

/// <summary>
/// クエストモード用のBattingBase
/// </summary>
public class BattingQuest : BattingBase {
	/// <summary>
	/// Reads the stage set by SetStage, so calling it before SetStage throws.
	/// </summary>
	public override int GetRunner () {
		return this.stage.init_runner;
	}
	protected StageData stage;
	protected StageMissionData mainMission;
	protected int hitCount;
	protected int twoBaseHitCount;
	protected int threeBaseHitCount;
	protected int homerunCount;
	protected int beforeScore;

	/// <summary>
	/// Resets the counters and the stats table, turns the stage limits into live counters, and
	/// fills the mission panel with a progress count of 0.
	/// </summary>
	public override void Start (SystemManager systemManager) {
		base.Start (systemManager);
		this.systemManager = systemManager;
		// リトライでは前の試合の成績を持ち越さない
		this.hitCount = this.twoBaseHitCount = this.threeBaseHitCount = this.homerunCount = this.beforeScore = 0;
		this.batterPerformance = new int[4,10];
		SceneManager.UnloadScene ("Loading");
		// A ball_limit of 0 means no limit and is stored as -1, so the live count never reaches
		// the 0 that ends the game; for example, a limit of 10 starts the count at 10.
		ballCount = this.stage.ball_limit == 0 ? -1 : this.stage.ball_limit;
		// Starts the out count so that out_limit more outs reach 3; for example, out_limit 1 gives
		// 2, and one out then ends the game.
		systemManager.outCount = this.stage.out_limit == 0 ? 0 : 3-this.stage.out_limit;
		Canvas canvas = GameObject.Find ("Canvas").GetComponent<Canvas> ();

		//ミッション用
		this.missionPanel = canvas.transform.FindChild ("MissionPanel").gameObject;
		this.missionPanelText = this.missionPanel.transform.FindChild ("Text").GetComponent<Text> ();
		this.missionClearPanelText = this.missionPanel.transform.FindChild ("clearText").GetComponent<Text> ();
		// ミッション名表示
		this.missionPanelText.text = this.mainMission.mission_name;
		// ミッション条件表示
		this.missionClearPanelText.text = "条件： 0 / " + this.mainMission.mission_value;
		if (this.stage.ball_limit > 0) {
			this.missionClearPanelText.text += " 残り球数： " + this.ballCount + " / " + this.stage.ball_limit;
		}
		// バッターに重ならないようにここで表示
		this.missionPanel.SetActive (true);

		this.balloonPanel = GameObject.Find ("Balloon").gameObject;

		// For stage number 7 only, the balloon is moved to a fixed anchored position and destroyed
		// after 8 seconds.
		if (this.stage.stage_number == 7) {
			this.balloonPanel.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (0.0f, 1280.0f, 0);
			UnityEngine.Object.Destroy (this.balloonPanel,8);
		}

		//試合時間詳細用
		UpdateTimeDetailPanel (systemManager);
	}
	/// <summary>
	/// Runs after every pitch, so everything counted here accumulates over the whole game.
	/// </summary>
	public override void Result (SystemManager systemManager) {
		base.Result (systemManager);
		BattingResultManager batting = systemManager.GetResult ();
		// A single ball, foul or strike does not finish the at-bat, so only the other results add
		// to column 0.
		if (batting.battingResult != BattingResultManager.Status.BALL
		    && batting.battingResult != BattingResultManager.Status.FOUL
			&& batting.battingResult != BattingResultManager.Status.STRIKE) {
			// The row comes from batterCount, so it must stay within the table's 4 rows.
			this.batterPerformance [this.batterCount, 0]++;
		}
		if (batting.battingResult == BattingResultManager.Status.HIT || batting.battingResult == BattingResultManager.Status.INFIELD_HIT) {
			this.hitCount++;
			this.batterPerformance [this.batterCount, 1]++;
		}
		if (batting.battingResult == BattingResultManager.Status.TWO_BASE_HIT) {
			this.twoBaseHitCount++;
			this.batterPerformance [this.batterCount, 2]++;
		}
		if (batting.battingResult == BattingResultManager.Status.THREE_BASE_HIT) {
			this.threeBaseHitCount++;
			this.batterPerformance [this.batterCount, 3]++;
		}
		if (batting.battingResult == BattingResultManager.Status.HOMERUN) {
			this.homerunCount++;
			this.batterPerformance [this.batterCount, 4]++;
		}
		if (batting.battingResult == BattingResultManager.Status.FOUR_BALLS) {
			this.batterPerformance [this.batterCount, 7]++;
		}
		if (batting.battingResult == BattingResultManager.Status.STRIKEOUT) {
			this.batterPerformance [this.batterCount, 8]++;
		}
		// Credits the runs scored since the previous call to the current batter; for example, a
		// score of 5 with beforeScore 3 adds 2.
		int scoreDiff = systemManager.GetScore () - this.beforeScore;
		this.batterPerformance [this.batterCount, 5] += scoreDiff;
		this.beforeScore = systemManager.GetScore ();

		// Every result except a ball or a walk uses up one pitch of the limit; for example, with a
		// limit of 5 a strike leaves 4.
		if (batting.battingResult != BattingResultManager.Status.BALL
		    && batting.battingResult != BattingResultManager.Status.FOUR_BALLS) {
			this.ballCount--;
		}

		// ミッション条件最新にして表示する。
		// 本当は１球毎に更新する要素じゃないが楽なのでguiの更新処理は毎回全てやることにする。
		int missionValue = this.GetMissionValue (systemManager, this.mainMission);
		this.missionPanelText.text = this.mainMission.mission_name;
		this.missionClearPanelText.text = "条件： " + missionValue + " / " + this.mainMission.mission_value;
		if (missionValue >= this.mainMission.mission_value) {
			this.missionClearPanelText.text += " (条件クリア)";
		}
		if (this.stage.ball_limit > 0) {
			this.missionClearPanelText.text += "\n残り球数： " + this.ballCount + " / " + this.stage.ball_limit;
		}

		UpdateTimeDetailPanel (systemManager);
	}
	/// <summary>
	/// With a ball limit set, only running out of pitches ends the game; outs and clearing the
	/// mission end it only when there is no limit.
	/// </summary>
	public override bool IsGameOver (SystemManager systemManager) {
		if (this.stage.ball_limit > 0) {
			// 球数制限あり
			if (this.ballCount <= 0) {
				return true;
			}
		} else {
			// 3アウトで終わり
			if(systemManager.GetOutCount ()>=3)
			{
				return true;
			}
			// ミッションクリアしたら終わる
			if (this.IsGameClear (systemManager)) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Converts the game's counters into progress for one mission, returning 0 for a mission type
	/// not listed.
	/// </summary>
	public int GetMissionValue (SystemManager systemManager, StageMissionData mission) {
		int value = 0;
		if (mission.mission_type == StageMissionData.Type.HIT) {
			value = this.hitCount;
			// With scalability 1, longer hits also count toward a shorter-hit goal; for example, 2
			// two-base hits and 1 home run give 3 toward a TWO_BASE mission, or 2 without it.
			if (mission.scalability == 1) {
				value += this.twoBaseHitCount;
				value += this.threeBaseHitCount;
				value += this.homerunCount;
			}
		} else if (mission.mission_type == StageMissionData.Type.TWO_BASE) {
			value = this.twoBaseHitCount;
			if (mission.scalability == 1) {
				value += this.threeBaseHitCount;
				value += this.homerunCount;
			}
		} else if (mission.mission_type == StageMissionData.Type.THREE_BASE) {
			value = this.threeBaseHitCount;
			if (mission.scalability == 1) {
				value += this.homerunCount;
			}
		} else if (mission.mission_type == StageMissionData.Type.HOMERUN) {
			value = this.homerunCount;
		} else if (mission.mission_type == StageMissionData.Type.SCORE) {
			value = systemManager.GetScore ();
		} else if (mission.mission_type == StageMissionData.Type.STEAL) {
			value = systemManager.GetStealCount ();
		}
		return value;
	}
	/// <summary>
	/// A mission is cleared once its progress reaches or passes mission_value.
	/// </summary>
	public bool IsMissionClear (SystemManager systemManager, StageMissionData mission) {
		int missionValue = this.GetMissionValue (systemManager, mission);
		if (missionValue >= mission.mission_value) {
			return true;
		}
		return false;
	}
	// メインミッションをクリアしてるかどうかを判定する
	public bool IsGameClear (SystemManager systemManager) {
		return this.IsMissionClear (systemManager, mainMission);
	}
	/// <summary>
	/// Counts down from ball_limit; -1 means the stage has no ball limit.
	/// </summary>
	protected int ballCount = -1;
	// [batter, 0:打席数, 1:ヒット, 2:ツーベース, 3:スリーベース, 4:ホームラン, 5:得点, 7:四球, 8:三振]
	private int[,] batterPerformance = new int[4,10];

	private GameObject missionPanel;
	private Text missionPanelText;
	private Text missionClearPanelText;
	// SetStrategyBoard呼び出し時にTrueか1fかそれ以外か
	private float useStrategyBoard = 1f;
	private SystemManager systemManager;

	private GameObject balloonPanel;

	/// <summary>
	/// Refreshes the time detail panel with the main mission name and with up to three bonus
	/// missions, each marked cleared if it is cleared now or was recorded as cleared before.
	/// </summary>
	public void UpdateTimeDetailPanel (SystemManager systemManager) {
		Canvas canvas = GameObject.Find ("Canvas").GetComponent<Canvas> ();
		StageMissionData mission = stage.GetMainMission ();
		canvas.transform.FindChild ("TimeDetailPanel/TextMainMission").GetComponent<Text> ().text = mission.mission_name;

		//試合終了後にUpdateしているのでStageDataには最新情報が入ってません
		//よってここで再度ロードしてます
		UserQuestData userQuestOld = UserQuestManager.Instance.Get (stage.quest_id);
		// If no saved quest exists, an empty record stands in for it, and the bonus flags are read
		// from its detail entry for this stage number.
		if (userQuestOld == null) {
			userQuestOld = new UserQuestData ();
		}
		bool[] bonusCleareds = new bool[]{
			userQuestOld.detail[stage.stage_number-1].bonus1_cleared,
			userQuestOld.detail[stage.stage_number-1].bonus2_cleared,
			userQuestOld.detail[stage.stage_number-1].bonus3_cleared
		};
		StageMissionData[] bonus = stage.GetBonusMissions ();
		for (int i = 0; i < bonus.Length; i++) {
			// The panel has slots for three bonus missions only, so any further missions are not
			// shown.
			if (i >= 3)
				break;
			bool cleared = bonusCleareds [i];
			if (IsMissionClear (systemManager, bonus [i])) {
				cleared = true;
			}
			canvas.transform.FindChild ("TimeDetailPanel/PanelBonus" + (i + 1) + "/Image").gameObject.SetActive (cleared);
			Text panelText = canvas.transform.FindChild ("TimeDetailPanel/PanelBonus" + (i + 1) + "/TextDetail").GetComponent<Text> ();
			panelText.text = bonus [i].mission_name;
		}
	}
	/// <summary>
	/// Clearing the main mission goes to the clear flow; otherwise the GameOver scene is loaded
	/// additively on top, and Resume unloads it again.
	/// </summary>
	public override IEnumerator GameOver(SystemManager systemManager) {
		AudioManager.Instance.PlayBGM ("menu_BGM_20150525", 3f);
		// クリアの場合とそうでない場合とシーン分ける
		if (IsGameClear (systemManager)) {
			// やったー＼(^o^)／
			yield return systemManager.StartCoroutine (upStageClear (systemManager));
		} else {
			// おしいー (´・ω・｀)
			SceneManager.LoadScene ("GameOver", LoadSceneMode.Additive);
		}
	}
	/// <summary>
	/// Restores the ball limit and out count the same way Start does, resets play and runner state,
	/// removes the GameOver scene and readies the first pitch.
	/// </summary>
	public void Resume () {
		// ゲームやり直し
		this.ballCount = this.stage.ball_limit == 0 ? -1 : this.stage.ball_limit;
		this.systemManager.outCount = this.stage.out_limit == 0 ? 0 : 3-this.stage.out_limit;
		this.systemManager.InitPlayCondition ();
		this.systemManager.GetRunnerSituation ();
		SceneManager.UnloadScene ("GameOver");
		// ここから1投目投げさせる
		this.systemManager.GetBallManager ().PitchingStandBy ();
	}
	// ステージデータをセットする。
	public void SetStage (StageData stage) {
		this.stage = stage;
		this.mainMission = stage.StageMissions [0];
	}
	// 戦略ボード使用したかどうかの情報をセットする。
	public void SetStrategyBoard (float useStrategyBoard) {
		this.useStrategyBoard = useStrategyBoard;
	}
	//特例対応
	public override bool IsNoCount () {
		return this.stage.ball_limit > 0;
	}
	// ステージクリアAPI投げて終了するコルーチン
	public IEnumerator upStageClear (SystemManager systemManager) {
		JsonData request = new JsonData ();
		request ["user_id"] = UserManager.User.user_id;
		request ["access_key"] = UserManager.User.access_key;
		request ["quest_id"] = this.stage.quest_id;
		request ["stage_id"] = this.stage.stage_id;
		request ["stage_number"] = this.stage.stage_number;
		request ["strategy_board"] = this.useStrategyBoard;
		request ["batters"] = new JsonData {};
		// The stats row index follows the order of batters, so that order must match the rows
		// filled by Result.
		for (int i = 0; i < this.batters.Length; i++) {
			TeamMemberData batter = this.batters [i];
			request ["batters"] [batter.player_id.ToString ()] = new JsonData ();
			request ["batters"][batter.player_id.ToString ()]["hit"] = this.batterPerformance [i, 1];
			request ["batters"][batter.player_id.ToString()]["twobase_hit"] = this.batterPerformance [i, 2];
			request ["batters"][batter.player_id.ToString()]["threebase_hit"] = this.batterPerformance [i, 3];
			request ["batters"][batter.player_id.ToString()]["homerun"] = this.batterPerformance [i, 4];
		}
		StageMissionData[] bonusMissions = this.stage.GetBonusMissions ();
		request ["bonus"] = new JsonData();
		// Each bonus flag is 1 only when that bonus mission exists and is cleared in this game.
		request["bonus"]["0"] = bonusMissions.Length > 0 && this.IsMissionClear (systemManager, bonusMissions [0]) ? 1 : 0;
		request["bonus"]["1"] = bonusMissions.Length > 1 && this.IsMissionClear (systemManager, bonusMissions [1]) ? 1 : 0;
		request["bonus"]["2"] = bonusMissions.Length > 2 && this.IsMissionClear (systemManager, bonusMissions [2]) ? 1 : 0;

		//API側と齟齬が出てクリアボーナス二重取得の可能性があるのでデータ読んで判定して省く
		//既に取得済みの場合は0を入れておいて+0にする
		UserQuestData userQuestOld = UserQuestManager.Instance.Get (stage.quest_id);
		if (userQuestOld != null) {
			// The saved detail is indexed by stage number minus one, so stage 1 reads entry 0.
			UserQuestData.Detail userQuestDetail = userQuestOld.detail [this.stage.stage_number - 1];
			if (userQuestDetail.bonus1_cleared) {
				// Bonus flags already recorded as cleared are sent as 0 so they are not granted
				// twice.
				request["bonus"][0] = 0;
			}
			if (userQuestDetail.bonus2_cleared) {
				request["bonus"][1] = 0;
			}
			if (userQuestDetail.bonus3_cleared) {
				request["bonus"][2] = 0;
			}
		}

		// ステージクリア報酬もらう
		WebAPI webApi = WebAPI.Instance;
		yield return systemManager.StartCoroutine (webApi.RequestApi ("clearStage", request, false));
		var clearStageData = webApi.GetObject<BattingResultData> ();
		// クエスト情報はAPIで取ってくるのはUserQuestManagerのDBみてるのAPIで更新後にSyncしても、更新前の情報をキャッシュから取ってSyncしちゃってるのでズレが出る。
		// このサーバから返ってくるクエスト情報使えばキャッシュから最新情報を引っ張れる気がする。
		UserQuestData userQuest = clearStageData.user_quest;
		if (userQuest != null) {
			// 気休め程度に同期しておくが・・
			yield return UserManager.Instance.Sync (false);
			if (userQuest.cleared) {
				// Each quest is treated as nine stages, so quest 2 gives 18 as its last stage id.
				int last_stage_id = userQuest.quest_id * 9;// 大メニューあたりの最終ステージ
				// 保存しておかないとずっと解放されないので更新しておく
				if (UserManager.UserStatus.cleared_stage < last_stage_id) {
					UserManager.UserStatus.cleared_stage = last_stage_id;
					UserManager.Instance.Save ();
				}
			}
		}
		// ミッション情報送信 プレイヤー情報を一緒に投げる。
		JsonData param = new JsonData ();
		param ["user_id"] = UserManager.User.user_id;
		param ["access_key"] = UserManager.User.access_key;
		// Builds a comma-separated id list; for example, players 12, 34 and 56 give "12,34,56".
		param ["player_ids"] = this.batters [0].player_id.ToString ();
		for (int i = 1; i < this.batters.Length; i++) {
			param ["player_ids"] += "," + this.batters [i].player_id;
		}
		yield return systemManager.StartCoroutine(webApi.RequestApi("StageClearConditions", param, false));
		int[] get_exps = new int[this.batters.Length];
		// Matches the returned members to the batters by player id, so each batter keeps its slot
		// and its experience stays aligned with it; a batter with no match keeps its old data and
		// gets 0 experience.
		for (int i=0; i<this.batters.Length; i++) {
			for (int j = 0; j < clearStageData.team_members.Length; j++) {
				if (this.batters[i].player_id == clearStageData.team_members[j].player_id) {
					this.batters [i] = clearStageData.team_members [j];
					get_exps [i] = clearStageData.get_exps [j];
					break;
				}
			}
		}
		BattingResultData.Instance.user_quest = clearStageData.user_quest;
		BattingResultData.Instance.present_id = clearStageData.present_id;
		BattingResultData.Instance.get_exps = get_exps;
		BattingResultData.Instance.team_members = batters;
		// ここで最終情報が揃ったので打撃を終了して終了シーンへ
		SystemManager.battingBase = new BattingBase ();
		SceneManager.LoadScene ("GameClear");
	}
}

/*
 * Lets the player spend growth points on technique, power and run for each member of the shared
 * battle result in turn. NextPlayer skips members with no points left, loads the member's level
 * caps and resets the pending increments. The three buttons move points between the pool and the
 * increments, and Build redraws the totals. SaveParameters sends the new totals and resyncs team
 * members. It then reloads this scene if another member still has points, or otherwise leaves for
 * the present screen or the rank battle top.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public class Levelup : PlayerView {
	/// <summary>
	/// Position in team_members of the member being edited; a reloaded scene starts again at 0 and
	/// skips members whose points are already spent.
	/// </summary>
	private int index = 0;

	public Text techniqueText;
	public Text powerText;
	public Text runText;
	public Text pointText;

	public LevelcapPatternData levelcap;

	/// <summary>
	/// Pending increments on top of the member's stored stats, with point holding what is still
	/// unassigned.
	/// </summary>
	private int technique;
	private int power;
	private int run;

	private int point;

	private TeamMemberData teamMember;

	void Start() {
		StartCoroutine(NextPlayer());
	}

	private IEnumerator NextPlayer() {
		if (!MasterManager.Instance.IsSyncComplete()) {
			yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
		}
		if (!UserManager.Instance.IsSyncComplete()) {
			yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
		}

		if (index >= BattingResultData.Instance.team_members.Length) {
			if (BattingResultData.Instance.present_id != 0) {
				EventManager.Instance.NextScene("GetPresent", LoadSceneMode.Single);
			}
			else {
				GameManager.Instance.GoRankBattleTop();
			}
			yield break;
		}

		// クリア用データの取得
		int playerId = BattingResultData.Instance.team_members[index].player_id;
		teamMember = DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Get(playerId);
		
		int growthPoint= teamMember.GetGrowthPoint();
		int usedGrowthPoint = teamMember.GetUsedGrowthPoint();
		int point = growthPoint - usedGrowthPoint;
		// A member with no points left is skipped by recursing with the next index until one is
		// found or the list ends.
		if (point <= 0) {
			this.index++;
			yield return NextPlayer();
			yield break;
		}

		AudioManager.Instance.PlaySE("level_up", 0f);

		this.levelcap = DataTableBase<LevelcapPatternMaster, LevelcapPatternData>.Instance.Get(teamMember.Player.levelcap_pattern, teamMember.rank);

		technique = 0;
		power = 0;
		run = 0;
		this.point = point;

		Initialize(teamMember.player_id);
		Build();
	}

	public void OnTechniqueButton(int value) {
		// A change is refused if it makes the pending increment negative or pushes stored stat
		// plus increment above the cap. Example: technique 40, cap 42 and pending 2 refuses +1 but
		// allows -1, which returns a point.
		if (this.technique + value < 0 || teamMember.technique+this.technique+value > levelcap.technic_max) {
			return;
		}
		// Adding needs at least one point left, while removing always returns points to the pool.
		if (value > 0 && this.point <= 0) {
			return;
		}
		this.technique += value;
		this.point -= value;
		Build();
	}

	public void OnPowerButton(int value) {
		if (this.power + value < 0 || teamMember.power+this.power+value > levelcap.power_max) {
			return;
		}
		if (value > 0 && this.point <= 0) {
			return;
		}
		this.power += value;
		this.point -= value;
		Build();
	}

	public void OnRunButton(int value) {
		if (this.run + value < 0 || teamMember.run+this.run+value> levelcap.run_max) {
			return;
		}
		if (value > 0 && this.point <= 0) {
			return;
		}
		this.run += value;
		this.point -= value;
		Build();
	}

	void Build() {
		techniqueText.text = (teamMember.technique + technique).ToString();
		powerText.text = (teamMember.power + power).ToString();
		runText.text = (teamMember.run + run).ToString();

		pointText.text = point.ToString();
	}

	public void OnNextButton() {
		// All points must be assigned before saving; otherwise the alert panel is shown.
		if (point > 0) {
			this.transform.FindChild("AlertPanel").gameObject.SetActive(true);
			return;
		}

		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);

		StartCoroutine(SaveParameters());
	}

	public IEnumerator SaveParameters() {

		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		param["player_id"] = this.teamMember.player_id;
		// Absolute totals are sent, not the increments.
		param["technique"] = this.teamMember.technique + this.technique;
		param["power"] = this.teamMember.power + this.power;
		param["run"] = this.teamMember.run + this.run;

		yield return WebAPI.Instance.RequestApi("Levelup", param, false);
		yield return DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Sync();

		SceneManager.UnloadScene("Loading");

		this.index++;
		// Checks the remaining members against the freshly synced data to decide whether another
		// level-up round is needed.
		for (int i=this.index; i<BattingResultData.Instance.team_members.Length; i++) {
			int playerId = BattingResultData.Instance.team_members[i].player_id;
			TeamMemberData teamMember = DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Get(playerId);
			
			int growthPoint = teamMember.GetGrowthPoint();
			int usedGrowthPoint = teamMember.GetUsedGrowthPoint();
			int point = growthPoint - usedGrowthPoint;
			if (point > 0) {
				SceneManager.LoadScene("Levelup");
				yield break;
			}
		}

		if (BattingResultData.Instance.present_id != 0) {
			EventManager.Instance.NextScene("GetPresent", LoadSceneMode.Single);
		}
		else {
			GameManager.Instance.GoRankBattleTop();
		}
	}
}

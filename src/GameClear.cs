/*
 * Shows the post-clear screen once master and user data have synced. It fills up to four player
 * panels from the shared batting result, pairing each team member with the experience at the same
 * index of get_exps. The next button goes to the level-up scene if any member has unspent growth
 * points. Otherwise it goes to the present screen or to the rank battle top.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public class GameClear : MonoBehaviour {
	public ClearPlayerView[] playerViews;

	void Start () {
		StartCoroutine(Initialize());
	}

	private IEnumerator Initialize() {
		if (!MasterManager.Instance.IsSyncComplete()) {
			yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
		}
		if (!UserManager.Instance.IsSyncComplete()) {
			yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
		}

		BattingResultData clearData = BattingResultData.Instance;

		// Only four panels are filled here; later members are not shown, but the next button still
		// checks them.
		for (int i=0; i<clearData.team_members.Length; i++) {
			if (i >= 4) {
				break;
			}

			int playerId = clearData.team_members[i].player_id;
			int exp = clearData.get_exps[i];
			
			playerViews[i].Initialize(playerId, exp);
			playerViews[i].gameObject.SetActive(true);
		}
	}

	public void OnNextButton() {
		BattingResultData clearData = BattingResultData.Instance;

		for (int i=0; i<clearData.team_members.Length; i++) {
			int playerId = clearData.team_members[i].player_id;
			TeamMemberData teamMember = DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Get(playerId);

			int growthPoint = teamMember.GetGrowthPoint();
			int usedGrowthPoint = teamMember.GetUsedGrowthPoint();

			// These are the growth points not yet spent; one member with any left is enough to
			// open the level-up scene.
			int point = growthPoint - usedGrowthPoint;
			if (point > 0) {
				// レベルアップに進む
				SceneManager.LoadScene("Levelup");
				return;
			}
		}

		// レベルアップがない場合
		if (BattingResultData.Instance.present_id != 0) {
			EventManager.Instance.NextScene("GetPresent", LoadSceneMode.Single);
		}
		else {
			GameManager.Instance.GoRankBattleTop();
		}
	}
}

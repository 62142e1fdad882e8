using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections.Generic;

using LitJson;

public class ClearPlayerView : PlayerView {
	/// <summary>
	/// isLevelUp is true when the exp gained inside the current level is less than stageExp, meaning a
	/// level boundary was crossed.
	/// </summary>
	public void Initialize(int playerId, int stageExp) {
		Dictionary<string, string> values = new Dictionary<string, string>();
		values["STAGE_EXP"] = stageExp.ToString();
		this.Initialize(playerId, values);

		TeamMemberData teamMember = DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Get(playerId);
		int currentLevelExp = teamMember.GetCurrentLevelExp();
		// Example: exp 1250 with current level starting at 1200 gives 50; a stage exp of 80 then
		// sets isLevelUp.
		int gotExp = teamMember.exp-currentLevelExp;

		bool isLevelUp = (gotExp < stageExp);

		LevelupIf[] levelupIfs =  transform.gameObject.GetComponentsInChildren<LevelupIf>();
		foreach (LevelupIf levelupIf in levelupIfs) {
			levelupIf.Initialize(isLevelUp);
		}	
	}
}

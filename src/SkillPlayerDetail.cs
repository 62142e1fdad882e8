/*
 * Lists, for each of the player's skills, the next step the member can acquire, along with the
 * user's ticket count and the player card. Initialize waits for the master and user syncs and then
 * builds one SkillPanel per step under SkillContents. UpdateSkill clears those rows and runs
 * Initialize again. The member comes from the static playerId.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SkillPlayerDetail : PlayerView
{
	public static int playerId = 0;
	public GameObject prefab;

    public GameObject skillDetailPanel;

	public SkillItemList SkillItemList;

	public Text UserHaveTickets;

	public GameObject SkillSuccessPanel;

	public PlayerImage Card;

	private void Start()
	{
		// Once the tutorial has ended, Home is requested, although Initialize still starts below.
		if (UserManager.UserStatus.tutorial_state == UserStatusData.TutorialState.END) {
			EventManager.Instance.NextScene("Home", LoadSceneMode.Single, true);
		}
		StartCoroutine( Initialize() );
	}

	public IEnumerator Initialize()
	{
		// Wait MasterManager
		if (!MasterManager.Instance.IsSyncComplete())
		{
			yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
		}

		// Wait UserManager
		if (!UserManager.Instance.IsSyncComplete())
		{
			yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
		}


		Initialize( playerId );

		UserHaveTickets.text = UserItemManager.Instance.GetAmount(ItemData.ItemID.MOUKODAMASHII).ToString();

		var playerSkillMasters = PlayerSkillMaster.Instance.ToArray().Where( m => m.player_id == playerId ).ToArray();
		
		foreach( var playerSkillMaster in playerSkillMasters ) {

			// 選手スキル情報
			var playerSkill = MemberSkillManager.Instance.ToArray ().Where (m => m.player_id == playerId && m.skill_id == playerSkillMaster.skill_id).FirstOrDefault ();
			// A skill the member has not learned counts as being at its initial level from the
			// player skill master.
			var playerSkillLevel = playerSkill != null ? playerSkill.skill_level : playerSkillMaster.skill_level_initial;
			// The row whose pre_skill_level equals the current level is the next step; for
			// example, a member at level 2 gets the row leading on from 2. When no such row
			// exists, that skill gets no panel.
			var skill = SkillMaster.Instance.ToArray ().Where (m => m.skill_id == playerSkillMaster.skill_id && m.pre_skill_level == playerSkillLevel).FirstOrDefault ();
			if (skill == null)
				continue;

            GameObject addObject = Instantiate(prefab);
            addObject.transform.SetParent(this.transform.Find("PlayerSkill/SkillPlate/SkillContents"), false);
            SkillPanel panel = addObject.GetComponent<SkillPanel>();
            panel.Initialize(playerId, skill.skill_id, skill.skill_level);
            panel.skillDetailPanel = skillDetailPanel.GetComponent<SkillView>();
		}
            
        this.SetSkillResult(playerId);
	}

	public void UpdateSkill()
	{
		// The old rows go before Initialize adds the new ones.
		foreach (Transform child in this.transform.Find("PlayerSkill/SkillPlate/SkillContents")) {
			Destroy(child.gameObject);
		}
		StartCoroutine( Initialize() );
	}

	public void SetSkillResult(int playerId) {
		Card.LoadByPlayerId ( playerId, 0 );
	}
}

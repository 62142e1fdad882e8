/*
 * Shows one team member's detail screen. It adds a skill button for each of the member's skills,
 * fills the shared player view once the master and user syncs finish, and has a promote button
 * that opens KakuseiPreparation. The member comes from the static playerId set by the caller.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MemberDetail : PlayerView
{
	public static int playerId = 0;

	public GameObject skillContents;
	public GameObject skillPrefab;

	public SkillDetailPanel skillDetailPanel;

	public Image kakuseImage;

	public Sprite kakuseMaxSprite;


	public void Start()
	{
		TeamMemberData member = TeamMemberManager.Instance.Get( playerId );
		if (member != null) {
			// At rank 5 or above, the promote button is disabled but keeps a white disabled color
			// so the max sprite is not greyed out.
			if (member.rank >= 5) {
				kakuseImage.sprite = kakuseMaxSprite;
				ColorBlock colors = kakuseImage.GetComponent<Button>().colors;
				colors.disabledColor = Color.white;
				kakuseImage.GetComponent<Button>().colors = colors;
				kakuseImage.GetComponent<Button>().interactable = false;

			}

			MemberSkillData[] skills = MemberSkillManager.Instance.GetMemberSkills(member.player_id);
			for (var i = 0; i < skills.Length; i++)
			{
				// Each button gets the shared detail panel so that a click can fill it and open
				// it.
				var skillObject = GameObject.Instantiate(skillPrefab);
				skillObject.transform.SetParent(skillContents.transform, false);
				var skillButton = skillObject.GetComponent<SkillButton>();
				skillButton.Initialize(playerId, skills[i].skill_id, skills[i].skill_level);
				skillButton.skillDetailPanel = skillDetailPanel;
			}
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
	}

	public void OnClick()
	{
        AudioManager.Instance.PlayOK();
        // An id of 0 means no member is chosen, so the screen goes back.
        if ( playerId == 0 )
		{
			EventManager.Instance.Back();
		}
		else
		{
			KakuseiPreparation.playerId = playerId;
			EventManager.Instance.NextScene( "KakuseiPreparation", LoadSceneMode.Single, true );
		}
	}
}

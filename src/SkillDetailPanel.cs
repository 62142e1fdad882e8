/*
 * Shows the detail panel for one skill; its button passes the stored member id to
 * SkillPlayerDetail's static field and loads that scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SkillDetailPanel : SkillView
{
	public int playerId;

	public void Initialize(int playerId, int skillId, int skillLevel)
	{
		this.playerId = playerId;

		Initialize( skillId, skillLevel );
	}

	public void OnClick()
	{
		SkillPlayerDetail.playerId = playerId;
        AudioManager.Instance.PlayOK();
        EventManager.Instance.NextScene( "SkillPlayerDetail", LoadSceneMode.Single, true );
	}
}

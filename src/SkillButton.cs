/*
 * Represents one skill entry that remembers its member id, so a click can fill the shared detail
 * panel with this skill and open it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillButton : SkillView
{
	public int playerId;

	public SkillDetailPanel skillDetailPanel;

	public void Initialize(int playerId, int skillId, int skillLevel)
	{
		this.playerId = playerId;

		Initialize( skillId, skillLevel );
	}

	public void OnClick()
	{
		skillDetailPanel.Initialize(playerId, skillId, skillLevel);
        AudioManager.Instance.PlayOK();
        EventManager.Instance.NextPanel( skillDetailPanel.gameObject );
	}
}

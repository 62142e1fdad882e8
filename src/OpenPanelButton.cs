/*
 * Plays the OK sound and opens the assigned panel through the event history; the panel can be
 * swapped at runtime.
 */
using UnityEngine;

public class OpenPanelButton : ButtonBase
{
	public GameObject panel;
	public bool adjustPosition = true;
	public bool history = true;

	public override void OnClick()
	{
		AudioManager.Instance.PlayOK();

		EventManager.Instance.NextPanel(panel, adjustPosition, history);
	}

	public void SetGameObjectPanel(GameObject pnl) {
		panel = pnl;
	}
}

/*
 * Plays the cancel sound and steps back through the event history.
 */
using UnityEngine;

public class BackButton : ButtonBase
{
	public override void OnClick()
	{
		AudioManager.Instance.PlayCancel();
		EventManager.Instance.Back();
	}
}

/*
 * Closes a panel either by going back in history or by hiding it directly, then reloads the Help
 * scene if it is the current one.
 */
using UnityEngine;

public class ClosePanelButton : ButtonBase
{
	public GameObject panel;
	public bool history = true;

	public override void OnClick()
	{
		AudioManager.Instance.PlayCancel();
        if (history)
        {
            EventManager.Instance.Back();
        }
        else
        {
            panel.SetActive(false);
        }

        if(Application.loadedLevelName == "Help") {
            Application.LoadLevel("Help");
        }
	}
}

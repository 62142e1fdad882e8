/*
 * Plays the OK sound and opens a scene whose name, load mode and history flag come from the
 * fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneButton : ButtonBase
{
	public LoadSceneMode mode;
	public string sceneName = string.Empty;
	public bool history = true;

	public override void OnClick()
	{
		AudioManager.Instance.PlayOK();

		EventManager.Instance.NextScene(sceneName, mode, history);
	}

}

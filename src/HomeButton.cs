/*
 * Clears the bundle cache and returns to the Home scene without a sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeButton : ButtonBase
{
	public override void OnClick()
	{
		Caching.CleanCache();

		EventManager.Instance.NextScene("Home", LoadSceneMode.Single, true);
	}
}

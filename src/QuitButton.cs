using UnityEngine;

/// <summary>
/// Exits the application on click, with no sound.
/// </summary>
public class QuitButton : ButtonBase
{
	public override void OnClick()
	{
		Application.Quit();
	}
}

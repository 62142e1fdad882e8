/*
 * Shows the user's current stamina from UserStatus on each Reload.
 */
using UnityEngine;
using UnityEngine.UI;

public class StaminaText : TextBase {
	override protected string Text {
		get {
			return UserManager.UserStatus.stamina_curr.ToString();
		}
	}
}

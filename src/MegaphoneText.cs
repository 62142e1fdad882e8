/*
 * Shows the user's megaphone count from UserStatus on each Reload.
 */
using UnityEngine;
using UnityEngine.UI;

public class MegaphoneText : TextBase {
	override protected string Text {
		get {
			return UserManager.UserStatus.megaphone.ToString();
		}
	}
}

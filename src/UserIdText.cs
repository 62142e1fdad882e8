/*
 * Shows the logged-in user's id from UserManager.User on each Reload.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserIdText : TextBase {
	override protected string Text {
		get {
			return UserManager.User.user_id.ToString();
		}
	}
}

/*
 * Sets the transfer password after local checks for length and a matching confirmation, showing
 * each failure in an OK dialog. Valid input is sent with the user's credentials to
 * SetModelChangePassword behind a Loading scene. User data is then resynced, and a dialog reports
 * whether the password was set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class SetModelChangePasswordController : MonoBehaviour {
	public InputField passwordInput;
	public InputField confirmPasswordInput;

	public void OnClick() {
		StartCoroutine( Save() );
	}

	private IEnumerator Save() {
		string alert = string.Empty;
		// Length is checked first, so it is the only error reported even if the confirmation also
		// differs; 5 characters fails, while 6 and 10 pass.
		if ( passwordInput.text.Length < 6 || passwordInput.text.Length > 10 ) {
			alert = "パスワードは\n６～１０文字で\nご入力ください。";
		} else if ( passwordInput.text != confirmPasswordInput.text ) {
			alert = "パスワードと\n確認用パスワードが\n異なっています。";
		}
		// 入力エラー
		if ( alert != string.Empty ) {
			MessageBox messageBox = GameManager.Instance.CreateMessageBox();
			messageBox.Open( alert, MessageBox.Buttons.OK );
			yield return messageBox.WaitClick();
			GameObject.Destroy( messageBox.gameObject );

			yield break;
		}

		SceneManager.LoadScene( "Loading", LoadSceneMode.Additive );
		LitJson.JsonData param = new LitJson.JsonData();
		param[ "user_id" ] = UserManager.User.user_id;
		param[ "access_key" ] = UserManager.User.access_key;
		param[ "password" ] = passwordInput.text;
		yield return WebAPI.Instance.RequestApi( "SetModelChangePassword", param );
		// Any result other than the string false counts as set, and the resync runs either way.
		bool isSet = WebAPI.Instance.GetResult() != "false";
		yield return UserManager.Instance.Sync();
		SceneManager.UnloadScene( "Loading" );

		MessageBox messageBox2 = GameManager.Instance.CreateMessageBox();
		messageBox2.Open( isSet ? "引継ぎ用パスワードを\n設定しました。" : "引継ぎ用パスワードを\n設定できませんでした。", MessageBox.Buttons.OK );
		yield return messageBox2.WaitClick();
		GameObject.Destroy( messageBox2.gameObject );
	}
}

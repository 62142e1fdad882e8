/*
 * Handles account transfer: the button sends the entered transfer ID and password to the
 * ModelChange API behind a Loading scene, then hides the form and shows either the completion
 * panel or the error panel. On success, the returned user ID, name, access key, type and status
 * overwrite UserManager.User and are saved. Close resets the panels to show the form again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class ModelChangeController : MonoBehaviour {
	public InputField userIdInput;
	public InputField passwordInput;

	public GameObject formPanel;

	public GameObject completePanel;

	public GameObject errorPanel;

	public void OnClick() {
		StartCoroutine( ModelChange() );
	}

	public void Close() {
		this.completePanel.SetActive( false );
		this.errorPanel.SetActive( false );
		this.formPanel.SetActive( true );
	}

	// ここで引継ぎ
	private IEnumerator ModelChange() {
		SceneManager.LoadScene( "Loading", LoadSceneMode.Additive );
		LitJson.JsonData param = new LitJson.JsonData();
		param[ "model_change_id" ] = this.userIdInput.text;
		param[ "password" ] = this.passwordInput.text;
		yield return WebAPI.Instance.RequestApi( "ModelChange", param );
		SceneManager.UnloadScene( "Loading" );

		UserData userData = WebAPI.Instance.GetObject< UserData >();
		this.formPanel.SetActive( false );
		// A null result, or one whose IsValid is false, shows the error panel and leaves the
		// stored user untouched.
		if ( userData != null && userData.IsValid() ) {
			this.completePanel.SetActive( true );
			UserManager.User.user_id = userData.user_id;
			UserManager.User.user_name = userData.user_name;
			UserManager.User.access_key = userData.access_key;
			UserManager.User.user_type = userData.user_type;
			UserManager.User.status = userData.status;
			UserManager.Instance.Save();
		} else {
			this.errorPanel.SetActive( true );
		}
	}
}

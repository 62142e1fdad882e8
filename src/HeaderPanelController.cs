/*
 * Each frame shows stamina as text and on a slider, adding one point per full minute since
 * UserManager.UserStatusStaminaTime, capped at stamina_max, plus a countdown to the next point.
 * Whole minutes are written back into the shared UserStatus, and the timestamp moves forward by
 * the same amount, so leftover seconds carry into later frames. RecoverStamina plays a sound,
 * spawns the stamina message box prefab and removes any WebViewObject. DoRecoverStamina asks for
 * confirmation, calls the RecoverStamina API with type item behind a Loading scene, then resyncs
 * items and user data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class HeaderPanelController : MonoBehaviour {
	public Text lifeText;
	public Text timerText;
	public Slider staminaSlider;

	// Update is called once per frame
	void Update() {
		float timeSpan = Time.time - UserManager.UserStatusStaminaTime;
		// E.g. 130 s elapsed gives min 2, so two points are added and the stamp advances 120 s,
		// leaving 10 s toward the next point.
		int min = (int)( timeSpan / 60.0f );
		// The countdown reaches 0:00 on the last second; e.g. 10.4 s elapsed gives sec 10 and shows
		// 0:49.
		int sec = (int)( timeSpan % 60.0f );
		// The shown value is capped here; the stored stamina_curr below is raised only up to it.
		int stamina_curr = UserManager.UserStatus.stamina_curr + min;
		if ( stamina_curr > UserManager.UserStatus.stamina_max ) {
			stamina_curr = UserManager.UserStatus.stamina_max;
		}
		if( min > 0 ) {
			UserManager.UserStatusStaminaTime += 60 * min;
			// Max keeps a stored value that is already above stamina_max from being lowered to the
			// cap.
			UserManager.UserStatus.stamina_curr = System.Math.Max( UserManager.UserStatus.stamina_curr, stamina_curr );
		}

		this.lifeText.text = stamina_curr + "/" + UserManager.UserStatus.stamina_max;
		
		this.staminaSlider.value = stamina_curr;
		this.staminaSlider.maxValue = UserManager.UserStatus.stamina_max;
		
		if ( stamina_curr >= UserManager.UserStatus.stamina_max ) {
			this.timerText.text = "0:00";
			return;
		}
		this.timerText.text = string.Format( "{0}:{1:00}", ( sec >= 60 ) ? 1 : 0, 59 - sec % 60 );
	}

	public void RecoverStamina() {
		AudioManager.Instance.PlayOK();

		MessageBox messageBox = Instantiate( Resources.Load< GameObject >( "Prefabs/StaminaMessageBox" ) ).GetComponent< MessageBox >();
		if ( GameObject.Find( "WebViewObject" ) ) {
			Destroy( GameObject.Find( "WebViewObject" ).gameObject );
		}
	}

	// スタミナ回復
	public IEnumerator DoRecoverStamina() {
		// 「スタミナ回復」を使用しますか？
		MessageBox messageBox = GameManager.Instance.CreateMessageBox();
		messageBox.Open( "「スタミナ回復」を使用して\nスタミナを回復しますか？", MessageBox.Buttons.YES_NO );
		yield return messageBox.WaitClick();
		MessageBox.Result mbResult = messageBox.GetResult();
		GameObject.Destroy( messageBox.gameObject );

		// 確認ダイアログで許可が出なかったら抜ける
		if ( mbResult != MessageBox.Result.YES ) {
			yield break;
		}

		// スタミナ回復
		SceneManager.LoadScene( "Loading", LoadSceneMode.Additive );
		LitJson.JsonData param = new LitJson.JsonData();
		param[ "user_id" ] = UserManager.User.user_id;
		param[ "access_key" ] = UserManager.User.access_key;
		param[ "type" ] = "item";
		yield return WebAPI.Instance.RequestApi( "RecoverStamina", param );
		string result = WebAPI.Instance.GetResult();

		// Only the literal result false counts as failure; the Loading scene is unloaded before
		// leaving so it does not stay over the screen.
		if ( result == "false" ) {
			SceneManager.UnloadScene( "Loading" );
			yield break;
		}
		yield return DataTableBase< UserItemManager, UserItemData >.Instance.Sync();
		yield return UserManager.Instance.Sync();
		SceneManager.UnloadScene( "Loading" );

		MessageBox messageBox2 = GameManager.Instance.CreateMessageBox();
		messageBox2.Open( "スタミナを回復しました", MessageBox.Buttons.OK );
		yield return messageBox2.WaitClick();
		GameObject.Destroy( messageBox2.gameObject );
	}
}

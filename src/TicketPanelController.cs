/*
 * Each frame shows the ticket count as text and on a slider, adding one ticket per full 5400
 * seconds since UserManager.UserStatusTicketTime, capped at ticket_max, plus an mm:ss countdown to
 * the next ticket. Whole periods are written back into the shared UserStatus, and the timestamp
 * moves forward by them, keeping the remainder. RecoverTicket only plays a sound and spawns the
 * ticket message box prefab. DoRecoverTicket calls RecoverTicket with type item behind a Loading
 * scene, resyncs items and user data, then confirms.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class TicketPanelController : MonoBehaviour {
	public Text lifeText;
	public Text timerText;
	public Slider ticketSlider;

	// Update is called once per frame
	void Update() {
		float timeSpan = Time.time - UserManager.UserStatusTicketTime;
		// min counts whole 5400 s periods; e.g. 11000 s elapsed gives 2 tickets, and the stamp
		// advances 10800 s.
		int min = (int)( timeSpan / 5400.0f );
		// The countdown reaches 00:00 on the last second; e.g. 100.2 s elapsed gives sec 100 and
		// shows 88:19.
		int sec = (int)( timeSpan % 5400.0f );
		// The shown value is capped here; the stored ticket_curr below is raised only up to it.
		int ticket_curr = UserManager.UserStatus.ticket_curr + min;
		if ( ticket_curr > UserManager.UserStatus.ticket_max ) {
			ticket_curr = UserManager.UserStatus.ticket_max;
		}
		if( min > 0 ) {
			UserManager.UserStatusTicketTime += 5400 * min;
			// Max keeps a stored count that is already above ticket_max from being lowered to the
			// cap.
			UserManager.UserStatus.ticket_curr = System.Math.Max( UserManager.UserStatus.ticket_curr, ticket_curr );
		}

		this.lifeText.text = ticket_curr + "/" + UserManager.UserStatus.ticket_max;
		
		this.ticketSlider.value = (float)ticket_curr;
		this.ticketSlider.maxValue = (float)UserManager.UserStatus.ticket_max;
		
		if ( ticket_curr >= UserManager.UserStatus.ticket_max ) {
			this.timerText.text = "0:00";
			return;
		}
		// 89 - sec / 60 counts the 90 minutes down.
		this.timerText.text = string.Format( "{0:00}:{1:00}", 89 - sec / 60, 59 - sec % 60 );
	}	

	public void RecoverTicket() {
		AudioManager.Instance.PlayOK();

		MessageBox messageBox = Instantiate( Resources.Load< GameObject >( "Prefabs/TicketMessageBox" ) ).GetComponent< MessageBox >();
	}

	public IEnumerator DoRecoverTicket() {
		// チケット回復
		SceneManager.LoadScene( "Loading", LoadSceneMode.Additive );
		LitJson.JsonData param = new LitJson.JsonData();
		param[ "user_id" ] = UserManager.User.user_id;
		param[ "access_key" ] = UserManager.User.access_key;
		param[ "type" ] = "item";

		yield return WebAPI.Instance.RequestApi( "RecoverTicket", param );
		string result = WebAPI.Instance.GetResult();

		if ( result == "false" ) {
			SceneManager.UnloadScene( "Loading" );
			yield break;
		}
		yield return DataTableBase< UserItemManager, UserItemData >.Instance.Sync();
		yield return UserManager.Instance.Sync();
		SceneManager.UnloadScene( "Loading" );

		MessageBox messageBox = GameManager.Instance.CreateMessageBox();
		messageBox.Open( "チケットを回復しました", MessageBox.Buttons.OK );
		yield return messageBox.WaitClick();
		GameObject.Destroy( messageBox.gameObject );
	}
}

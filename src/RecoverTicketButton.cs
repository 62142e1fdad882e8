/*
 * Lets the user refill tickets with megaphones, with the button enabled only while the rank
 * battle's available flag is 1. DoRecoverTicket shows a notice when tickets are at ticket_max and
 * opens the Shop scene when fewer than 300 megaphones are held. Otherwise it asks for
 * confirmation, calls the RecoverTicket API with type megaphone behind a Loading scene, resyncs
 * items and user data, and reports success.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class RecoverTicketButton : ButtonBase {

	public void Start() {
		if ( GameManager.Instance.rankBattle.available == 1 ) {
			this.GetComponent<Button>().interactable = true;
		} else {
			this.GetComponent<Button>().interactable = false;
		}
	}

	public void OnClick() {
		StartCoroutine( DoRecoverTicket() );
	}

	public IEnumerator DoRecoverTicket() {
		// すでにマックス
		if ( UserManager.UserStatus.ticket_curr == UserManager.UserStatus.ticket_max ) {
			// Only exact equality counts as full; a count above ticket_max goes on to the
			// megaphone check.
			MessageBox messageBox = GameManager.Instance.CreateMessageBox();
			messageBox.Open( "チケットは既に\n全回復しています。", MessageBox.Buttons.OK );
			yield return messageBox.WaitClick();
			GameObject.Destroy( messageBox.gameObject );

			yield break;
		}

		// 「300メガホン」を使用してチケットを回復しますか？ 消費 or ショップ
		if ( UserManager.UserStatus.megaphone < 300 ) {
			// The shop opens without a dialog, and the recovery does not resume afterwards.
			EventManager.Instance.NextScene ( "Shop", LoadSceneMode.Additive, true );
			yield break;
		}

		MessageBox messageBox2 = GameManager.Instance.CreateMessageBox();
		messageBox2.Open( "「300メガホン」を使用して\nチケットを回復しますか？", MessageBox.Buttons.YES_NO );
		yield return messageBox2.WaitClick();
		MessageBox.Result mbResult2 = messageBox2.GetResult();
		GameObject.Destroy( messageBox2.gameObject );

		// 確認ダイアログで許可が出なかったら抜ける
		if ( mbResult2 != MessageBox.Result.YES ) {
			yield break;
		}

		// チケット回復
		SceneManager.LoadScene( "Loading", LoadSceneMode.Additive );
		LitJson.JsonData param = new LitJson.JsonData();
		param[ "user_id" ] = UserManager.User.user_id;
		param[ "access_key" ] = UserManager.User.access_key;
		param[ "type" ] = "megaphone";
		yield return WebAPI.Instance.RequestApi( "RecoverTicket", param );
		string result = WebAPI.Instance.GetResult();
		// A result of false ends after unloading the Loading scene, with no message shown.
		if ( result == "false" ) {
			SceneManager.UnloadScene( "Loading" );
			yield break;
		}
		yield return DataTableBase< UserItemManager, UserItemData >.Instance.Sync();
		yield return UserManager.Instance.Sync();
		SceneManager.UnloadScene( "Loading" );

		MessageBox messageBox3 = GameManager.Instance.CreateMessageBox();
		messageBox3.Open( "チケットを回復しました", MessageBox.Buttons.OK );
		yield return messageBox3.WaitClick();
		GameObject.Destroy( messageBox3.gameObject );
	}
}

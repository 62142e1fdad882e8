/*
 * Lets the user restore a player's condition with either a recovery drink item or 100 megaphones.
 * SetPlayer stores the player and selects the drink option. ChangeSelect disables the button of
 * the current choice and decides whether Yes is enabled. YesButton either sends a user with fewer
 * than 100 megaphones to the Shop scene or runs DoRecoverConditions. That coroutine confirms
 * megaphone use, calls the RecoverConditions web API, resyncs team members, items and user status,
 * and then closes the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;


public class ConditionDetailPanel : MonoBehaviour {

	public Button drinkButton;
	public Button megaphoneButton;
	public Button yesButton;

	private PlayerData player;

	private Type type;

	public enum Type{
		DRINK,
		MEGAPHONE
	}

	public void Start(){


	}


	public void SetPlayer(PlayerData player) {
		this.player = player;

		// 初期選択をドリンクに設定
		ChangeSelect("drink");
	}

	/// <summary>
	/// Only "drink" and "megaphone" are handled; any other string changes nothing, including the
	/// stored type.
	/// </summary>
	public void ChangeSelect(string type){
		
		if(type == "drink") {
			
			drinkButton.interactable = false;
			megaphoneButton.interactable = true;
			this.type = Type.DRINK;
			
			int drinkAmount = DataTableBase<UserItemManager, UserItemData>.Instance.GetAmount(ItemData.ItemID.RECOVERY_CONDITION);
			Debug.Log("drinkAmount : " + drinkAmount);
			// With zero drinks held, Yes is disabled, so drink recovery cannot start.
			yesButton.interactable = (drinkAmount == 0) ? false : true;
			
		} else if (type == "megaphone") {
			
			drinkButton.interactable = true;
			megaphoneButton.interactable =false;
			this.type = Type.MEGAPHONE;
			// Yes stays enabled even when the megaphone balance is short; YesButton covers that
			// case by opening the shop instead.
			yesButton.interactable = true;
			
		}
		
	}


	public void YesButton() {
		if(this.type == Type.MEGAPHONE) {
			if(UserManager.UserStatus.megaphone < 100){
				EventManager.Instance.NextScene("Shop", LoadSceneMode.Additive, true);
				return;
			}

			StartCoroutine(DoRecoverConditions());
		}else {
			StartCoroutine(DoRecoverConditions());
		}

	}

	private IEnumerator DoRecoverConditions() {

		if(this.type == Type.MEGAPHONE){
			MessageBox messageBox = GameManager.Instance.CreateMessageBox();
			messageBox.Open(string.Format("100メガホンを使用して\n体調を回復しますか？"), MessageBox.Buttons.YES_NO);
			yield return messageBox.WaitClick();
			MessageBox.Result result = messageBox.GetResult();
			Destroy(messageBox.gameObject);
			// Any answer other than YES stops here, before the loading scene opens or any request
			// is sent.
			if(result != MessageBox.Result.YES) {
				yield break;
			}
		}
		
		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
		
		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		param["player_id"] = player.player_id;
		if(this.type == Type.DRINK) {
			param["type"] = "drink";
		}else {
			param["type"] = "megaphone";
		}
		
		yield return WebAPI.Instance.RequestApi("RecoverConditions", param, false);
		
		string result_recover = WebAPI.Instance.GetResult();
		// A "false" result only removes the loading scene: the panel stays open and nothing is
		// resynced.
		if(result_recover == "false"){ 
			SceneManager.UnloadScene("Loading");
			yield break;
		}
		
		// Each sync finishes before the next one starts, and all three finish before the loading
		// scene is removed and the success message appears.
		yield return DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Sync();
		yield return DataTableBase<UserItemManager, UserItemData>.Instance.Sync();
		yield return UserManager.Instance.Sync(false);
		
		SceneManager.UnloadScene("Loading");

		MessageBox message = GameManager.Instance.CreateMessageBox();
		message.Open(string.Format("体調を回復しました"), MessageBox.Buttons.OK);
		yield return message.WaitClick();
		Destroy(message.gameObject);

		CloseButton();
		
	}

	public void CloseButton() {
		gameObject.SetActive(false);
	}


}

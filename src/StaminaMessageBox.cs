/*
 * Offers two ways to refill stamina: a recovery item or megaphones. Start enables each button
 * based on the item count and whether stamina is already full. DoRecoverStamina confirms megaphone
 * use, asks the server to recover with the chosen type, resyncs item and user data and reports
 * success.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;
using System;

using LitJson;

public class StaminaMessageBox : MonoBehaviour {
	public Button staminaButton;
	public Button megaphoneButton;

	void Start () {
		bool isActiveRecoveryStamina = false;
		// The megaphone option is on by default; only full stamina turns it off.
		bool isActiveMegaphone= true;

		int recoverStaminaNum = DataTableBase<UserItemManager, UserItemData>.Instance.GetAmount(ItemData.ItemID.RECOVERY_STAMINA);
		if (recoverStaminaNum > 0) {
			isActiveRecoveryStamina = true;
		}

		// At full stamina neither option is offered, even with items in stock.
		if (UserManager.UserStatus.stamina_curr >= UserManager.UserStatus.stamina_max) {
			isActiveRecoveryStamina = false;
			isActiveMegaphone = false;
		}

		staminaButton.interactable = isActiveRecoveryStamina;
		megaphoneButton.interactable = isActiveMegaphone;
	}
	
	public void RecoverStamina(string type) {
		StartCoroutine(DoRecoverStamina(type));
	}

	public IEnumerator DoRecoverStamina(string type) {
		// Only the megaphone path checks the balance of 100 and asks for confirmation; any other
		// type goes straight to the request.
		if (type == "megaphone") {
			if (UserManager.UserStatus.megaphone < 100) {
				EventManager.Instance.NextScene("Shop", LoadSceneMode.Additive, true);
				yield break;
			}

			MessageBox messageBox = GameManager.Instance.CreateMessageBox();
			messageBox.Open("100メガホンを使用して\nスタミナを回復しても\nよろしいですか？", MessageBox.Buttons.YES_NO);
			yield return messageBox.WaitClick();
			MessageBox.Result mbResult = messageBox.GetResult();
			Destroy(messageBox.gameObject);

			if (mbResult != MessageBox.Result.YES) {
				yield break;
			}
		}

		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
		
		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		param["type"] = type;

		yield return WebAPI.Instance.RequestApi("RecoverStamina", param, false);
		String result = WebAPI.Instance.GetResult();
		// On a "false" result the loading overlay is removed and no success message appears.
		if (result == "false") {
			SceneManager.UnloadScene("Loading");
			yield break;
		}
		
		// Items and user data are resynced so that stock and stamina match the server before the
		// success message.
		yield return DataTableBase<UserItemManager, UserItemData>.Instance.Sync();
		yield return UserManager.Instance.Sync(false);

		SceneManager.UnloadScene("Loading");

		MessageBox staminaMessageBox = GameManager.Instance.CreateMessageBox();
		staminaMessageBox.Open("スタミナを回復しました", MessageBox.Buttons.OK);
		yield return staminaMessageBox.WaitClick();
		Destroy(staminaMessageBox.gameObject);
	}

	/// <summary>
	/// Destroys the whole dialog object, which was loaded additively.
	/// </summary>
	public void Close() {
		Destroy(gameObject);
	}
}

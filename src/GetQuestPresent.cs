/*
 * Reveals quest reward presents in three groups of three, opened strictly in order. After syncing,
 * it fetches the nine present ids from the server and claims group 0 at once. Groups 1 and 2 are
 * claimed through OpenGroup, each after a 200-megaphone check and a yes/no dialog. Each successful
 * claim resyncs presents and user status, shows that group's items plus the first item of the next
 * group, and advances process.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GetQuestPresent : MonoBehaviour {
	public MegaphoneText megaphoneText;
    public PresentView[] presentGroup1;
    public PresentView[] presentGroup2;
    public PresentView[] presentGroup3;
	public Button getItemButton1;
	public Button getItemButton2;
	public Sprite getItemGetSprite;

	/// <summary>
	/// Index of the next group that may be claimed; it advances only when a claim succeeds.
	/// </summary>
	private int process = 0;
	/// <summary>
	/// Present ids by group and slot, filled from the server response.
	/// </summary>
	private int[,] questPresents = new int[3,3];

	void Start () {
		StartCoroutine(Initialize());
	}

	private IEnumerator Initialize() {
		if (!MasterManager.Instance.IsSyncComplete()) {
			yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
		}
		if (!UserManager.Instance.IsSyncComplete()) {
			yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
		}

		yield return DoEnumQuestPresent();
	}

	private IEnumerator DoEnumQuestPresent() {
		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);

		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;

		yield return WebAPI.Instance.RequestApi("EnumQuestPresent", param, false);
		JsonData data = WebAPI.Instance.GetObject();
		if (data == null) {
			SceneManager.UnloadScene("Loading");
			yield break;
		}

		// The response holds arrays keyed "1" to "3", and row 0 takes key "1", so group indices
		// here are zero-based while the server's are one-based.
		this.questPresents = new int[3, 3] {
			{ (int)data["1"][0], (int)data["1"][1], (int)data["1"][2] },
			{ (int)data["2"][0], (int)data["2"][1], (int)data["2"][2] },
			{ (int)data["3"][0], (int)data["3"][1], (int)data["3"][2] }
		};

		yield return DoGetQuestPresent(0);

		SceneManager.UnloadScene("Loading");
	}

	private IEnumerator DoGetQuestPresent(int groupId) {
		// Any group other than the next in order is ignored, so group 2 cannot come before group 1
		// and a claimed group cannot be claimed twice.
		if (groupId != this.process)  {
			yield break;
		}

		// Group 0 is free and needs no confirmation. Later groups are confirmed first, then their
		// button gets the obtained sprite and is disabled with a white disabled color so the
		// sprite is not tinted.
		if (groupId > 0) {
			MessageBox messageBox = GameManager.Instance.CreateMessageBox();
			messageBox.Open("200メガホンを使用して\nアイテムを獲得しますが\nよろしいですか？", MessageBox.Buttons.YES_NO);
			yield return messageBox.WaitClick();
			MessageBox.Result mbResult = messageBox.GetResult();
			Destroy(messageBox.gameObject);

			if (mbResult != MessageBox.Result.YES) {
				yield break;
			}

			if (groupId == 1) {
				this.getItemButton1.GetComponent<Image>().sprite = this.getItemGetSprite;
                this.getItemButton1.interactable = false;
                ColorBlock cb = this.getItemButton1.colors;
                cb.disabledColor = Color.white;
                this.getItemButton1.colors = cb;
				this.transform.Find("AddItemPanel").gameObject.SetActive(false);
			}
			else {
				this.getItemButton2.GetComponent<Image>().sprite = this.getItemGetSprite;
                this.getItemButton2.interactable = false;
                ColorBlock cb = this.getItemButton2.colors;
                cb.disabledColor = Color.white;
                this.getItemButton2.colors = cb;
			}
		}
		
		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		// Example: groupId 1 with ids 5, 8 and 12 sends group_id 2 and present_ids "5,8,12".
		param["group_id"] = (groupId + 1);
		param["present_ids"] = questPresents[groupId, 0] + ","  + questPresents[groupId, 1] + "," + questPresents[groupId, 2];

		yield return WebAPI.Instance.RequestApi("GetQuestPresent", param, false);
		JsonData data = WebAPI.Instance.GetObject();
		// A null object ends the claim without advancing process, so the same group stays next in
		// line.
		if (data == null) {
			yield break;
		}

		yield return DataTableBase<UserPresentManager, UserPresentData>.Instance.Sync();
		yield return UserManager.Instance.SyncUserStatus();

		PresentView[] presentViews;
		if (groupId == 0) {			
			presentViews = presentGroup1;
		} 
		else if (groupId == 1) {
			presentViews = presentGroup2;
		}
		else if (groupId == 2) {
			presentViews = presentGroup3;
		} else {
			yield break;
		}

		for (int i=0; i<3; ++i) {
			presentViews[i].transform.Find("ItemImage").gameObject.SetActive(true);
			presentViews[i].Initialize(questPresents[groupId, i]);
			presentViews[i].transform.Find("SecretImage").gameObject.SetActive(false);
		}

		// Only groups 0 and 1 have a following group; its first slot is revealed as a preview.
		PresentView[] nextPresentViews = null;
		if (groupId == 0) {
			nextPresentViews = presentGroup2;
		} 
		else if (groupId == 1) {
			nextPresentViews = presentGroup3;
		} 
		
		if (nextPresentViews != null) {
			nextPresentViews[0].transform.Find("ItemImage").gameObject.SetActive(true);
			nextPresentViews[0].Initialize(questPresents[(groupId+1), 0]);
			nextPresentViews[0].transform.Find("SecretImage").gameObject.SetActive(false);
		}

		this.process++;
	}

	public void OpenGroup(int groupId) {

		// The balance is checked before the coroutine starts, so with under 200 the shop opens
		// instead of the dialog.
		if (UserManager.UserStatus.megaphone < 200) {
			EventManager.Instance.NextScene("Shop", LoadSceneMode.Additive);
			return;
		}

		StartCoroutine(DoGetQuestPresent(groupId));
	}
}

/*
 * Shows the current stage's bonus missions, which of them the user has cleared, their reward
 * images and the stage's clear bonus, read from the static Inning.stage and Inning.quest.
 * SetMission first blanks the first three rows and then fills each row from the stage's mission
 * list, its reward list and the user's cleared flags for this stage. LoadItemImage turns a present
 * id into an item image in clearItems slot i: slots 0 to 2 hold mission rewards and slot 3 holds
 * the clear bonus. The clear-bonus check mark appears only when every row is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusMissionDetailPanel : MonoBehaviour {

	private const int maxBonusCount = 3;

	public GameObject[] bonusMissionList;
	public Image[] clearItems;
	public Text clearBonusText;
	public GameObject clearBonusPanel;
	public GameObject inningClearPanel;

	private int selectedItemId;

	public void SetMission(){
		StageMissionData[] bonusMissions = Inning.stage.GetBonusMissions();

		UserQuestData userQuest = DataTableBase<UserQuestManager, UserQuestData>.Instance.Get(Inning.quest.quest_id);
		// A user with no record for this quest gets a new UserQuestData, so its detail array is
		// whatever the default constructor builds.
		if(userQuest == null) {
			userQuest = new UserQuestData();
		}
		UserQuestData.Detail[] details = userQuest.detail;

		int[] reward_item = Inning.stage.GetItems();
		// Stage numbers start at 1, so stage 3 reads details[2].
		bool[] bonusCleared = details[Inning.stage.stage_number - 1].GetBonusCleared();
		bool isComplete = true;

		// ボーナスセット
		for(int i = 0; i < maxBonusCount; i ++){
			GameObject bonusMissionObj = bonusMissionList[i];
			bonusMissionObj.transform.Find("TextDetail").GetComponent<Text>().text = string.Empty;
			bonusMissionObj.transform.Find("Image").GetComponent<Image>().enabled = false;
		}


		// Reads bonusCleared at each index of bonusMissionList; a slot past the stage's missions or
		// rewards sets no mission name or reward item.
		for(int bmIdx = 0; bmIdx < bonusMissionList.Length; bmIdx++){

			bool clear = bonusCleared[bmIdx];
			GameObject bonusMissionObj = bonusMissionList[bmIdx];

			if(bmIdx < bonusMissions.Length){
				bonusMissionObj.transform.Find("TextDetail").GetComponent<Text>().text = bonusMissions[bmIdx].mission_name;
			}
			bonusMissionObj.transform.Find("Image").GetComponent<Image>().enabled = clear;

			if(bmIdx < reward_item.Length){
				LoadItemImage(reward_item[bmIdx], bmIdx);
			}

			// クリア済みかチェック
			if(!clear){
				isComplete = false;
			}

		}

		// ボーナスアイテム
		if(Inning.stage.bonus_item != null && Inning.stage.bonus_item != 0){
			
			int present_id = (int)Inning.stage.bonus_item;

			PresentData present = DataTableBase<PresentMaster, PresentData>.Instance.Get(present_id);
			// An item bonus shows its image in slot 3 and hides the text. Player and megaphone
			// bonuses hide that image and show a label instead. Any other present type changes
			// neither.
			if (present.present_type == PresentData.Type.ITEM) {
				clearItems[3].gameObject.SetActive(true);
				clearBonusText.gameObject.SetActive(false);
				LoadItemImage((int)Inning.stage.bonus_item , 3);
			} else if (present.present_type == PresentData.Type.PLAYER) {
				// プレイヤー
				clearItems[3].gameObject.SetActive(false);
				clearBonusText.gameObject.SetActive(true);
				PlayerData player = DataTableBase<PlayerMaster, PlayerData>.Instance.Get(present.present_type_id);
				clearBonusText.text = player.player_name + " 選手";
			} else if (present.present_type == PresentData.Type.MEGAPHONE) {
				// メガホン
				clearItems[3].gameObject.SetActive(false);
				clearBonusText.gameObject.SetActive(true);
				clearBonusText.text = present.present_amount + " メガホン";
			}
		}


		// ボーナスアイテム獲得用
		clearBonusPanel.transform.Find("TextDetail").GetComponent<Text>().text = string.Empty;
		// The mark needs at least three rows and all of them cleared; for example, flags true,
		// true, false leave it hidden.
		clearBonusPanel.transform.Find("Image").GetComponent<Image>().enabled = bonusMissionList.Length >= maxBonusCount && isComplete ? true : false;
	}

	public void CloseButton() {
		gameObject.SetActive(false);
	}

	private void LoadItemImage(int present_id, int i){
		PresentData present = DataTableBase<PresentMaster, PresentData>.Instance.Get(present_id);

		// Non-item presents return here, so the slot keeps whatever image it had before.
		if(present.present_type != PresentData.Type.ITEM){
			return;
		}

		int item_id = present.present_type_id;

		clearItems[i].GetComponent<ItemImage>().Initialize(item_id);

	}



}

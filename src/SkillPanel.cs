/*
 * Shows one skill step a member can acquire: up to three required items with needed and held
 * counts, and a get button whose sprite and state depend on whether the user holds enough.
 * Initialize looks up the skill row for the given id and level and passes it to SetItems. The
 * button runs AcquireSkill, which calls the server; on success it syncs member skills, items and
 * user status, then opens SkillSuccess with the player and skill ids.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class SkillPanel : SkillView
{
    public SkillView skillDetailPanel;
	public PlayerSkillData playerSkill;
	public GameObject item1;
	public GameObject item2;
	public GameObject item3;
	public Button ButtonGet;

	public Sprite skillLevelupSprite;
	public Sprite skillNoGetSprite;

	private int playerId;
	private GameObject Parent;
	/// <summary>
	/// Starts true and is only ever cleared, by any required item the user holds too few of.
	/// </summary>
	private bool checkConditionGetSkill = true;

	/// <summary>
	/// Half-transparent white used to dim an item slot the user cannot cover.
	/// </summary>
	private Color alphaColor = new Color( 1, 1, 1, 0.5f); 

	public void Initialize(int playerId, int skillId, int skillLevel)
	{
		this.playerId = playerId;
		this.skillId = skillId;
		this.skillLevel = skillLevel;

		var skill = SkillMaster.Instance.ToArray().Where(s => s.skill_id == skillId && s.skill_level == skillLevel).FirstOrDefault();

		Initialize( skillId, skillLevel );

        SetItems(skill);
	}

    public void SetItems(SkillData skill) {
		var itemDatas = ItemMaster.Instance.ToArray();
		Dictionary<int, ItemData> itemDictionary = new Dictionary<int, ItemData>();
        foreach (var itemData in itemDatas.ToArray())
        {
            itemDictionary[(int)itemData.item_id] = itemData;
        }

        // 魂１
        if ( skill.item1_count > 0 )
        {
            var itemNum = UserItemManager.Instance.GetAmount( (ItemData.ItemID)skill.item1_id );
            item1.transform.Find("RequiredText").GetComponent<Text>().text = skill.item1_count.ToString();
            item1.transform.Find("HaveText").GetComponent<Text>().text = itemNum.ToString();
            item1.transform.GetComponent<ItemImage>().Initialize( skill.item1_id );

            if (itemNum == 0 || itemNum < skill.item1_count)
            {
                if (skill.item1_id != 0)
                {
                    item1.GetComponent<Image>().color = alphaColor;
                    checkConditionGetSkill = false;
                }
            }
        }
        else
        {
            item1.gameObject.SetActive(false);
        }

		// 魂２
		if( skill.item2_count > 0 )
		{
			var itemNum = UserItemManager.Instance.GetAmount( (ItemData.ItemID)skill.item2_id );
            item2.transform.Find("RequiredText").GetComponent<Text>().text = skill.item2_count.ToString();
            item2.transform.Find("HaveText").GetComponent<Text>().text = itemNum.ToString();
            item2.transform.GetComponent<ItemImage>().Initialize( skill.item2_id );
						
			if( itemNum == 0 || itemNum < skill.item2_count) {
				if (skill.item2_id != 0) {
					item2.GetComponent<Image>().color = alphaColor;
					checkConditionGetSkill = false;
				}
			}

		} else {
			item2.gameObject.SetActive (false);
		}

		// 魂３
		if( skill.item3_count > 0 )
		{
			var itemNum = UserItemManager.Instance.GetAmount( (ItemData.ItemID)skill.item3_id );
            item3.transform.Find("RequiredText").GetComponent<Text>().text = skill.item3_count.ToString();
            item3.transform.Find("HaveText").GetComponent<Text>().text = itemNum.ToString();
            item3.transform.GetComponent<ItemImage>().Initialize( skill.item3_id );
			if( itemNum == 0 || itemNum < skill.item3_count) {
				if( skill.item3_id != 0 ) {
					item3.GetComponent<Image>().color = alphaColor;
					checkConditionGetSkill = false;
				}
			}

		} else {
			item3.gameObject.SetActive (false);
		}


		// During the skill tutorial, the button keeps its prefab state. Otherwise, a short item
		// disables the button, and it shows the no-get sprite only when tickets are also below the
		// skill's ticket count. When every item is covered and the level is above 1, it shows the
		// level-up sprite instead.
		if (UserManager.UserStatus.tutorial_state != UserStatusData.TutorialState.SKILL) {
			if(!checkConditionGetSkill) {
				var ticketCount = UserItemManager.Instance.GetAmount( ItemData.ItemID.MOUKODAMASHII );
				if( ticketCount < skill.ticket_count ) {
					ButtonGet.GetComponent<Image>().sprite = skillNoGetSprite;
				}
				ButtonGet.interactable = checkConditionGetSkill;

			}else if(skillLevel > 1){
				ButtonGet.GetComponent<Image>().sprite = skillLevelupSprite;
			}
		}
    }

	public void OnClick()
	{
		StartCoroutine( AcquireSkill() );
	}

	public IEnumerator AcquireSkill()
	{
		// The Loading scene is added on top while the request runs and is unloaded once the
		// request returns.
		SceneManager.LoadScene( "Loading", LoadSceneMode.Additive );

		// パラメータ設定
		JsonData param = new JsonData();
		param[ "user_id" ] = UserManager.User.user_id;
		param[ "access_key" ] = UserManager.User.access_key;
		param[ "player_id" ] = playerId;
		param[ "skill_id" ] = skillId;
		param[ "skill_level" ] = skillLevel;
		if(UserManager.UserStatus.tutorial_state == UserStatusData.TutorialState.SKILL) {
			param[ "tutorial" ] = 1;
		}

		// API 通信
		yield return StartCoroutine (WebAPI.Instance.RequestApi ("AcquireSkill", param));

		SceneManager.UnloadScene( "Loading" );

		// A "false" result shows a message that the acquisition conditions are not met and waits
		// for OK, keeping the user on this screen.
		if (WebAPI.Instance.GetResult () == "false")
		{
			MessageBox messageBox = GameManager.Instance.CreateMessageBox();
			messageBox.Open( "スキル取得条件に達していません。", MessageBox.Buttons.OK );
			yield return messageBox.WaitClick();
		}
		else
		{
			// ユーザー情報（ステータス）更新
			yield return MemberSkillManager.Instance.Sync();
			yield return UserItemManager.Instance.Sync();
			yield return UserManager.Instance.Sync();

			SkillSuccess.playerId = playerId;
			SkillSuccess.skillId = skillId;
			EventManager.Instance.NextScene("SkillSuccess", LoadSceneMode.Single, true);	
		}
	}

	public void OnDetailButton()
	{
        // Fills the shared detail view with this step's skill and level before opening it as the
        // next panel.
        skillDetailPanel.Initialize(skillId, skillLevel);
        AudioManager.Instance.PlayOK();
        EventManager.Instance.NextPanel( skillDetailPanel.gameObject );
    }
}

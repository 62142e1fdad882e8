/*
 * Builds the promotion screen for one team member and sends the promotion request. SetPlayer waits
 * for the master and user syncs, then fills in the name, image, level caps and ticket counts and
 * decides whether the button is enabled. It also stores next_rank, which RequestKakuseiApi later
 * sends. After a successful request, the returned data replaces the cached entries, the user
 * status is synced, and the id is handed to KakuseiEnsyutsu.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class KakuseiPreparation : PlayerView
{
	/// <summary>
	/// Holds the promotion API response read through WebAPI.GetObject; user_item is only applied
	/// when it is present.
	/// </summary>
	public class KakuseiResponse {
		public UserItemData user_item = null;
		public TeamMemberData team_member = null;
	}

	public static int playerId = 0;

	public GameObject Tickets;
	public GameObject PlayerNames;
	public GameObject PlayerImages;
	public GameObject Levels;
	public GameObject CheckTexts;
	public GameObject HaveTicket;

	public Button kakuseiButton;
	public Sprite kakuseiMaxSprite;

	private int next_rank;

	private void Start ()
	{
		if( playerId == 0 )
		{
			playerId = TeamMemberButton.playerId;
		}

		StartCoroutine(SetPlayer());
	}

	private IEnumerator SetPlayer()
	{
		// Wait MasterManager
		if (!MasterManager.Instance.IsSyncComplete())
		{
			yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
		}

		// Wait UserManager
		if (!UserManager.Instance.IsSyncComplete())
		{
			yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
		}

		// 選手情報取得（教育後）
		TeamMemberData teamMember = TeamMemberManager.Instance.Get( playerId );
		if (teamMember == null) {
			// If no team member is found, the user is sent back instead of the screen being built.
			EventManager.Instance.Back ();
			yield break;
		}
		PlayerData player = teamMember.Player;
		Initialize( playerId );

		int level = GrowthPatternMaster.Instance.GetLevel( player.growth_pattern, teamMember.exp );


		// レベルキャップ情報取得（教育後）
		LevelcapPatternData levelCapPattern = LevelcapPatternMaster.Instance.Get( player.levelcap_pattern, teamMember.rank );
		int level_max = levelCapPattern.max_level;
		bool level_check = false;
		// At rank 5 or above, the button gets the max sprite with a white disabled color so that
		// it does not look greyed out; level_check stays false, which disables the button below.
		if (teamMember.rank >= 5) { 
			kakuseiButton.GetComponent<Image> ().sprite = kakuseiMaxSprite;
			ColorBlock colors = kakuseiButton.colors;
			colors.disabledColor = Color.white;
			kakuseiButton.colors = colors;
			level_check = false;
        }else if (level >= levelCapPattern.max_level) {
			level_check = true;
		} else if (level < levelCapPattern.max_level ){
			level_check = false;
		}



		// ユーザーアイテム情報取得（教育後）
		int have_amount = 0;
		// The ticket count is shown and compared with the promotion cost.
		UserItemData userItem = UserItemManager.Instance.Get( (int)ItemData.ItemID.MOUKODAMASHII );
		if( userItem != null ){
			have_amount = userItem.amount;
		}

		// レベルキャップ情報取得（教育前）
		int next_max_level = 0;
		next_rank = teamMember.rank + 1;
		if (teamMember.rank < 5) {
			// ※次のランクを取得する
			LevelcapPatternData nextLevelCapPattern = LevelcapPatternMaster.Instance.Get( player.levelcap_pattern, next_rank );
			next_max_level = nextLevelCapPattern.max_level;
		} 


		// アイテム表示
		HaveTicket.GetComponent<Text>().text = have_amount.ToString();

		Text name = PlayerNames.GetComponent<Text>();
		name.text = player.player_name;

		PlayerImage image = PlayerImages.GetComponent<PlayerImage> ();
		image.LoadByPlayer( player );

		Text level_text = Levels.GetComponent<Text>();

		// next_max_level stays 0 when the rank is 5 or more, so a dash is shown instead of "old
		// cap → new cap".
		if (next_max_level == 0) {
			level_text.text = "－";
		} else {
			level_text.text = level_max.ToString () + " → " + next_max_level.ToString ();
		}

		// Ticket cost indexed by the current rank: a rank 2 member needs 60 tickets to promote,
		// and the -1 at rank 5 hides the cost text.
		List<int> kakuseiAmountTable = new List<int>(){
			0,
			25,
			60,
			240,
			820,
			-1
		};

		int nextAmount = kakuseiAmountTable [teamMember.rank];
		Text ticket = CheckTexts.GetComponent<Text> ();
		if (nextAmount >= 0) {
			ticket.text = nextAmount.ToString();
		} else {
			ticket.gameObject.SetActive (false);
		}


		// 確認
		if (level_check) {
			if (have_amount < nextAmount) {
				kakuseiButton.interactable = false;
			}
		} else {
			kakuseiButton.interactable = false;
		}
		if (level == 99 && level < levelCapPattern.max_level)
		{
			kakuseiButton.interactable = false;
		}

		// In the promotion tutorial, the cost reads 0 and the button is enabled regardless of the
		// checks above.
		if (UserManager.UserStatus.tutorial_state == UserStatusData.TutorialState.KAKUSEI) {
			ticket.text = "0";
			kakuseiButton.interactable = true;
		}
	}

	public void OnClick ()
	{
		if( playerId == 0 )
		{
			EventManager.Instance.Back();
		}
		else
		{
			StartCoroutine(RequestKakuseiApi());
		}
	}

	private IEnumerator RequestKakuseiApi ()
	{
		// パラメータ設定
		JsonData param = new JsonData();
		param[ "user_id" ] = UserManager.User.user_id;
		param[ "access_key" ] = UserManager.User.access_key;
		param[ "player_id" ] = playerId;
		param [ "rank" ] = next_rank;
		if (UserManager.UserStatus.tutorial_state == UserStatusData.TutorialState.KAKUSEI) {
			param["tutorial"] = 1;
		}

		// API 通信
		yield return WebAPI.Instance.RequestApi( "Kakusei", param );
		KakuseiResponse response = WebAPI.Instance.GetObject<KakuseiResponse>();

		// 通信エラー
		if( response == null )
		{
			EventManager.Instance.Back();
			yield break;
		}	

		// ユーザーアイテム情報更新
		if( response.user_item != null ) {
			UserItemManager.Instance.Set( (int)response.user_item.item_id, response.user_item );
		}

		// 選手情報（チーム員）更新
		TeamMemberManager.Instance.Set( playerId, response.team_member );

		// ユーザー情報（ステータス）更新
		yield return UserManager.Instance.Sync();

		KakuseiEnsyutsu.playerId = playerId;
		EventManager.Instance.NextScene( "KakuseiEnsyutsu", LoadSceneMode.Single, true );
	}
}

/*
 * Starts a rank battle match from a button that is enabled only when the battle's available flag
 * is 1. StartGame runs in stages. With no player chosen, it opens either the panel granting a
 * missing helper player or the member selection panel. With no ticket, it offers a megaphone
 * recovery. After that it spends one ticket, builds the batting team from the stored player IDs,
 * sets the NPC pitcher and loads the Batting scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class RankBattleStartButton : ButtonBase {
	public RankBattleGetPlayerPanel getPlayerPanel;
	public RankBattleSelectMemberPanel selectMemberPanel;
	/// <summary>
	/// Set once StartGame passes the ticket step and never reset in this class, so only one start
	/// goes through per instance.
	/// </summary>
	private bool beginStartGame;

	/// <summary>
	/// Checked only at Start, so a later change to available does not update the button.
	/// </summary>
	public void Start() {
		if ( GameManager.Instance.rankBattle.available == 1 ) {
			this.GetComponent<Button>().interactable = true;
		} else {
			this.GetComponent<Button>().interactable = false;
		}
	}

	/// <summary>
	/// Sends the ticket count with the user's credentials, waits for the request, then resyncs the
	/// user status.
	/// </summary>
	public IEnumerator spendTicket( int ticket ) {
		WebAPI webApi = WebAPI.Instance;

		LitJson.JsonData param = new LitJson.JsonData();
		param[ "user_id" ] = UserManager.User.user_id;
		param[ "access_key" ] = UserManager.User.access_key;
		param[ "spend_ticket_point" ] = ticket;
		yield return StartCoroutine( webApi.RequestApi( "spendTicket", param, false ) );
		LitJson.JsonData getData = webApi.GetObject();
		yield return UserManager.Instance.SyncUserStatus();
	}

	public void OnClick() {
		AudioManager.Instance.PlayOK();

		StartCoroutine( StartGame() );
	}

	/// <summary>
	/// Returns the first helper entry none of whose player IDs is on the team, else null; e.g.
	/// entries {10,11} and {12} with only 11 on the team return the {12} entry.
	/// </summary>
	private RankBattlePlayerData CheckPlayer() {
		RankBattleData rankBattle = GameManager.Instance.rankBattle;
		RankBattlePlayerData[] playerList = DataTableBase< RankBattlePlayerMaster, RankBattlePlayerData >.Instance.GetRankBattlePlayers( rankBattle.rank_battle_id );
		foreach ( RankBattlePlayerData rankBattlePlayer in playerList ) {
			bool check = false;
			int[] playerIds = rankBattlePlayer.GetPlayerIds();
			foreach ( int playerId in playerIds ) {
				if ( DataTableBase< TeamMemberManager, TeamMemberData >.Instance.Exist( playerId ) ) {
					check = true;
				}
			}
			if ( check == false ) {
				return rankBattlePlayer;
			}
		}

		return null;
	}

	/// <summary>
	/// Collects every helper-entry player ID already on the team, in entry order; an ID listed
	/// twice appears twice.
	/// </summary>
	private int[] GetPlayerList() {
		RankBattleData rankBattle = GameManager.Instance.rankBattle;
		RankBattlePlayerData[] playerList = DataTableBase< RankBattlePlayerMaster, RankBattlePlayerData >.Instance.GetRankBattlePlayers( rankBattle.rank_battle_id );
		List< int > result = new List< int >();
		foreach ( RankBattlePlayerData rankBattlePlayer in playerList ) {
			int[] playerIds = rankBattlePlayer.GetPlayerIds();
			foreach ( int playerId in playerIds ) {
				if ( DataTableBase< TeamMemberManager, TeamMemberData >.Instance.Exist( playerId ) ) {
					result.Add( playerId );
				}
			}
		}
		return result.ToArray();
	}

	public IEnumerator StartGame() {
		RankBattleData rankBattle = GameManager.Instance.rankBattle;
		UserRankBattleRecordData userRecord = rankBattle.user_record;
		// プレイヤー未設定
		if ( userRecord.player_id1 == 0 ) {
			// Reached when player_id1 is 0; the method ends after opening a panel, so the user
			// must press start again.
			RankBattlePlayerData rankBattlePlayer = CheckPlayer();
			if ( rankBattlePlayer == null ) {
				// 助っ人が見つからない
				selectMemberPanel.Initialize( this, GetPlayerList() );
				selectMemberPanel.gameObject.SetActive( true );
			} else {
				getPlayerPanel.Initialize( rankBattlePlayer );
				getPlayerPanel.gameObject.SetActive( true );
			}

			yield break;
		}

		// 「300メガホン」を使用してチケットを回復しますか？
		if ( UserManager.UserStatus.ticket_curr < 1 ) {
			// After a successful recovery, the flow falls through and starts the game in the same
			// press.
			MessageBox messageBox = GameManager.Instance.CreateMessageBox();
			messageBox.Open( "チケットが不足しています。\n「300メガホン」を使用して\nチケットを回復しますか？", MessageBox.Buttons.YES_NO );
			yield return messageBox.WaitClick();
			MessageBox.Result mbResult = messageBox.GetResult();
			GameObject.Destroy( messageBox.gameObject );

			// 確認ダイアログで許可が出なかったら抜ける
			if ( mbResult != MessageBox.Result.YES ) {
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
			if ( result == "false" ) {
				SceneManager.UnloadScene( "Loading" );
				yield break;
			}
			yield return DataTableBase< UserItemManager, UserItemData >.Instance.Sync();
			yield return UserManager.Instance.Sync();
			SceneManager.UnloadScene( "Loading" );

			MessageBox messageBox2 = GameManager.Instance.CreateMessageBox();
			messageBox2.Open( "チケットを回復しました", MessageBox.Buttons.OK );
			yield return messageBox2.WaitClick();
			GameObject.Destroy( messageBox2.gameObject );
		}

		// 二重押し対策
		if ( beginStartGame ) {
			// A later press stops here, before another ticket is spent.
			yield break;
		}
		beginStartGame = true;

		// ローディング表示
		SceneManager.LoadScene( "Loading", LoadSceneMode.Additive );

		// チケット消費（この時点で操作する場面になっちゃいけないよ）
		yield return StartCoroutine( spendTicket( 1 ) );

		int[] playerIds = { userRecord.player_id1, userRecord.player_id2, userRecord.player_id3, userRecord.player_id4 };
		List< TeamMemberData > teamMembers = new List< TeamMemberData >();
		// １対１か、４対４か？
		if ( rankBattle.player_number == 1 ) {
			// Only player_number IDs are used; with 1 only player_id1 matters, and with 4 all four
			// do.
			int playerId = playerIds[ 0 ];
			teamMembers.Add( DataTableBase< TeamMemberManager, TeamMemberData >.Instance.Get( playerId ) );
		} else {
			for ( int i = 0; i < rankBattle.player_number; ++i ) {
				teamMembers.Add( DataTableBase< TeamMemberManager, TeamMemberData >.Instance.Get( playerIds[ i ] ) );
			}
		}

		BattingRankBattle battingRankBattle = new BattingRankBattle();
		battingRankBattle.SetRankBattle( rankBattle );
		battingRankBattle.SetPitcher( DataTableBase< RankBattleNPCMaster, RankBattleNPCData >.Instance.GetNpcPitcher( rankBattle.rank_battle_id, userRecord.play_record_total ) );
		battingRankBattle.SetBatters( teamMembers.ToArray() );

		// The battle reaches the Batting scene through this static field, so it must be set before
		// the load; single-mode loading also closes the additive Loading scene.
		SystemManager.battingBase = battingRankBattle;
		SceneManager.LoadScene( "Batting" );
	}
}

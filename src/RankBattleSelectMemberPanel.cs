/*
 * Lists candidate players as cards; choosing one asks for confirmation, registers that player as
 * the event player through SetRankBattlePlayers, rechecks events and starts the game through the
 * button given to Initialize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class RankBattleSelectMemberPanel : MonoBehaviour {
	public GameObject selectMemberPrefab;
	public GameObject members;

	private RankBattleStartButton rankBattleStartButton;


	public void Initialize( RankBattleStartButton rankBattleStartButton, int[] playerIds ) {
		this.rankBattleStartButton = rankBattleStartButton;

		// Existing cards are destroyed so repeated Initialize calls do not stack old cards.
		foreach( Transform transform in members.transform ) {
			Destroy( transform.gameObject );
		}

		for( int i = 0; i < playerIds.Length; i++ ) {
			GameObject panel = Instantiate( selectMemberPrefab );
			MemberCardButton memberCardButton = panel.GetComponent<MemberCardButton>();
			memberCardButton.transform.SetParent( members.transform, false );
			memberCardButton.Initialize( playerIds[i] );
			// OnClick builds a separate listener per id, so each card captures its own player id
			// rather than the loop index.
			memberCardButton.GetComponent<Button>().onClick.AddListener( OnClick( playerIds[i] ) );
		}
	}

	public UnityEngine.Events.UnityAction OnClick( int playerId ) {
		return () => {
			StartCoroutine( SetEventPlayer( playerId ) );
		};
	}

	public IEnumerator SetEventPlayer( int playerId ) {
		PlayerData player = PlayerMaster.Instance.Get( playerId );
		MessageBox messageBox = GameManager.Instance.CreateMessageBox();
		messageBox.Open( player.player_name + "選手 (" + player.year + ") を\nイベントプレイヤーに設定します。\n一度決定すると変更できません。", MessageBox.Buttons.YES_NO );
		yield return messageBox.WaitClick();
		MessageBox.Result mbResult = messageBox.GetResult();
		// The box is destroyed only after its result has been read.
		Destroy( messageBox.gameObject );

		// Any answer other than YES ends without a request.
		if( mbResult != MessageBox.Result.YES ) {
			yield break;
		}

		SceneManager.LoadScene( "Loading", LoadSceneMode.Additive );
		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		param["rank_battle_id"] = GameManager.Instance.rankBattle.rank_battle_id;
		// Only the first player slot is filled; the other three are sent as 0.
		param["player_id1"] = playerId;
		param["player_id2"] = 0;
		param["player_id3"] = 0;
		param["player_id4"] = 0;
		yield return WebAPI.Instance.RequestApi( "SetRankBattlePlayers", param );
		string result = WebAPI.Instance.GetResult();
		// A null result stops here, before the event check and game start.
		if( result == null ) {
			yield break;
		}
		yield return GameManager.Instance.CheckEvent();
		SceneManager.UnloadScene( "Loading" );

		// The game starts only after events are checked and the loading scene is unloaded.
		yield return rankBattleStartButton.StartGame();
	}

}

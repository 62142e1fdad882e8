/*
 * Shows the message for gaining a rank battle player and a button labeled with its quest name;
 * clicking stores that quest in Stage.quest and moves to the Stage scene. Initialize must run
 * before OnClick, since it stores the record the click reads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class RankBattleGetPlayerPanel : MonoBehaviour {
	public Text messageText;
	public Text buttonText;

	private RankBattlePlayerData rankBattlePlayer;
	public void Initialize( RankBattlePlayerData rankBattlePlayer ) {
		this.rankBattlePlayer = rankBattlePlayer;
		messageText.text = rankBattlePlayer.get_message;
		QuestData quest = QuestMaster.Instance.Get( rankBattlePlayer.quest_id );
		buttonText.text = quest.quest_name + "へ";
	}

	public void OnClick() {
		Stage.quest = QuestMaster.Instance.Get( rankBattlePlayer.quest_id );
		EventManager.Instance.NextScene( "Stage" );
	}
}

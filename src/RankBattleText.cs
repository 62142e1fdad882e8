/*
 * Shows one rank battle field chosen by type: information, ticket or reward text, or the name of
 * the NPC pitcher matched to the battle. The label is empty with no battle, no user record or no
 * matching pitcher.
 */
using UnityEngine;
using UnityEngine.UI;

class RankBattleText : TextBase {
	public enum Type {
		INFORMATION,
		TICKET,
		REWARD,
		NPC_PITCHER_NAME
	}
	public Type type;
	override protected string Text {
		get {
			RankBattleData rankBattle = GameManager.Instance.rankBattle;
			if( rankBattle != null ) {
				if( rankBattle.user_record != null ) {
					if( type == Type.INFORMATION ) {
						return rankBattle.information;
					}
					if( type == Type.TICKET ) {
						return rankBattle.ticket;
					}
					if( type == Type.REWARD ) {
						return rankBattle.reward;
					}
					if( type == Type.NPC_PITCHER_NAME ) {
						// NPC表示
						NpcPitcherData npcPitcher = RankBattleNPCMaster.Instance.GetNpcPitcher( rankBattle.rank_battle_id, rankBattle.user_record.play_record_total );
						if( npcPitcher != null ) {
							return npcPitcher.Player.player_name;
						}
					}
				}
			}
			return string.Empty;
		}
	}
}

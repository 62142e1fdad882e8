/*
 * Picks a player image by team order slot: when no valid player is set, Filename first resolves
 * playerId from TeamOrderManager for a valid team index and slot 0 to 3, then lets the base build
 * the name. LoadByTeamIndex clears player so the next Reload resolves again.
 */
using UnityEngine;

public class TeamMemberImage : PlayerImage {
	public int teamIndex = -1;
	public int playerIndex = -1;
	protected override string Filename {
		get {
			if( player == null || !player.IsValid() ) {
				if( 0 <= teamIndex && teamIndex < TeamOrderManager.Instance.Count && 0 <= playerIndex && playerIndex < 4 ) {
					playerId = TeamOrderManager.Instance.Get( teamIndex, playerIndex );
					player = null;
				}
			}
			return base.Filename;
		}
	}
	public void LoadByTeamIndex( int teamIndex, int playerIndex ) {
		this.teamIndex = teamIndex;
		this.playerIndex = playerIndex;
		player = null;
		Reload();
	}
}

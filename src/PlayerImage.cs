/// <summary>
/// Builds a player image path: pitchers use a path under player/pitcher, and other players use a
/// card image under player/card plus their year, with rank in the name. When rank is 0, it is
/// filled in once and kept: as 1, as 5 for the single year the code checks, or as the team member's
/// rank if the player is on the team. The player is looked up by playerId when it is missing or
/// invalid. LoadByPlayerId and LoadByPlayer reset rank and reload.
/// </summary>
public class PlayerImage : AutoLoadImageBase {
	public int playerId;
	public int rank;
	public PlayerData player;
	
	protected override string Filename {
		get {
			if ( player == null || !player.IsValid() ) {
				if ( playerId != 0 ) {
					player = DataTableBase< PlayerMaster, PlayerData >.Instance.Get( playerId );
				}
			}
			if ( player != null && player.IsValid() ) {
				if ( player.position == PlayerData.Position.PITCHER ) {
					return "player/pitcher/" + player.back_number + "_" + player.player_img + ".jpg";
				}
				if ( this.rank == 0 ) {
					this.rank = 1;
					if ( player.year == 2015 ) {
						this.rank = 5;
					}
					if ( DataTableBase< TeamMemberManager, TeamMemberData >.Instance.Exist( player.player_id ) ) {
						this.rank = DataTableBase< TeamMemberManager, TeamMemberData >.Instance.Get( player.player_id ).rank;
					}
				}
				return "player/card" + player.year + "/" + player.back_number + "_" + player.player_img + "_" + this.rank + "-min.jpg";
			}
			return string.Empty;
		}
	}
	
	public void LoadByPlayerId( int playerId, int rank = 0 ) {
		this.playerId = playerId;
		this.rank = rank;
		this.player = null;
		this.Reload();
	}
	
	public void LoadByPlayer( PlayerData player, int rank = 0 ) {
		this.playerId = player.player_id;
		this.rank = rank;
		this.player = player;
		this.Reload();
	}
}

/// <summary>
/// Picks an icon sprite named after playerRank, with 0 meaning no image; Initialize sets the value
/// and reloads.
/// </summary>
public class PlayerRankImage : ImageBase {
	public int playerRank;

	protected override string Filename {
		get {
			if( this.playerRank != 0 ) {
				return "Sprites/Icon/PlayerRank/" + this.playerRank;
			}
			return string.Empty;
		}
	}
	
	public void Initialize( int playerRank ) {
		this.playerRank = playerRank;
		this.Reload();
	}
}

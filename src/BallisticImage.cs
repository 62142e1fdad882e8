/// <summary>
/// Picks an icon sprite by the numeric value of ballistic and gives an empty path for NONE;
/// Initialize sets the value and reloads at once.
/// </summary>
public class BallisticImage : ImageBase {
	public PlayerData.Ballistic ballistic = PlayerData.Ballistic.NONE;

	protected override string Filename {
		get {
			if ( this.ballistic != PlayerData.Ballistic.NONE ) {
				return "Sprites/Icon/Ballistic/" + ( int )this.ballistic;
			}
			return string.Empty;
		}
	}
	
	public void Initialize( PlayerData.Ballistic ballistic ) {
		this.ballistic = ballistic;
		this.Reload();
	}
}

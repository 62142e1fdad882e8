/// <summary>
/// Maps rank to a letter icon: S from 161, A from 131, B from 101, C from 81, D from 61, E from 31,
/// F from 11, and G below that, including negatives; 0 gives no image. E.g. rank 95 gives C.
/// </summary>
public class RankImage : ImageBase {
	public int rank;

	protected override string Filename {
		get {
			if( this.rank != 0 ) {
				string img = string.Empty;
				
				if ( rank >= 161 ) {
					img = "S";
				} else if ( rank >= 131 ) {
					img = "A";
				} else if ( rank >= 101 ) {
					img = "B";
				} else if ( rank >= 81 ) {
					img = "C";
				} else if ( rank >= 61 ) {
					img = "D";
				} else if ( rank >= 31 ) {
					img = "E";
				} else if ( rank >= 11 ) {
					img = "F";
				} else {
					img = "G";
				}
				return "Sprites/Icon/Rank/" + img;
			}
			return string.Empty;
		}
	}
	
	public void Initialize( int rank ) {
		this.rank = rank;
		this.Reload();
	}
}

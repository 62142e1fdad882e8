/*
 * Builds the uniform image path "uniform/<backNumber>.png" from a back number given directly or
 * looked up from a team order slot; back number "7" gives "uniform/7.png".
 */
using UnityEngine;

class UniformImage : AutoLoadImageBase {
	public string backNumber;
	public int teamIndex = -1;
	public int orderIndex = -1;
	protected override string Filename {
		get {
			// With no back number, the player in the slot is looked up and that player's back
			// number is cached in the field.
			if( backNumber == null || backNumber == string.Empty ) {
				if( 0 <= teamIndex && teamIndex < TeamOrderManager.Instance.Count && 0 <= orderIndex && orderIndex < 4 ) {
					int playerId = TeamOrderManager.Instance.Get( teamIndex, orderIndex );
					backNumber = PlayerMaster.Instance.Get( playerId ).back_number;
				}
			}

			if( backNumber != null && backNumber != string.Empty ) {
				return "uniform/" + backNumber + ".png";
			}
			// An empty name means nothing could be resolved.
			return string.Empty;
		}
	}
	public void LoadByTeamIndex( int teamIndex, int orderIndex ) {
		this.teamIndex = teamIndex;
		this.orderIndex = orderIndex;
		// Clearing the back number makes the next Filename read resolve it from the slot.
		backNumber = null;
		Reload();
	}
	public void LoadByBackNumber( string backNumber ) {
		this.backNumber = backNumber;
		Reload();
	}
}

/*
 * Sets the slider from a team member's experience, with the next-level threshold as maximum and
 * the current-level one as minimum.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpSlider : SliderBase {
	public void Initialize( int playerId ) {
		TeamMemberData teamMember = TeamMemberManager.Instance.Get( playerId );
		if( teamMember != null ) {
			Initialize( teamMember.exp, teamMember.GetNextLevelExp(), teamMember.GetCurrentLevelExp() );
		} else {
			// A player with no team member record shows 0 on a 0 to 100 range.
			Initialize( 0, 100, 0 );
		}
	}
}

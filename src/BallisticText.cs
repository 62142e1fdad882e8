/*
 * Shows the label text for one ballistic value through the TextBase refresh cycle; the NONE value
 * gives an empty label.
 */
using UnityEngine;
using UnityEngine.UI;

class BallisticText : TextBase {
	public PlayerData.Ballistic ballistic = PlayerData.Ballistic.NONE;
	
	override protected string Text {
		get {
			if( ballistic != PlayerData.Ballistic.NONE ) {
				return PlayerData.GetBallisticText( ballistic );
			}
			return string.Empty;
		}
	}
	
	/// <summary>
	/// The field is set before Reload so the new value is drawn at once rather than on a later
	/// poll.
	/// </summary>
	public void Initialize( PlayerData.Ballistic ballistic ) {
		this.ballistic = ballistic;
		Reload();
	}
}

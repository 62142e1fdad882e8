/*
 * Loads the card of the member in the static playerId at that member's current rank, during Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class KakuseiResult : MonoBehaviour
{
	public static int playerId = 0;

	public GameObject PlayerImages;

	private void Awake ()
	{
		SetPlayer();
	}

	private void SetPlayer() {
		TeamMemberData teamMember = TeamMemberManager.Instance.Get( playerId );

		PlayerImage image = PlayerImages.GetComponent<PlayerImage> ();
		image.LoadByPlayerId( playerId, teamMember.rank );
	}
}

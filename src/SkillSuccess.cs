/*
 * Shows the card of the player in the static playerId when the success screen starts.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SkillSuccess : MonoBehaviour
{
	public static int playerId = 0;
	public static int skillId = 0;

	public PlayerImage playerImage;

	private void Start()
	{
		Initialize();
	}

	public void Initialize()
	{
		playerImage.LoadByPlayerId (playerId);
	}
}

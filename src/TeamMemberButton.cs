/*
 * Drives one button in a player list. SetPlayer shows the team member's current stats, or for a
 * player not on the team, the initial stats with a darkened image. OnClick opens the scene named
 * by sceneSelect and hands over the id through that scene's static playerId. LoadImage uses the
 * stored player, so SetPlayer must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TeamMemberButton : MonoBehaviour
{
	public static int playerId = 0;

	private PlayerData		player;
	private int		id;

	private string sceneSelect = "MemberDetail";


	public TeamMemberData GetTeamMember()
	{
		if( TeamMemberManager.Instance.Exist(player.player_id) )
		{
			return TeamMemberManager.Instance.Get( player.player_id );
		}

		return null;
	}

	public void SetPlayer( PlayerData player, string scene_select="MemberDetail")
	{
        // Every SetPlayer call overwrites the static playerId, so after a list is built it holds
        // the last player set; OnClick restores it from id so the clicked player is the one passed
        // on.
        playerId = id = player.player_id;

		this.player = player;
		this.sceneSelect = scene_select; 
        TeamMemberData teamMember = GetTeamMember();

        RawImage lvImage = transform.Find("RawImage").GetComponent<RawImage>();

        Text paramText = transform.Find("Panel/ParamText").GetComponent<Text>();
		if (teamMember != null) {
			paramText.text = "長打力" + teamMember.power.ToString() + "\n巧打力" + teamMember.technique.ToString() + "\n走力" + teamMember.run.ToString();
		} else {
			paramText.text = "長打力" + player.power_init.ToString() + "\n巧打力" + player.technique_init.ToString() + "\n走力" + player.run_init.ToString();
			// The image is darkened to 40 percent for a player who is not on the team.
			lvImage.color = new Color (0.4f, 0.4f, 0.4f, 1f);
		}
	}

    public void LoadImage()
    {
        var imageView = transform.Find("RawImage").GetComponent<PlayerImage>();
        imageView.LoadByPlayer(player);
    }

	public void OnClick()
	{
        AudioManager.Instance.PlayOK();
        playerId = id;

		switch( sceneSelect )
		{
		case "MemberDetail": 
			MemberDetail.playerId = playerId;
			EventManager.Instance.NextScene( "MemberDetail", LoadSceneMode.Single, true);
			break;
		case "KakuseiPreparation": 
            KakuseiPreparation.playerId = playerId;
            EventManager.Instance.NextScene( "KakuseiPreparation", LoadSceneMode.Single, true );
			break;
		case "SkillPlayerDetail": 
			SkillPlayerDetail.playerId = playerId;
			EventManager.Instance.NextScene ("SkillPlayerDetail", LoadSceneMode.Single, true );
			break;
		// Unknown scene names fall back to MemberDetail.
		default:
			MemberDetail.playerId = playerId;
			EventManager.Instance.NextScene( "MemberDetail", LoadSceneMode.Single, true);
			break; 
		}
	}
}

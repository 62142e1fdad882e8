/*
 * Plays the promotion result screen. It shows the player's card at the current rank beside the
 * card one rank lower, lets the user share a screenshot with a fixed message, and then moves on to
 * Home. The caller sets the static playerId before this scene loads, and OnNext hands it on to
 * KakuseiResult in the same way.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class KakuseiEnsyutsu : MonoBehaviour
{
	public static int playerId = 0;

	public PlayerImage	PlayerCardImageNew;		// プレイヤーカード（新）
	public PlayerImage	PlayerCardImageOld;		// プレイヤーカード（旧）
	public GameObject snsPanel;	//SNS

	void Start ()
	{
        snsPanel.SetActive(true);
        Load();
	}

	private void Load ()
	{
		TeamMemberData teamMember = TeamMemberManager.Instance.Get( playerId );

		PlayerCardImageNew.LoadByPlayerId( playerId, teamMember.rank);
		// The rank read here is already the promoted one, so rank - 1 gives the card from before
		// promotion; for example, rank 3 shows the rank 2 card as the old one.
		PlayerCardImageOld.LoadByPlayerId( playerId, teamMember.rank -1);
	}

	public void OnNext ()
	{
		KakuseiResult.playerId = playerId;
		EventManager.Instance.NextScene( "Home", LoadSceneMode.Single, true );
	}

    public void ShareSNS(string type)
    {
        // Any string other than these three starts no share.
        if (type == "twitter")
        {
            StartCoroutine(DoShareSNS(SocialConnector.ServiceType.twitter));
        }
        else if (type == "facebook")
        {
            StartCoroutine(DoShareSNS(SocialConnector.ServiceType.facebook));
        }
        else if (type == "line")
        {
            StartCoroutine(DoShareSNS(SocialConnector.ServiceType.line));
        }
    }

    public IEnumerator DoShareSNS(SocialConnector.ServiceType type)
    {
        string imagePath = Application.persistentDataPath + "/screenshot.png";
        // The old file is deleted first so that the existence poll below cannot match a screenshot
        // from an earlier share.
        if (System.IO.File.Exists(imagePath))
        {
            System.IO.File.Delete(imagePath);
        }
        PlayerData player= PlayerMaster.Instance.Get(playerId);
        string playerName = player.player_name;
        yield return new WaitForEndOfFrame();
        Application.CaptureScreenshot("screenshot.png");
        do
        {
            yield return new WaitForEndOfFrame();

        } while (!System.IO.File.Exists(imagePath));
        // The file can appear before it is fully written, so this loop waits frame by frame until
        // its length is above zero.
        long filesize = 0;
        while (filesize == 0)
        {
            yield return null;
            System.IO.FileInfo fi = new System.IO.FileInfo(imagePath);
            if (fi != null)
            {
                filesize = fi.Length;
            }
        }
        yield return new WaitForEndOfFrame();
        string message = "#サンプル球団 承認アプリ #猛虎伝説\n" + playerName + " 選手を超変革しました\n\n" +
            "アプリのダウンロードはこちらから→ http://app.example/lp/\n\n#baseball #team #超変革";
        SocialConnector.PostMessage(type, message, string.Empty, imagePath);
    }
}

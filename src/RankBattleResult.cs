/*
 * Shows the rank battle result: this run's score from the shared batting result, plus the best and
 * total records. It can also share to a social service with a fresh screenshot and a message
 * containing the score.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.IO;
using System.Collections;

using LitJson;
using System.Collections.Generic;

public class RankBattleResult : MonoBehaviour {
	public Text nowText;
	public Text bestText;
	public Text totalText;

	public GameObject snsPanel;

	void Start () {
		this.snsPanel.SetActive(true);

		RankBattleData rankBattle = GameManager.Instance.rankBattle;
		this.nowText.text = BattingResultData.Instance.score.ToString();
		this.bestText.text = rankBattle.user_record.play_record_best.ToString();
		this.totalText.text = rankBattle.user_record.play_record_total.ToString();
	}

	/// <summary>
	/// Service names other than these three are ignored.
	/// </summary>
	public void ShareSNS(string type) {
		if (type == "twitter") {
			StartCoroutine(DoShareSNS(SocialConnector.ServiceType.twitter));
		}
		else if (type == "facebook") {
			StartCoroutine(DoShareSNS(SocialConnector.ServiceType.facebook));
		}
		else if (type == "line")
		{
			StartCoroutine(DoShareSNS(SocialConnector.ServiceType.line));
		}
    }

	public IEnumerator DoShareSNS(SocialConnector.ServiceType type) {
		string imagePath = Application.persistentDataPath + "/screenshot.png";
		// The old file is removed first so that the existence check below waits for the new
		// capture and not a leftover one.
		if (File.Exists(imagePath)) {
      File.Delete(imagePath);
    }

		// Capturing at the end of the frame takes the fully rendered screen.
		yield return new WaitForEndOfFrame();
    Application.CaptureScreenshot("screenshot.png");

    do {
      yield return new WaitForEndOfFrame();
    } while(!File.Exists(imagePath));

    long filesize = 0;
    // The file can appear before it is written, so a zero length keeps the loop waiting.
    while (filesize == 0)
    {
        yield return null;
        FileInfo fi = new FileInfo(imagePath);
        if (fi != null)
        {
            filesize = fi.Length;
        }
    }
    yield return new WaitForEndOfFrame();

		string messageText = "#サンプル球団 承認アプリ #猛虎伝説" +
                        "\nイベントで" + BattingResultData.Instance.score + " 点の結果を残しました！" +
                        "\n\n" +
                        "アプリのダウンロードはこちらから→ http://app.example/lp/" +
                        "\n\n" +
                        "#sampleclub #baseball #超変革";
    // The screenshot path is passed as the image to attach to the post.
    SocialConnector.PostMessage(type, messageText, string.Empty, imagePath) ;
  }
}

/*
 * Runs the post-quest scout screen that lets the player obtain one of the quest's reward players.
 * Initialize waits for master and user data, collects the quest's unowned non-bonus players and
 * either lists them or, if none remain, jumps to the bonus listup or exits. Choices then flow into
 * ExecScout, which posts playerId and type to the Scout API and switches to a success or failure
 * panel; playerId and type are shared fields that the selection, listup and purchase paths
 * overwrite before ExecScout reads them. ChangePanel swaps the visible panel, tracked in oldPanel,
 * and ShareSNS posts a screenshot of the result.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class Scout : MonoBehaviour
{
    public Text sasuraiText;
    public Text negotiatorText;

    public Text sasuraiMegaphone;
    public Text negotiatorMegaphone;

    public PlayerImage listupPlayerImage;
    public PlayerImage listupBonusPlayerImage;
    public PlayerImage getPlayerImage;

    public PlayerView[] scoutListPanel;

    public GameObject panelScoutTop;
    public GameObject panelScoutList;
    public GameObject panelScoutPlayerGet;

    public GameObject panelScoutListUp;
    public GameObject panelScoutListUpMiss;
    public GameObject panelScoutMiss;
    public GameObject panelScoutListUpBonus;

    private GameObject oldPanel;
    public GameObject snsPanel;

    private int playerId;
    /// <summary>
    /// Sent as the scout type; starts as scout, is changed to sasurai or negotiator by the paid
    /// paths, and keeps the last value afterwards.
    /// </summary>
    private string type = "scout";

    private List<PlayerData> playerList = new List<PlayerData>();


    void Start()
    {
        // ChangePanel hides oldPanel first, so it must point at the top panel, visible at start,
        // before any switch.
        this.oldPanel = this.panelScoutTop;
        StartCoroutine(Initialize());
    }


    IEnumerator Initialize()
    {
        // マスタ取得完了
        if (!MasterManager.Instance.IsSyncComplete()) {
            yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
        }

        // ユーザー情報取得完了
        if (!UserManager.Instance.IsSyncComplete()) {
            yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
        }

        snsPanel.SetActive(true);

        var clearData = BattingResultData.Instance;

        var quest = QuestMaster.Instance.Get(clearData.user_quest.quest_id);
        playerList = new List<PlayerData>();

        // 獲得可能な選手を取得
        var getPlayerIds = quest.GetPlayerIds();
        // The last entry is the bonus player and is left out; zero entries are empty slots. For
        // IDs {11, 0, 12, 13, 20} with 12 owned, the list becomes 11 and 13, and 20 is checked
        // only if the list is empty.
        for (int i = 0; i < getPlayerIds.Length - 1; ++i) {
            if (getPlayerIds[i] == 0)
                continue;

            // 登録されていなければ表示
            if (!TeamMemberManager.Instance.Exist(getPlayerIds[i])) {
                var player = PlayerMaster.Instance.Get(getPlayerIds[i]);
                playerList.Add(player);
            }
        }

        sasuraiMegaphone.text = UserManager.UserStatus.megaphone.ToString();
        negotiatorMegaphone.text = UserManager.UserStatus.megaphone.ToString();

        // 選手が存在しないとき
        if (playerList.Count == 0) {
            // ボーナス選手が登録されていなければ、リストアップの呼び出しへ
            int bonusPlayerId = getPlayerIds[getPlayerIds.Length - 1];
            // A zero or already-owned bonus ends the screen; otherwise the screen goes straight to
            // the listup request.
            if (bonusPlayerId != 0 && !TeamMemberManager.Instance.Exist(bonusPlayerId)) {
                yield return this.ScoutListup();
            } else {
                OnExit();
            }
            yield break;
        }


        string str = "このクエストで獲得可能なのは\n";
        foreach (var player in playerList) {
            str += player.player_name + "選手\n";
        }
        str += "のうち1名です。\n";
        str += "さすらいのスカウトに依頼をすると、\n";
        str += "好きな選手を1名獲得できます。\n";
        str += "依頼しない場合は、\n";
        str += "スカウトマンが選手を探してきますが、\n";
        str += "上手く見つけてこれるかは運次第ですね。。。\n";

        this.sasuraiText.text = str;

        // Panels beyond the list length are hidden, so with two players only the first two panels
        // show; players beyond the panel count are not shown.
        for (int i = 0; i < this.scoutListPanel.Length; ++i) {
            if (i < playerList.Count) {
                var player = playerList[i];
                this.scoutListPanel[i].gameObject.SetActive(true);
                this.scoutListPanel[i].Initialize(player.player_id);
            } else {
                this.scoutListPanel[i].gameObject.SetActive(false);
            }
        }
        // Defaults the pick to the first listed player until ChangeSelect changes it.
        this.playerId = playerList[0].player_id;
    }


    /**
     * さすらいのスカウトに依頼を押した時
     **/
    public void OnSasurai()
    {
        // Too few megaphones sends the player to the Shop scene instead; 300 matches the cost
        // shown in the confirmation.
        if (UserManager.UserStatus.megaphone < 300) {
            EventManager.Instance.NextScene("Shop", LoadSceneMode.Additive, true);
        } else {
            StartCoroutine(DoSasurai());
        }
    }

    public IEnumerator DoSasurai()
    {
        MessageBox mb = GameManager.Instance.CreateMessageBox();
        mb.Open("300メガホンを使用して\nスカウト依頼しますか？", MessageBox.Buttons.YES_NO);
        yield return mb.WaitClick();
        MessageBox.Result res = mb.GetResult();
        GameObject.Destroy(mb.gameObject);
        if (res != MessageBox.Result.YES) {
            yield break;
        }
        // Only a YES sets the type and opens the list panel; no request is sent here.
        this.type = "sasurai";

        ChangePanel(this.panelScoutList);
    }


    /**
     * リストアップするを押した時
     **/
    public void OnScoutListup()
    {
        StartCoroutine(ScoutListup());
    }

    /**
     * スカウトする時
     **/
    public void OnScout()
    {
        StartCoroutine(ExecScout());
    }



    /**
     * 交渉人にお願いすを押した時
     **/
    public void OnNegotiator()
    {
        if (UserManager.UserStatus.megaphone < 100) {
            EventManager.Instance.NextScene("Shop", LoadSceneMode.Additive, true);
        } else {
            this.type = "negotiator";
            StartCoroutine(ExecScout());
        }
    }





    /**
     * 終了を押した時
     **/
    public void OnExit()
    {
        EventManager.Instance.NextScene("GetQuestPresent", LoadSceneMode.Single, true);
    }





    /**
     * リストを選択
     **/
    public void ChangeSelect(int index)
    {
        // An index past the list is ignored, leaving the current pick unchanged.
        if (this.playerList.Count <= index)
            return;

        for (int i = 0; i < this.scoutListPanel.Length && i < playerList.Count; ++i) {
            if (i == index) {
                // The PlayerCard/Image child acts as the selection mark, enabled only on the
                // chosen panel.
                this.scoutListPanel[i].transform.Find("PlayerCard/Image").gameObject.SetActive(true);
            } else {
                this.scoutListPanel[i].transform.Find("PlayerCard/Image").gameObject.SetActive(false);
            }
        }
        this.playerId = playerList[index].player_id;
    }


    /**
     * スカウトリストアップ
     **/
    IEnumerator ScoutListup()
    {
        SceneManager.LoadScene("LoadingScout", LoadSceneMode.Additive);
        var param = new JsonData();
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;
        param["quest_id"] = BattingResultData.Instance.user_quest.quest_id;

        yield return WebAPI.Instance.RequestApi("ScoutListup", param, false);

        // The two-second wait keeps the LoadingScout overlay up for a fixed time after the
        // response.
        yield return new WaitForSeconds(2.0f);

        SceneManager.UnloadScene("LoadingScout");

        var response = WebAPI.Instance.GetObject<ResponseIsScout>();

        // A null response or a player_id of zero counts as nobody found.
        if (response == null || response.player_id == 0) {
            ChangePanel(this.panelScoutListUpMiss);
        } else {
            // The found player becomes the pick that a later ExecScout sends.
            this.playerId = response.player_id;

            this.listupPlayerImage.LoadByPlayerId(this.playerId);

            ChangePanel(this.panelScoutListUp);
        }
    }

    /**
     * リストアップ結果
     **/
    public class ResponseIsScout
    {
        public int player_id;
        public bool is_bonus;
    }


    /**
     * スカウト
     **/
    IEnumerator ExecScout()
    {
        // Only the negotiator path asks here; sasurai was confirmed in DoSasurai and the plain
        // scout path asks nothing.
        if (this.type == "negotiator") {
            MessageBox mb = GameManager.Instance.CreateMessageBox();
            mb.Open("100メガホンを使用して\nスカウト依頼しますか？", MessageBox.Buttons.YES_NO);
            yield return mb.WaitClick();
            MessageBox.Result res = mb.GetResult();
            GameObject.Destroy(mb.gameObject);
            if (res != MessageBox.Result.YES) {
                yield break;
            }
        }

        SceneManager.LoadScene("LoadingQuestEnd", LoadSceneMode.Additive);
        var param = new JsonData();
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;
        param["quest_id"] = BattingResultData.Instance.user_quest.quest_id;
        param["player_id"] = this.playerId;
        param["type"] = this.type;

        yield return WebAPI.Instance.RequestApi("Scout", param, false);

        yield return new WaitForSeconds(2.0f);

        SceneManager.UnloadScene("LoadingQuestEnd");

        var response = WebAPI.Instance.GetObject<TeamMemberData>();

        // A null response is treated as a failed negotiation; the failure panel offers the
        // negotiator, whose OnNegotiator reuses the same playerId.
        if (response == null) {
            var player = PlayerMaster.Instance.Get(this.playerId);

            ChangePanel(this.panelScoutMiss);
            this.negotiatorText.text = "残念ながら"+player.player_name+"選手との交渉は失敗しました。\n\n入団を確実に導くことができる交渉人が\n球団事務所に訪ねてきますが、\nこの方に依頼してみますか？";
        } else {
            // 獲得した選手を登録
            TeamMemberManager.Instance.Set(response.player_id, response);

            this.getPlayerImage.LoadByPlayerId(this.playerId);

            ChangePanel(this.panelScoutPlayerGet);
        }
    }



    public void OnPlayerGetNext()
    {
        var questId = BattingResultData.Instance.user_quest.quest_id;
        var quest = QuestMaster.Instance.Get(questId);
        var getPlayerIds = quest.GetPlayerIds();

        // 最終報酬以外を獲得済みかチェック
        var allGet = true;
        // Checks entries 0 to 3 as the regular rewards and entry 4 as the final bonus; the bonus
        // is offered only when every non-zero regular entry is owned and the bonus is not.
        for (int i = 0; i < 4; ++i) {
            if (getPlayerIds[i] == 0)
                continue;

            // 未所得
            if (!TeamMemberManager.Instance.Exist(getPlayerIds[i])) {
                allGet = false;
                break;
            }
        }

        if (allGet && !TeamMemberManager.Instance.Exist(getPlayerIds[4])) {
            ScoutListupBonus(getPlayerIds[4]);
        } else {
            OnExit();
        }
    }


    public void ScoutListupBonus(int playerId)
    {
        // Sets the pick to the bonus player so a following scout request targets it.
        this.playerId = playerId;
        this.listupBonusPlayerImage.LoadByPlayerId(playerId);

        ChangePanel(this.panelScoutListUpBonus);
    }



    private void ChangePanel(GameObject panel)
    {
        this.oldPanel.SetActive(false);

        // Each panel is reset to the local origin before being shown.
        panel.transform.localPosition = new Vector3(0, 0);
        panel.SetActive(true);

        this.oldPanel = panel;
    }


    public void ShareSNS(string type)
    {
        // Unknown service names start nothing.
        if (type == "twitter") {
            StartCoroutine(DoShareSNS(SocialConnector.ServiceType.twitter));
        } else if (type == "facebook") {
            StartCoroutine(DoShareSNS(SocialConnector.ServiceType.facebook));
        } else if (type == "line") {
            StartCoroutine(DoShareSNS(SocialConnector.ServiceType.line));
        }
    }


    public IEnumerator DoShareSNS(SocialConnector.ServiceType type)
    {
        string imagePath = Application.persistentDataPath + "/screenshot.png";
        // Deleting the previous capture first means the existence wait below only succeeds once
        // the new screenshot is written.
        if (File.Exists(imagePath)) {
            File.Delete(imagePath);
        }

        var player = PlayerMaster.Instance.Get(this.playerId);
        var playerName = player.player_name;

        // Waits for the end of the frame so the capture includes the fully rendered screen.
        yield return new WaitForEndOfFrame();
        Application.CaptureScreenshot("screenshot.png");
        do {
            yield return new WaitForEndOfFrame();
        } while (!File.Exists(imagePath));

        long filesize = 0;

        // The file can exist before its contents are written, so this polls each frame until its
        // length is non-zero.
        while (filesize == 0) {
            yield return null;
            FileInfo fi = new FileInfo(imagePath);

            if (fi != null) {
                filesize = fi.Length;
            }
        }

        yield return new WaitForEndOfFrame();

        string text = "#サンプル球団 承認アプリ #猛虎伝説\n" + playerName + " 選手を獲得しました\n\nアプリのダウンロードはこちらから→ http://game.example/lp/\n\n#ballclub #baseball #超変革";
        // Posts text naming the acquired player together with the saved screenshot path.
        SocialConnector.PostMessage(type, text, string.Empty, imagePath);
    }



} // class

/*
 * Plays through the screens that follow a won stage, driving each one by its button handlers and
 * checking both what it shows and what the server then holds. The constructor registers a builder
 * for each scene name, and each builder stores the screen it makes in a field. Tests wait on those
 * fields with RunUntil, since a field is only set once its scene has loaded. Stage results are
 * posted straight to clearStage and copied into BattingResultData before a scene is loaded. Load
 * empties Loaded first, so scene counts and SceneLoaded checks see only what followed that load.
 */
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// After a cleared stage: GameClear, Levelup, GetPresent, Scout and the quest reward chest
/// (GetQuestPresent), each scene built as it would hold its objects.
/// </summary>
public class AfterGameTests : Harness
{
    /// <summary>
    /// Each builder below sets one of these when its scene loads, and a field keeps the last screen
    /// built, so waits check for null or a fresh value before trusting it.
    /// </summary>
    GameClear gameClear;
    Levelup levelup;
    GetPresent getPresent;
    Scout scout;
    GetQuestPresent chest;

    public AfterGameTests()
    {
        // Each builder makes the screen component and the named children it looks up, and fills
        // the texts with templates such as {NAME} that the screen fills in.
        OnScene("GameClear", () =>
        {
            gameClear = Build<GameClear>();
            // Four result rows: the tests read row 0 for the first batter and row 3 for the
            // fourth.
            gameClear.playerViews = Enumerable.Range(0, 4).Select(i =>
            {
                var view = Build<ClearPlayerView>("Player" + i, gameClear.transform);
                Child<Text>(view, "Text").text = "{NAME} +{STAGE_EXP}";
                Child<LevelupIf>(view, "LevelupMark");
                return view;
            }).ToArray();
        });
        OnScene("Levelup", () =>
        {
            levelup = Build<Levelup>();
            Child<Text>(levelup, "Name").text = "{NAME}";
            // It starts hidden, so a test can see the screen turn it on.
            Child<Transform>(levelup, "AlertPanel").gameObject.SetActive(false);
        });
        OnScene("GetPresent", () =>
        {
            getPresent = Build<GetPresent>();
            Child<Text>(getPresent, "Text").text = "{CAPTION}: {NAME} x{AMOUNT}{UNIT}";
        });
        OnScene("Scout", () =>
        {
            scout = Build<Scout>();
            scout.scoutListPanel = Enumerable.Range(0, 4).Select(i =>
            {
                var view = Build<PlayerView>("ScoutList" + i, scout.panelScoutList.transform);
                Child<Text>(view, "Text").text = "{NAME}";
                // The card image starts hidden; after ChangeSelect only the chosen row shows it.
                Child<Image>(view, "PlayerCard/Image").gameObject.SetActive(false);
                return view;
            }).ToArray();
            // Every scout panel starts hidden, so a wait on activeSelf only ends once the screen
            // opens that panel.
            foreach (var panel in new[] { scout.panelScoutList, scout.panelScoutPlayerGet, scout.panelScoutListUp,
                scout.panelScoutListUpMiss, scout.panelScoutMiss, scout.panelScoutListUpBonus, scout.snsPanel })
            {
                panel.SetActive(false);
            }
        });
        OnScene("GetQuestPresent", () =>
        {
            chest = Build<GetQuestPresent>();
            chest.presentGroup1 = Presents("Group1");
            chest.presentGroup2 = Presents("Group2");
            chest.presentGroup3 = Presents("Group3");
            chest.getItemButton1.gameObject.AddComponent<Image>();
            chest.getItemButton2.gameObject.AddComponent<Image>();
            Child<Transform>(chest, "AddItemPanel");
        });
    }

    /// <summary>
    /// Three reward rows per group, named as the group followed by _0 to _2. ItemImage starts
    /// hidden, and SecretImage starts shown so that a test can see it hidden once a group is open.
    /// </summary>
    PresentView[] Presents(string group)
    {
        return Enumerable.Range(0, 3).Select(i =>
        {
            var view = Build<PresentView>(group + "_" + i, chest.transform);
            Child<Text>(view, "Text").text = "{NAME} x{AMOUNT}";
            Child<Transform>(view, "ItemImage").gameObject.SetActive(false);
            Child<Transform>(view, "SecretImage");
            return view;
        }).ToArray();
    }

    static string TextOf(Component view)
    {
        return view.transform.Find("Text").GetComponent<Text>().text;
    }

    /// <summary>
    /// Reports a won stage as BattingQuest.upStageClear does (clearStage with its parameters, the
    /// first bonus mission cleared or not, one hit per batter), syncs the user, and keeps the answer
    /// in BattingResultData as the batting game leaves it.
    /// </summary>
    static void ClearStage(int questId, int stageNumber, bool bonus, params int[] batters)
    {
        var request = new JsonData();
        request["user_id"] = UserManager.User.user_id;
        request["access_key"] = UserManager.User.access_key;
        request["quest_id"] = questId;
        // Nine stage ids per quest: quest 2, stage 9 gives (2 - 1) * 9 + 9 = 18.
        request["stage_id"] = (questId - 1) * 9 + stageNumber;
        request["stage_number"] = stageNumber;
        request["strategy_board"] = 1.0;
        // Typed as an object up front, so stages with no batters, such as ClearQuest's first
        // eight, still send one, left empty.
        request["batters"] = new JsonData();
        request["batters"].SetJsonType(JsonType.Object);
        foreach (int id in batters)
        {
            var batter = new JsonData();
            batter["hit"] = 1;
            batter["twobase_hit"] = batter["threebase_hit"] = batter["homerun"] = 0;
            request["batters"][id.ToString()] = batter;
        }
        request["bonus"] = new JsonData();
        // Key 0 is the first bonus mission; the other two are always reported uncleared.
        request["bonus"]["0"] = bonus ? 1 : 0;
        request["bonus"]["1"] = request["bonus"]["2"] = 0;
        Run(WebAPI.Instance.RequestApi("clearStage", request, false));
        var answer = WebAPI.Instance.GetObject<BattingResultData>();
        Run(UserManager.Instance.Sync(false));
        // Only these four fields are copied onto the shared instance; anything else it held stays
        // as it was.
        var result = BattingResultData.Instance;
        result.user_quest = answer.user_quest;
        result.present_id = answer.present_id;
        result.get_exps = answer.get_exps;
        result.team_members = answer.team_members;
    }

    /// <summary>The nine stages of a quest; the batters play the last one.</summary>
    static void ClearQuest(int questId, bool bonus, params int[] batters)
    {
        // Stages 1 to 8 are sent with no batters and no bonus.
        for (int stage = 1; stage < 9; stage++)
        {
            ClearStage(questId, stage, false);
        }
        ClearStage(questId, 9, bonus, batters);
    }

    static void SetMegaphones(int megaphones)
    {
        SetStatus(s => s.megaphone = megaphones);
    }

    static void Answer(bool yes)
    {
        // Waits for a box with its yes/no group showing, since a box can be open before its
        // buttons are.
        RunUntil(() => OpenMessageBox() != null && OpenMessageBox().groupYesNo.activeSelf);
        if (yes)
        {
            OpenMessageBox().ClickYesButton();
        }
        else
        {
            OpenMessageBox().ClickNoButton();
        }
        // Waiting for the box to close means the next step sees the screen after the dialog's
        // answer has been handled.
        RunUntil(() => OpenMessageBox() == null);
    }

    static int[] Presents()
    {
        // Ids in the server's order, so the tests check the order of grants as well as what was
        // granted.
        return ServerUser.user_presents.Select(p => p.present_id).ToArray();
    }

    void Load(string scene)
    {
        // Emptied before loading, so the checks that follow count only scenes reached from this
        // load.
        Loaded.Clear();
        StandIn.LoadFirstScene(scene);
    }

    [Fact]
    public void ClearedQuestGoesThroughLevelupPresentAndScoutToTheRewardChest()
    {
        Login();
        ClearQuest(1, true, 1, 2, 3, 4);
        Load("GameClear");
        // Waits on the last row, then checks the first one directly.
        RunUntil(() => TextOf(gameClear.playerViews[3]) == "Daigo Doi +33");
        Assert.Equal("Akira Aoki +33", TextOf(gameClear.playerViews[0]));
        Assert.True(gameClear.playerViews[0].transform.Find("LevelupMark").gameObject.activeSelf);

        // Level 3 gives players of growth pattern 1 six points, those of pattern 2 eight.
        gameClear.OnNextButton();
        foreach (int points in new[] { 6, 8, 6, 8 })
        {
            RunUntil(() => levelup != null && levelup.pointText.text == points.ToString());
            var screen = levelup;
            // Cleared so that the next wait only matches the Levelup screen that the next load
            // builds.
            levelup = null;
            for (int i = 0; i < points; i++)
            {
                // Each press moves one point into power, so all the points go there.
                screen.OnPowerButton(1);
            }
            Assert.Equal("0", screen.pointText.text);
            screen.OnNextButton();
        }
        RunUntil(() => getPresent != null);
        // One Levelup screen for each of the four batters, since each of them levelled up.
        Assert.Equal(4, Loaded.Count(s => s == "Levelup"));
        // Power is the starting value plus every point spent: members 1 and 4 got 6 and 8.
        Assert.Equal(50 + 6, ServerUser.Member(1).power);
        Assert.Equal(55 + 8, ServerUser.Member(4).power);

        // The present template filled in: caption, name, amount and unit.
        RunUntil(() => TextOf(getPresent) == "Reward: Stamina drink x1個");
        getPresent.OnNextButton();
        RunUntil(() => scout != null && TextOf(scout.scoutListPanel[3]) == "Ryo Mori");
        Assert.Contains("Ichiro Ide選手", scout.sasuraiText.text);

        scout.OnScoutListup();
        RunUntil(() => scout.panelScoutListUp.activeSelf);
        int listed = scout.listupPlayerImage.playerId;
        // The listed player is one of this quest's four reward players, 11 to 14.
        Assert.Contains(listed, new[] { 11, 12, 13, 14 });
        scout.OnScout();
        RunUntil(() => scout.panelScoutPlayerGet.activeSelf);
        Assert.NotNull(ServerUser.Member(listed));
        Assert.True(TeamMemberManager.Instance.Exist(listed));

        // Sharing writes a screenshot under persistentDataPath and passes that path and a text to
        // SocialConnector.
        string screenshot = Application.persistentDataPath + "/screenshot.png";
        scout.ShareSNS("twitter");
        RunUntil(() => SocialConnector.LastImagePath == screenshot && File.Exists(screenshot));
        Assert.Contains(PlayerMaster.Instance.Get(listed).player_name + " 選手を獲得しました", SocialConnector.LastText);

        scout.OnPlayerGetNext();
        RunUntil(() => chest != null && TextOf(chest.presentGroup1[2]) == "Strategy board (1.5h) x1");
        // Opening the chest grants the first group free: presents 1, 2 and 3 are now the user's
        // latest.
        Assert.Equal(new[] { 1, 2, 3 }, Presents().Skip(Presents().Length - 3));
        Assert.Equal("Fighting spirit x5", TextOf(chest.presentGroup2[0]));
    }

    [Fact]
    public void LevelupStaysWithinTheLevelCapAndThePoints()
    {
        Login();
        // Wataru Wada (technique 95, his rank's cap 100) joined earlier and has 13 experience.
        OnServer(u =>
        {
            string now = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            u.team_members.Add(new GameServer.MemberRow { user_id = u.user.user_id, player_id = 20,
                rank = 1, technique = 95, power = 95, run = 85, cond = 50, exp = 13, status = 1,
                created = now, modified = now, dt_update = now });
        }, false);
        ClearStage(1, 1, false, 20);
        Load("Levelup");
        // Six points: the test first spends five on technique and then the last one on run.
        RunUntil(() => levelup.pointText.text == "6");
        Assert.Equal("Wataru Wada", levelup.transform.Find("Name").GetComponent<Text>().text);

        // Lowering below the saved 95 has no effect.
        levelup.OnTechniqueButton(-1);
        Assert.Equal("95", levelup.techniqueText.text);
        // Only five of these six presses take effect: 95 climbs to the cap of 100, and one point
        // is left.
        for (int i = 0; i < 6; i++)
        {
            levelup.OnTechniqueButton(1);
        }
        Assert.Equal("100", levelup.techniqueText.text);
        Assert.Equal("1", levelup.pointText.text);

        int saves = Calls("Levelup");
        // With a point unspent, Next shows the alert and saves nothing: the Levelup call count
        // does not change.
        levelup.OnNextButton();
        Assert.True(levelup.transform.Find("AlertPanel").gameObject.activeSelf);
        Assert.Equal(saves, Calls("Levelup"));

        // The first press spends the last point (85 to 86); the second finds no point and does
        // nothing.
        levelup.OnRunButton(1);
        levelup.OnRunButton(1);
        Assert.Equal("86", levelup.runText.text);
        Assert.Equal("0", levelup.pointText.text);
        levelup.OnNextButton();
        // No present and no event: Home.
        RunUntil(() => SceneLoaded("Home"));
        var member = ServerUser.Member(20);
        // The server holds exactly what the screen showed.
        Assert.Equal(new[] { 100, 95, 86 }, new[] { member.technique, member.power, member.run });
    }

    [Fact]
    public void GameClearGoesToLevelupPresentOrTheEventTop()
    {
        Login();
        // Akira Aoki is at his rank's top level (5) with the twelve points of his levels spent.
        OnServer(u =>
        {
            u.Member(1).exp = 70;
            u.Member(1).technique += 12;
        }, false);
        ClearStage(1, 1, true, 1);
        Load("GameClear");
        // At his top level he gains no experience, and the level-up mark stays off.
        RunUntil(() => TextOf(gameClear.playerViews[0]) == "Akira Aoki +0");
        Assert.False(gameClear.playerViews[0].transform.Find("LevelupMark").gameObject.activeSelf);
        // Without a level-up GameClear skips Levelup, and the cleared bonus mission leads to
        // GetPresent.
        gameClear.OnNextButton();
        RunUntil(() => getPresent != null && TextOf(getPresent) == "Reward: Stamina drink x1個");
        Assert.DoesNotContain("Levelup", Loaded);
        // The quest is not cleared yet: back to the stages.
        getPresent.OnNextButton();
        RunUntil(() => SceneLoaded("Stage"));

        // Stage 2 without a bonus gives no present, and Next goes to Home.
        ClearStage(1, 2, false, 1);
        Load("GameClear");
        RunUntil(() => TextOf(gameClear.playerViews[0]) == "Akira Aoki +0");
        gameClear.OnNextButton();
        RunUntil(() => SceneLoaded("Home"));

        // Once CheckEvent has run, the same GameClear goes to Top_ranking.
        Run(GameManager.Instance.CheckEvent());
        Load("GameClear");
        RunUntil(() => TextOf(gameClear.playerViews[0]) == "Akira Aoki +0");
        gameClear.OnNextButton();
        RunUntil(() => SceneLoaded("Top_ranking"));
    }

    [Fact]
    public void ScoutRefusalAndMegaphoneGates()
    {
        Login();
        // Quests 1 and 2 are both cleared, and the list shows quest 2's players.
        ClearQuest(1, false);
        ClearQuest(2, false);
        SetMegaphones(99);
        Load("Scout");
        RunUntil(() => TextOf(scout.scoutListPanel[3]) == "Yuki Ueda");
        int scouts = Calls("Scout");
        // 99 megaphones are too few for the wandering scout: the screen goes to Shop with no
        // dialog.
        scout.OnSasurai();
        RunUntil(() => SceneLoaded("Shop"));
        Assert.Null(OpenMessageBox());

        // This quest's free scout finds players but never signs one.
        scout.OnScoutListup();
        RunUntil(() => scout.panelScoutListUp.activeSelf);
        int listed = scout.listupPlayerImage.playerId;
        scout.OnScout();
        RunUntil(() => scout.panelScoutMiss.activeSelf);
        Assert.Contains(PlayerMaster.Instance.Get(listed).player_name + "選手との交渉は失敗しました", scout.negotiatorText.text);
        Assert.Null(ServerUser.Member(listed));

        Loaded.Clear();
        scout.OnNegotiator();
        RunUntil(() => SceneLoaded("Shop"));
        // Only the failed scout made a Scout call; the negotiator at 99 megaphones made none.
        Assert.Equal(scouts + 1, Calls("Scout"));
        SetMegaphones(100);
        // 100 megaphones are enough, and signing the player spends all of them, leaving 0.
        scout.OnNegotiator();
        Answer(true);
        RunUntil(() => scout.panelScoutPlayerGet.activeSelf);
        Assert.NotNull(ServerUser.Member(listed));
        Assert.Equal(0, ServerUser.status.megaphone);

        // The next time, the wandering scout signs the chosen player for 300.
        ClearQuest(2, false);
        SetMegaphones(300);
        Load("Scout");
        // Waits for three rows, because the player signed above is no longer listed.
        RunUntil(() => scout.scoutListPanel[2].gameObject.activeSelf && !scout.scoutListPanel[3].gameObject.activeSelf);
        scout.OnSasurai();
        // Refusing leaves the list hidden; the second try accepts and shows it.
        Answer(false);
        Assert.False(scout.panelScoutList.activeSelf);
        scout.OnSasurai();
        Answer(true);
        RunUntil(() => scout.panelScoutList.activeSelf);
        // Selecting row 1 moves the card image from row 0 to row 1.
        scout.ChangeSelect(1);
        Assert.True(scout.scoutListPanel[1].transform.Find("PlayerCard/Image").gameObject.activeSelf);
        Assert.False(scout.scoutListPanel[0].transform.Find("PlayerCard/Image").gameObject.activeSelf);
        int chosen = scout.scoutListPanel[1].playerId;
        scout.OnScout();
        RunUntil(() => scout.panelScoutPlayerGet.activeSelf);
        Assert.NotNull(ServerUser.Member(chosen));
        // The wandering scout spends all 300 megaphones.
        Assert.Equal(0, ServerUser.status.megaphone);
    }

    [Fact]
    public void BonusPlayerFollowsTheFourRewardPlayers()
    {
        Login();
        ClearQuest(1, false);
        // Earlier scouts of this quest signed three of its four players.
        foreach (int id in new[] { 11, 12, 13 })
        {
            var param = new JsonData();
            param["user_id"] = UserManager.User.user_id;
            param["access_key"] = UserManager.User.access_key;
            param["quest_id"] = 1;
            param["player_id"] = id;
            param["type"] = "scout";
            // Calls the Scout API directly for each player, as earlier scouts of this quest did.
            Run(WebAPI.Instance.RequestApi("Scout", param, false));
        }
        // Syncs the team so that the scout screen sees the three new players.
        Run(TeamMemberManager.Instance.Sync());
        Load("Scout");
        RunUntil(() => TextOf(scout.scoutListPanel[0]) == "Ryo Mori");
        // Only one unsigned player remains, so only the first row shows.
        Assert.False(scout.scoutListPanel[1].gameObject.activeSelf);

        scout.OnScoutListup();
        RunUntil(() => scout.panelScoutListUp.activeSelf);
        Assert.Equal(14, scout.listupPlayerImage.playerId);
        scout.OnScout();
        RunUntil(() => scout.panelScoutPlayerGet.activeSelf);
        scout.OnPlayerGetNext();
        // Signing the last of the four players opens the bonus panel, which lists player 15.
        RunUntil(() => scout.panelScoutListUpBonus.activeSelf);
        Assert.Equal(15, scout.listupBonusPlayerImage.playerId);
        scout.OnScout();
        RunUntil(() => scout.panelScoutPlayerGet.activeSelf);
        Assert.NotNull(ServerUser.Member(15));
        Assert.Equal(15, scout.getPlayerImage.playerId);
        scout.OnPlayerGetNext();
        RunUntil(() => SceneLoaded("GetQuestPresent"));

        // With all five signed, the scout screen goes straight on to the chest.
        Load("Scout");
        RunUntil(() => SceneLoaded("GetQuestPresent"));
    }

    [Fact]
    public void RewardGroupsOpenInOrderForMegaphones()
    {
        Login();
        // A list refused (the account has moved to another device) takes the loading screen away.
        var key = UserManager.User.access_key;
        OnScene("Loading", () => new GameObject("LoadingOverlay"));
        OnServer(u => u.user.access_key = "moved", false);
        Load("GetQuestPresent");
        // Waits for the list request, then runs one more frame before checking that the overlay is
        // gone.
        RunUntil(() => Calls("EnumQuestPresent") > 0);
        StandIn.Frame();
        Assert.Null(GameObject.Find("LoadingOverlay"));
        OnServer(u => u.user.access_key = key, false);

        Load("GetQuestPresent");
        RunUntil(() => TextOf(chest.presentGroup1[2]) == "Strategy board (1.5h) x1");
        Assert.Equal(new[] { 1, 2, 3 }, Presents());
        // The first group is open on load, so its SecretImage is hidden.
        Assert.False(chest.presentGroup1[0].transform.Find("SecretImage").gameObject.activeSelf);
        int claims = Calls("GetQuestPresent");

        // Group 2 cannot open before group 1: one step later there is still no dialog.
        chest.OpenGroup(2);
        StandIn.Run(1);
        Assert.Null(OpenMessageBox());
        // 199 is one short of the 200 that a group costs, so the screen goes to Shop with no
        // dialog.
        SetMegaphones(199);
        chest.OpenGroup(1);
        RunUntil(() => SceneLoaded("Shop"));
        Assert.Null(OpenMessageBox());

        SetMegaphones(400);
        chest.OpenGroup(1);
        // Refusing claims nothing: the button stays usable and the claim count does not change.
        Answer(false);
        Assert.True(chest.getItemButton1.interactable);
        Assert.Equal(claims, Calls("GetQuestPresent"));

        chest.OpenGroup(1);
        Answer(true);
        // 400 - 200 leaves 200, and the second group's presents 6, 8 and 22 are added after the
        // first group's.
        RunUntil(() => TextOf(chest.presentGroup2[2]) == "メガホン x100");
        Assert.False(chest.getItemButton1.interactable);
        Assert.Equal(200, ServerUser.status.megaphone);
        Assert.Equal(new[] { 1, 2, 3, 6, 8, 22 }, Presents());

        // The opened group cannot be opened again; the next one spends the last 200.
        chest.OpenGroup(1);
        StandIn.Run(1);
        Assert.Null(OpenMessageBox());
        chest.OpenGroup(2);
        Answer(true);
        RunUntil(() => TextOf(chest.presentGroup3[2]) == "Strategy board (3h) x1");
        Assert.Equal(0, ServerUser.status.megaphone);
        Assert.Equal(new[] { 1, 2, 3, 6, 8, 22, 7, 4, 5 }, Presents());
    }
}

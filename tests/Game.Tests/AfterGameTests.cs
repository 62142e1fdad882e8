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
    GameClear gameClear;
    Levelup levelup;
    GetPresent getPresent;
    Scout scout;
    GetQuestPresent chest;

    public AfterGameTests()
    {
        OnScene("GameClear", () =>
        {
            gameClear = Build<GameClear>();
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
                Child<Image>(view, "PlayerCard/Image").gameObject.SetActive(false);
                return view;
            }).ToArray();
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
        request["stage_id"] = (questId - 1) * 9 + stageNumber;
        request["stage_number"] = stageNumber;
        request["strategy_board"] = 1.0;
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
        request["bonus"]["0"] = bonus ? 1 : 0;
        request["bonus"]["1"] = request["bonus"]["2"] = 0;
        Run(WebAPI.Instance.RequestApi("clearStage", request, false));
        var answer = WebAPI.Instance.GetObject<BattingResultData>();
        Run(UserManager.Instance.Sync(false));
        var result = BattingResultData.Instance;
        result.user_quest = answer.user_quest;
        result.present_id = answer.present_id;
        result.get_exps = answer.get_exps;
        result.team_members = answer.team_members;
    }

    /// <summary>The nine stages of a quest; the batters play the last one.</summary>
    static void ClearQuest(int questId, bool bonus, params int[] batters)
    {
        for (int stage = 1; stage < 9; stage++)
        {
            ClearStage(questId, stage, false);
        }
        ClearStage(questId, 9, bonus, batters);
    }

    static void SetMegaphones(int megaphones)
    {
        lock (Server.State)
        {
            ServerUser.status.megaphone = megaphones;
        }
        Run(UserManager.Instance.SyncUserStatus());
    }

    static void Answer(bool yes)
    {
        RunUntil(() => OpenMessageBox() != null && OpenMessageBox().groupYesNo.activeSelf);
        if (yes)
        {
            OpenMessageBox().ClickYesButton();
        }
        else
        {
            OpenMessageBox().ClickNoButton();
        }
        RunUntil(() => OpenMessageBox() == null);
    }

    static int Requests(string action)
    {
        return Server.Requests.Count(r => r.StartsWith(action + " "));
    }

    static int[] Presents()
    {
        return ServerUser.user_presents.Select(p => p.present_id).ToArray();
    }

    void Load(string scene)
    {
        Loaded.Clear();
        StandIn.LoadFirstScene(scene);
    }

    [Fact]
    public void ClearedQuestGoesThroughLevelupPresentAndScoutToTheRewardChest()
    {
        Login();
        ClearQuest(1, true, 1, 2, 3, 4);
        Load("GameClear");
        RunUntil(() => TextOf(gameClear.playerViews[3]) == "Daigo Doi +33");
        Assert.Equal("Akira Aoki +33", TextOf(gameClear.playerViews[0]));
        Assert.True(gameClear.playerViews[0].transform.Find("LevelupMark").gameObject.activeSelf);

        // Level 3 gives players of growth pattern 1 six points, those of pattern 2 eight.
        gameClear.OnNextButton();
        foreach (int points in new[] { 6, 8, 6, 8 })
        {
            RunUntil(() => levelup != null && levelup.pointText.text == points.ToString());
            var screen = levelup;
            levelup = null;
            for (int i = 0; i < points; i++)
            {
                screen.OnPowerButton(1);
            }
            Assert.Equal("0", screen.pointText.text);
            screen.OnNextButton();
        }
        RunUntil(() => getPresent != null);
        Assert.Equal(4, Loaded.Count(s => s == "Levelup"));
        Assert.Equal(50 + 6, ServerUser.Member(1).power);
        Assert.Equal(55 + 8, ServerUser.Member(4).power);

        RunUntil(() => TextOf(getPresent) == "Reward: Stamina drink x1個");
        getPresent.OnNextButton();
        RunUntil(() => scout != null && TextOf(scout.scoutListPanel[3]) == "Ryo Mori");
        Assert.Contains("Ichiro Ide選手", scout.sasuraiText.text);

        scout.OnScoutListup();
        RunUntil(() => scout.panelScoutListUp.activeSelf);
        int listed = scout.listupPlayerImage.playerId;
        Assert.Contains(listed, new[] { 11, 12, 13, 14 });
        scout.OnScout();
        RunUntil(() => scout.panelScoutPlayerGet.activeSelf);
        Assert.NotNull(ServerUser.Member(listed));
        Assert.True(TeamMemberManager.Instance.Exist(listed));

        string screenshot = Application.persistentDataPath + "/screenshot.png";
        scout.ShareSNS("twitter");
        RunUntil(() => SocialConnector.LastImagePath == screenshot && File.Exists(screenshot));
        Assert.Contains(PlayerMaster.Instance.Get(listed).player_name + " 選手を獲得しました", SocialConnector.LastText);

        scout.OnPlayerGetNext();
        RunUntil(() => chest != null && TextOf(chest.presentGroup1[2]) == "Strategy board (1.5h) x1");
        Assert.Equal(new[] { 1, 2, 3 }, Presents().Skip(Presents().Length - 3));
        Assert.Equal("Fighting spirit x5", TextOf(chest.presentGroup2[0]));
    }
}

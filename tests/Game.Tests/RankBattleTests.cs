using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rank battle (the event): the banner, the event's top screen, its start (event player,
/// tickets), the event game, its result and the ranking.
/// </summary>
public class RankBattleTests : Harness
{
    readonly BattingScene batting;
    EventBannerButton banner;
    RankBattleStartButton start;
    RankBattleNpcPitcherButton npcButton;
    readonly Dictionary<string, Text> texts = new Dictionary<string, Text>();
    RankBattleResult result;
    GameClear clear;
    Stage stage;

    public RankBattleTests()
    {
        batting = new BattingScene(this);
        OnScene("Home", () => banner = Build<EventBannerButton>());
        OnScene("Top_ranking", BuildTop);
        OnScene("EventResult", () =>
        {
            result = Build<RankBattleResult>();
            // The experience that the event gave, as after a quest (GameClear leads on).
            clear = Build<GameClear>();
            clear.playerViews = Enumerable.Range(0, 4).Select(i =>
            {
                var view = Build<ClearPlayerView>("Player" + i, clear.transform);
                Child<Text>(view, "Text").text = "{NAME} +{STAGE_EXP}";
                view.gameObject.SetActive(false);
                return view;
            }).ToArray();
        });
        OnScene("Stage", () => stage = Build<Stage>());
    }

    // The event's top screen: its texts, image, opponent button and panel, start button and panels.
    void BuildTop()
    {
        foreach (var type in new[] { "INFORMATION", "TICKET", "REWARD", "NPC_PITCHER_NAME" })
        {
            texts[type] = Script("RankBattleText", ("type", type));
        }
        foreach (var type in new[] { "TOTAL", "BEST" })
        {
            foreach (var display in new[] { "POINT", "RANK" })
            {
                texts[type + " " + display] = Script("RankBattleMyText", ("type", type), ("display", display));
            }
        }
        var image = new GameObject("RankBattleImage");
        image.SetActive(false);
        image.AddComponent<RankBattleImage>().filename = "top.png";
        image.SetActive(true);

        npcButton = Build<RankBattleNpcPitcherButton>();
        var panel = npcButton.pitcherDetailPanel;
        foreach (var course in new[] { "course_l", "course_l_d", "course_d", "course_r_d", "course_r" })
        {
            Child<RawImage>(panel, "BreakingBallPanel/" + course + "/1");
        }
        Child<Text>(panel, "Name").text = "{NAME}";
        panel.gameObject.SetActive(false);

        start = Build<RankBattleStartButton>();
        start.getPlayerPanel.gameObject.SetActive(false);
        start.selectMemberPanel.selectMemberPrefab = Prefabs.Make<MemberCardButton>(c =>
        {
            c.gameObject.AddComponent<Button>();
            Child<Text>(c, "Name").text = "{NAME}";
        });
        start.selectMemberPanel.gameObject.SetActive(false);
    }

    // A script internal to the game, its enum fields set before it wakes; the text it fills.
    static Text Script(string name, params (string field, string value)[] fields)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var script = go.AddComponent(typeof(TextBase).Assembly.GetType(name));
        foreach (var (field, value) in fields)
        {
            var info = script.GetType().GetField(field);
            info.SetValue(script, Enum.Parse(info.FieldType, value));
        }
        go.SetActive(true);
        return go.GetComponent<Text>();
    }

    /// <summary>
    /// Players that joined the team earlier (scouted in the quests); at the top level of their rank
    /// (70 experience, its twelve points spent) when topLevel is set.
    /// </summary>
    static void Own(bool topLevel, params int[] playerIds)
    {
        lock (Server.State)
        {
            foreach (var id in playerIds)
            {
                var player = PlayerMaster.Instance.Get(id);
                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ServerUser.team_members.Add(new GameServer.MemberRow { user_id = UserManager.User.user_id, player_id = id, rank = 1,
                    technique = player.technique_init + (topLevel ? 12 : 0), power = player.power_init, run = player.run_init,
                    exp = topLevel ? 70 : 0, cond = 50, status = 1, created = now, modified = now, dt_update = now });
            }
        }
        Run(UserManager.Instance.Sync(true));
    }

    /// <summary>The user's record of the event on the server, as earlier games would have left it.</summary>
    static void Record(GameServer.UserState user, Action<GameServer.RecordRow> change)
    {
        lock (Server.State)
        {
            var record = user.rank_records.Find(r => r.rank_battle_id == 1);
            if (record == null)
            {
                record = new GameServer.RecordRow { user_id = user.user.user_id, rank_battle_id = 1, status = 1 };
                user.rank_records.Add(record);
            }
            change(record);
        }
    }

    /// <summary>Sets the user's status on the server and syncs it.</summary>
    static void Status(Action<GameServer.StatusRow> change)
    {
        lock (Server.State)
        {
            change(ServerUser.status);
        }
        Run(UserManager.Instance.SyncUserStatus());
    }

    /// <summary>The title's event check, then the banner on Home to the event's top screen.</summary>
    void OpenTop()
    {
        Run(GameManager.Instance.CheckEvent());
        StandIn.LoadFirstScene("Home");
        Loaded.Clear();
        banner.OnClick();
        RunUntil(() => SceneLoaded("Top_ranking"));
        StandIn.Run(0.2f);
    }

    /// <summary>A home run, then pitches let go until the ten balls are used; the result loads.</summary>
    void PlayOneHomeRun()
    {
        batting.WaitPlayBall();
        batting.Swing();
        while (!batting.Over)
        {
            batting.Take();
        }
        RunUntil(() => SceneLoaded("EventResult"));
        StandIn.Run(0.5f);
    }

    string MissionText()
    {
        return batting.Canvas.Find("MissionPanel/clearText").GetComponent<Text>().text;
    }

    [Fact]
    public void EventGameFromTheBannerToTheResult()
    {
        Login();
        Own(false, 11, 16);
        OpenTop();
        Assert.Equal("Hit as many home runs as you can with ten balls.", texts["INFORMATION"].text);
        Assert.Equal("1 ticket a game", texts["TICKET"].text);
        Assert.Equal("Top players get megaphones.", texts["REWARD"].text);
        Assert.Equal("Masa Maeda", texts["NPC_PITCHER_NAME"].text);
        Assert.Equal(new[] { "0 本", "－", "0 本", "－" }, new[] { "TOTAL POINT", "TOTAL RANK", "BEST POINT", "BEST RANK" }.Select(k => texts[k].text));
        Assert.Contains(Server.Requests, r => r.StartsWith("GetRankBattle "));
        Assert.True(start.GetComponent<Button>().interactable);

        // The event player is chosen once among the owned candidates, then the game starts.
        start.OnClick();
        StandIn.Run(0.2f);
        var cards = start.selectMemberPanel.members.GetComponentsInChildren<MemberCardButton>();
        Assert.Equal(new[] { 11, 16 }, cards.Select(c => c.playerId));
        cards[0].GetComponent<Button>().onClick.Invoke();
        RunUntil(() => OpenMessageBox() != null);
        Assert.StartsWith("Ichiro Ide選手", OpenMessageBox().messageText.text);
        OpenMessageBox().ClickYesButton();
        batting.WaitPlayBall();
        var game = Assert.IsType<BattingRankBattle>(SystemManager.battingBase);
        Assert.Equal(new[] { 11 }, game.GetBatters().Select(m => m.player_id));
        Assert.Equal(101, game.GetPitcher().npc_pitcher_id);
        Assert.Equal(11, ServerUser.rank_records[0].player_id1);
        Assert.Equal(4, ServerUser.status.ticket_curr);
        Assert.Equal("Home run derby", batting.Canvas.Find("MissionPanel/Text").GetComponent<Text>().text);

        // A home run scores the mission and gives its ball back; other pitches use the ten balls.
        batting.Swing();
        Assert.Equal("スコア：1   残り球数：10/10", MissionText());
        var mission = batting.Canvas.Find("MissionPanel/clearText").GetComponent<Text>();
        while (!batting.Over)
        {
            batting.Take();
        }
        RunUntil(() => SceneLoaded("EventResult"));
        StandIn.Run(0.5f);
        Assert.Equal("スコア：1   残り球数：0/10", mission.text);
        Assert.Equal(new[] { "1", "1", "1" }, new[] { result.nowText.text, result.bestText.text, result.totalText.text });
        var record = ServerUser.rank_records[0];
        Assert.Equal(new[] { 1, 1, 1 }, new[] { record.challenge_count, record.play_record_best, record.play_record_total });
        Assert.Equal(20, ServerUser.Member(11).exp);
        Assert.Equal("Ichiro Ide +20", clear.playerViews[0].transform.Find("Text").GetComponent<Text>().text);

        result.ShareSNS("twitter");
        RunUntil(() => SocialConnector.LastImagePath == UnityEngine.Application.persistentDataPath + "/screenshot.png");
        Assert.Equal(SocialConnector.ServiceType.twitter, SocialConnector.LastService);
        Assert.Contains("イベントで1 点", SocialConnector.LastText);

        Loaded.Clear();
        clear.OnNextButton();
        RunUntil(() => SceneLoaded("Top_ranking"));
        StandIn.Run(0.2f);
        Assert.Equal("1 本", texts["TOTAL POINT"].text);
    }
}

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
    Levelup levelup;
    Stage stage;
    Image loading;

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
        OnScene("Levelup", () => levelup = Build<Levelup>());
        OnScene("Stage", () => stage = Build<Stage>());
        OnScene("Loading", () => loading = Build<Image>("Loading"));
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
        var top = image.AddComponent<RankBattleImage>();
        top.filename = "top.png";
        top.autoReload = true;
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
        start.selectMemberPanel.selectMemberPrefab = Prefab<MemberCardButton>(c =>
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

    /// <summary>The image cache's file of the image (named by the MD5 of its name).</summary>
    static string CachedImage(string name)
    {
        var hash = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(name));
        return Application.temporaryCachePath + "/image/" + string.Concat(hash.Select(b => b.ToString("x2")));
    }

    /// <summary>Players that joined the team earlier (scouted in the quests).</summary>
    static void Own(params int[] playerIds)
    {
        lock (Server.State)
        {
            foreach (var id in playerIds)
            {
                var player = PlayerMaster.Instance.Get(id);
                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                ServerUser.team_members.Add(new GameServer.MemberRow { user_id = UserManager.User.user_id, player_id = id, rank = 1,
                    technique = player.technique_init, power = player.power_init, run = player.run_init, cond = 50, status = 1, created = now, modified = now, dt_update = now });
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
        batting.Swing();
        while (!batting.Over)
        {
            batting.Take();
        }
        RunUntil(() => SceneLoaded("EventResult"));
        StandIn.Run(0.5f);
    }

    [Fact]
    public void EventGameFromTheBannerToTheResult()
    {
        Login();
        Own(11, 16);
        OpenTop();
        Assert.Equal("Hit as many home runs as you can with ten balls.", texts["INFORMATION"].text);
        Assert.Equal("1 ticket a game", texts["TICKET"].text);
        Assert.Equal("Top players get megaphones.", texts["REWARD"].text);
        Assert.Equal(new[] { "0 本", "－", "0 本", "－" }, new[] { "TOTAL POINT", "TOTAL RANK", "BEST POINT", "BEST RANK" }.Select(k => texts[k].text));
        Assert.True(start.GetComponent<Button>().interactable);
        // The event's image, named after the event, is fetched and kept in the image cache.
        RunUntil(() => System.IO.File.Exists(CachedImage("event1_top.png")), 5);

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
        // The top screen's image, reloading by itself, stopped with its scene: a new name fetches nothing.
        GameManager.Instance.rankBattle.rank_battle_img = "event1_next_";
        StandIn.Frame();
        Assert.False(System.IO.File.Exists(CachedImage("event1_next_top.png")));

        // A home run scores the mission and gives its ball back; other pitches use the ten balls.
        var mission = batting.Canvas.Find("MissionPanel/clearText").GetComponent<Text>();
        batting.Swing();
        Assert.Equal("スコア：1   残り球数：10/10", mission.text);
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
        RunUntil(() => SocialConnector.LastImagePath == Application.persistentDataPath + "/screenshot.png");
        Assert.Equal(SocialConnector.ServiceType.twitter, SocialConnector.LastService);
        Assert.Contains("イベントで1 ", SocialConnector.LastText);

        // Ide reached level 2 in this game: his three points are spent before the event's top screen.
        clear.OnNextButton();
        RunUntil(() => levelup != null && levelup.pointText.text == "3");
        for (int i = 0; i < 3; i++)
        {
            levelup.OnPowerButton(1);
        }
        Loaded.Clear();
        levelup.OnNextButton();
        RunUntil(() => SceneLoaded("Top_ranking"));
        StandIn.Run(0.2f);
        Assert.Equal("1 本", texts["TOTAL POINT"].text);
    }

    [Fact]
    public void WithoutAnEventPlayerTheWayToOneOrTheOwnedCandidatesAreShown()
    {
        Login();
        OpenTop();
        int requests = Server.Requests.Count;

        // None of the event's players owned: the first group's quest.
        start.OnClick();
        Assert.True(start.getPlayerPanel.gameObject.activeSelf);
        Assert.Equal("Scout them in the quest Spring camp.", start.getPlayerPanel.messageText.text);
        Assert.Equal("Spring campへ", start.getPlayerPanel.buttonText.text);

        // One of the first group owned: the next group with none owned.
        Own(11);
        start.OnClick();
        Assert.Equal("Pennant raceへ", start.getPlayerPanel.buttonText.text);
        Assert.False(start.selectMemberPanel.gameObject.activeSelf);

        // One of each owned: the owned candidates; a NO sets nothing.
        Own(16);
        start.OnClick();
        StandIn.Run(0.2f);
        Assert.True(start.selectMemberPanel.gameObject.activeSelf);
        var cards = start.selectMemberPanel.members.GetComponentsInChildren<MemberCardButton>();
        Assert.Equal(new[] { "Ichiro Ide", "Osamu Ota" }, cards.Select(c => c.transform.Find("Name").GetComponent<Text>().text));
        cards[1].GetComponent<Button>().onClick.Invoke();
        RunUntil(() => OpenMessageBox() != null);
        OpenMessageBox().ClickNoButton();
        StandIn.Run(0.2f);
        Assert.Equal(0, ServerUser.rank_records[0].player_id1);
        Assert.Equal(0, Calls("SetRankBattlePlayers", requests) + Calls("spendTicket", requests));
        Assert.DoesNotContain("Loading", Loaded);

        // The way to a player: that quest's stages.
        start.getPlayerPanel.OnClick();
        RunUntil(() => SceneLoaded("Stage"));
        StandIn.Run(0.2f);
        Assert.Equal("Pennant race", stage.questName.text);
        Assert.Equal(5, ServerUser.status.ticket_curr);
    }

    [Fact]
    public void WithoutATicketOneIsRecoveredForThreeHundredMegaphones()
    {
        Login();
        Own(11);
        Record(ServerUser, r => r.player_id1 = 11);
        SetStatus(s => { s.ticket_curr = 0; s.megaphone = 299; });
        OpenTop();
        int requests = Server.Requests.Count;

        // Asked first; a NO starts nothing.
        start.OnClick();
        RunUntil(() => OpenMessageBox() != null);
        Assert.StartsWith("チケットが不足しています。", OpenMessageBox().messageText.text);
        OpenMessageBox().ClickNoButton();
        StandIn.Run(0.2f);
        Assert.Equal(0, Calls("RecoverTicket", requests));

        // Refused below 300 megaphones: nothing spent, the loading screen goes, no game.
        start.OnClick();
        RunUntil(() => OpenMessageBox() != null);
        OpenMessageBox().ClickYesButton();
        RunUntil(() => Calls("RecoverTicket", requests) > 0);
        StandIn.Run(0.5f);
        Assert.True(loading == null);
        Assert.Equal(0, Calls("spendTicket", requests));
        Assert.Equal(299, ServerUser.status.megaphone);
        Assert.DoesNotContain("Batting", Loaded);

        // With 300: the tickets are full again, one is spent on the game.
        SetStatus(s => s.megaphone = 1000);
        start.OnClick();
        RunUntil(() => OpenMessageBox() != null);
        OpenMessageBox().ClickYesButton();
        RunUntil(() => OpenMessageBox() != null && OpenMessageBox().messageText.text == "チケットを回復しました");
        OpenMessageBox().ClickOKButton();
        batting.WaitPlayBall();
        Assert.Equal(700, ServerUser.status.megaphone);
        Assert.Equal(4, ServerUser.status.ticket_curr);
    }

    [Fact]
    public void TheOpponentFollowsTheScoreBandOfTheTotal()
    {
        Login();
        Own(11);
        Record(ServerUser, r => { r.player_id1 = 11; r.challenge_count = 3; r.play_record_best = 5; r.play_record_total = 9; });
        OpenTop();

        // A total of 0-9: pitcher 101, on the screen, in its panel and in the game.
        Assert.Equal("Masa Maeda", texts["NPC_PITCHER_NAME"].text);
        npcButton.OnClick();
        StandIn.Run(0.2f);
        Assert.True(npcButton.pitcherDetailPanel.gameObject.activeSelf);
        Assert.Equal("Masa Maeda", npcButton.pitcherDetailPanel.transform.Find("Name").GetComponent<Text>().text);
        start.OnClick();
        batting.WaitPlayBall();
        Assert.Equal(101, SystemManager.battingBase.GetPitcher().npc_pitcher_id);
        PlayOneHomeRun();

        // The run adds to the total and keeps the best: 10 is the next band's pitcher, 103.
        Assert.Equal(new[] { "1", "5", "10" }, new[] { result.nowText.text, result.bestText.text, result.totalText.text });
        Assert.Equal(4, ServerUser.rank_records[0].challenge_count);
        OpenTop();
        Assert.Equal("Hide Hori", texts["NPC_PITCHER_NAME"].text);
        Assert.Equal(new[] { "10 本", "5 本" }, new[] { texts["TOTAL POINT"].text, texts["BEST POINT"].text });

        // From 100: pitcher 105.
        Record(ServerUser, r => r.play_record_total = 100);
        OpenTop();
        Assert.Equal("Kei Kono", texts["NPC_PITCHER_NAME"].text);
        start.OnClick();
        batting.WaitPlayBall();
        Assert.Equal(105, SystemManager.battingBase.GetPitcher().npc_pitcher_id);
    }

    // The banner follows the event that the title's check left: none, not yet playable, a ladder.
    [Fact]
    public void BannerOpensNothingWithoutAnEventAndInfoBeforeItStarts()
    {
        Login();
        StandIn.LoadFirstScene("Home");
        Loaded.Clear();
        banner.OnClick();
        StandIn.Frame();
        Assert.Empty(Loaded);

        Run(GameManager.Instance.CheckEvent());
        GameManager.Instance.rankBattle.available = 0;
        banner.OnClick();
        StandIn.Frame();
        Assert.Equal(new[] { "EventInfo" }, Loaded);

        GameManager.Instance.rankBattle.available = 1;
        GameManager.Instance.rankBattle.rank_battle_type = RankBattleData.Type.LADDER;
        banner.OnClick();
        StandIn.Frame();
        Assert.Equal("Top_ladder", Loaded.Last());
    }

    /// <summary>Another player's account with a record of the event.</summary>
    static void Player(string name, int challenges, int best, int total)
    {
        var user = new GameServer.UserState();
        lock (Server.State)
        {
            user.user.user_id = ++Server.State.last_user_id;
            user.user.user_name = name;
            Server.State.users[user.user.user_id.ToString()] = user;
        }
        Record(user, r => { r.challenge_count = challenges; r.play_record_best = best; r.play_record_total = total; });
    }

    RankBattleRankingCol[] Ranking(RankBattleRankingCol.Type type)
    {
        var go = new GameObject("RankingPanel");
        go.SetActive(false);
        var panel = go.AddComponent<RankBattleRankingPanel>();
        panel.type = type;
        panel.colPrefab = Prefab<RankBattleRankingCol>(StandIn.Fill);
        go.SetActive(true);
        RunUntil(() => panel.transform.childCount > 0);
        return panel.GetComponentsInChildren<RankBattleRankingCol>();
    }

    [Fact]
    public void RankingListsThePlayersByTotalOrBestWithTheTopThreeMarked()
    {
        Login("Ranker Me");
        Player("Ranker A", 9, 800, 5000);
        Player("Ranker B", 7, 3000, 3000);
        Player("Ranker C", 1, 2000, 2000);
        Player("Ranker D", 0, 0, 0);
        Record(ServerUser, r => { r.challenge_count = 8; r.play_record_best = 900; r.play_record_total = 4000; });
        OpenTop();
        Assert.Equal(new[] { "2 位", "3 位" }, new[] { texts["TOTAL RANK"].text, texts["BEST RANK"].text });

        // Those who played, the highest first; the index is the rank.
        var total = Ranking(RankBattleRankingCol.Type.TOTAL);
        Assert.Equal(new[] { "Ranker A", "Ranker Me", "Ranker B", "Ranker C" }, total.Take(4).Select(c => c.nameText.text));
        Assert.Equal(new[] { "1", "2", "3", "4" }, total.Take(4).Select(c => c.rankText.text));
        Assert.Equal("5000本", total[0].scoreText.text);
        Assert.DoesNotContain("Ranker D", total.Select(c => c.nameText.text));
        Assert.Equal(new[] { true, false, false, false }, total.Take(4).Select(c => c.goldIcon.activeSelf));
        Assert.Equal(new[] { false, true, false, false }, total.Take(4).Select(c => c.silverIcon.activeSelf));
        Assert.Equal(new[] { false, false, true, false }, total.Take(4).Select(c => c.bronzeIcon.activeSelf));

        var best = Ranking(RankBattleRankingCol.Type.BEST);
        Assert.Equal(new[] { "Ranker B", "Ranker C", "Ranker Me", "Ranker A" }, best.Take(4).Select(c => c.nameText.text));
        Assert.Equal("3000本", best[0].scoreText.text);
    }
}

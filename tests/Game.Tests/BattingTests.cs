using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BattingTests : Harness
{
    readonly BattingScene scene;

    public BattingTests()
    {
        scene = new BattingScene(this);
    }

    /// <summary>A quest game handed over as Inning does: the stage, its pitcher, the first order's batters.</summary>
    void PlayQuest(int stageId)
    {
        var stage = Inning.stage = StageMaster.Instance.Get(stageId);
        var quest = new BattingQuest();
        quest.SetStage(stage);
        quest.SetPitcher(stage.NpcPitcher);
        quest.SetBatters(TeamOrderManager.Instance.Get(0).GetOrder().Take(stage.player_number)
            .Select(id => TeamMemberManager.Instance.Get(id)).ToArray());
        SystemManager.battingBase = quest;
        SceneManager.LoadScene("Batting");
        scene.WaitPlayBall();
    }

    /// <summary>The user's progress in a quest on the server, as earlier games would have left it.</summary>
    static void Progress(int questId, int progress)
    {
        lock (Server.State)
        {
            ServerUser.user_quests.Add(new GameServer.QuestRow { user_quest_id = ++Server.State.last_user_quest_id,
                user_id = UserManager.User.user_id, quest_id = questId, progress = progress });
        }
    }

    /// <summary>Plays "s" (a swing, dx off the ball), "t" (a pitch let go) or "T" (a steal, then a pitch let go).</summary>
    void Play(string plays)
    {
        foreach (var play in plays.Split(' '))
        {
            if (play[0] == 's')
            {
                scene.Swing(float.Parse(play.Substring(1), System.Globalization.CultureInfo.InvariantCulture));
                continue;
            }
            if (play == "T")
            {
                scene.Ui.Steal();
            }
            scene.Take();
        }
    }

    static int Lit(GameObject[] lamps)
    {
        return lamps.Count(l => l.GetComponent<Image>().enabled);
    }

    string Bases()
    {
        return string.Concat(scene.System.runner.Skip(1).Take(3).Select(r => r is null ? "-" : "x"));
    }

    string Mission()
    {
        return scene.Canvas.Find("MissionPanel/clearText").GetComponent<Text>().text;
    }

    [Fact]
    public void QuestGameFromFirstTapToGameClear()
    {
        Login();
        PlayQuest(1);

        scene.Swing();

        RunUntil(() => SceneLoaded("GameClear"));
        Assert.Equal("ホームラン", scene.Ui.battingResultText.text);
        Assert.Equal("1", scene.Ui.scoreText.text);
        var result = BattingResultData.Instance;
        Assert.Equal(1, result.user_quest.progress);
        Assert.True(result.user_quest.detail[0].cleared && result.user_quest.detail[0].GetBonusCleared().All(b => b));
        Assert.Equal(new[] { 1, 2, 3, 4 }, result.team_members.Select(m => m.player_id));
        // Base experience 12 and the three bonus missions' 5 + 10 + 20.
        Assert.Equal(new[] { 47, 47, 47, 47 }, result.get_exps);
        Assert.Equal(1, result.present_id);
        Assert.Equal(new[] { 1, 6, 2, 21 }, ServerUser.user_presents.Select(p => p.present_id));
        Assert.Equal(47, ServerUser.Member(1).cond);
    }

    [Fact]
    public void PitchesLetGoAreJudgedAndCountedUntilTheQuestEnds()
    {
        Login();
        PlayQuest(1);

        // A time-out stops the clock; no pitch starts until the panel is closed.
        scene.Ui.OpenTimePanel();
        Assert.Equal(0, Time.timeScale);
        Assert.True(scene.Canvas.Find("TimeDetailPanel").gameObject.activeSelf);
        Assert.Equal("Get 1 hit(s)", scene.Canvas.Find("TimeDetailPanel/TextMainMission").GetComponent<Text>().text);
        BattingScene.Tap(BattingScene.PlayArea);
        StandIn.Run(2);
        Assert.False(scene.Control.isPitchingDone);
        scene.Ui.CloseTimePanel();
        StandIn.Run(0.2f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(scene.Canvas.Find("TimeDetailPanel").gameObject.activeSelf);

        // Judged from where each pitch crosses; three strikes are out, four balls a walk, and the
        // next batter comes up; three outs end the game unclear.
        int strikes = 0, balls = 0, outs = 0, batter = 0;
        while (!scene.Over)
        {
            var goal = scene.Ball.pitchingGoalPos;
            var strike = Mathf.Abs(goal.x) <= 0.225f && goal.y >= 0.5f && goal.y <= 1.1f;
            scene.Take();
            var text = strike ? "ストライク" : "ボール";
            if (strike ? ++strikes == 3 : ++balls == 4)
            {
                text = strike ? "アウト" : "フォアボール";
                outs += strike ? 1 : 0;
                strikes = balls = 0;
                batter++;
            }
            Assert.Equal(text, scene.Ui.battingResultText.text);
            Assert.Equal(new[] { strikes, balls, Math.Min(outs, 2) },
                new[] { Lit(scene.Ui.strikeSignal), Lit(scene.Ui.ballSignal), Lit(scene.Ui.outSignal) });
            if (!scene.Over)
            {
                Assert.Equal(PlayerMaster.Instance.Get(batter % 4 + 1).player_name, scene.Ui.batterNameText.text);
            }
        }
        Assert.Equal(3, outs);
        Assert.Equal(1, Loaded.Count(s => s == "GameOver"));

        // With a ball limit, the count starts afresh each pitch and the game ends when the pitches
        // that are not balls have used up the limit.
        PlayQuest(9);
        Assert.Contains("残り球数： 10 / 10", Mission());
        var pitches = 0;
        while (!scene.Over)
        {
            var goal = scene.Ball.pitchingGoalPos;
            pitches += Mathf.Abs(goal.x) <= 0.225f && goal.y >= 0.5f && goal.y <= 1.1f ? 1 : 0;
            scene.Take();
        }
        Assert.Equal(10, pitches);
        Assert.Contains("残り球数： 0 / 10", Mission());
        Assert.Equal(2, Loaded.Count(s => s == "GameOver"));
    }

    // From a runner on first and no outs (stage 5; the stolen bases of stage 14's runner for the
    // fly), with seeds whose rolls give each result.
    [Theory]
    [InlineData(3, 5, "s.02", "ヒット", "xx-", 0, 0)]
    [InlineData(2, 5, "s.02", "二塁打", "-xx", 0, 0)]
    [InlineData(1, 5, "s0", "ホームラン", "---", 0, 2)]
    [InlineData(2, 5, "t t t t t t", "フォアボール", "xx-", 0, 0)]
    [InlineData(27, 14, "T T s.1", "アウト", "---", 1, 1)]
    [InlineData(35, 5, "s.1", "アウト", "---", 2, 0)]
    public void RunnersAdvanceAndScoreByResult(int seed, int stage, string plays, string text, string bases, int outs, int score)
    {
        StandIn.Reset(seed);
        Login();
        Progress(1, 4);
        PlayQuest(stage);
        Assert.Equal("x--", Bases());

        Play(plays);

        Assert.Equal(text, scene.Ui.battingResultText.text);
        Assert.Equal(bases, Bases());
        Assert.Equal(outs, scene.System.GetOutCount());
        Assert.Equal(score.ToString(), scene.Ui.scoreText.text);
    }

    // A swing is graded on each axis (perfect, just, meet); the worse of the two counts.
    [Theory]
    [InlineData(0, 0.02f, "ジャストミート")]
    [InlineData(0.1f, 0.02f, "ミート")]
    [InlineData(0.02f, 0.1f, "ミート")]
    public void ASwingTakesTheWorseGradeOfItsTwoAxes(float dx, float dy, string grade)
    {
        Login();
        PlayQuest(4);

        scene.Swing(dx, dy);

        Assert.Equal(grade, scene.System.GetResult().transform.Find("meetResultText").GetComponent<Text>().text);
    }

    [Fact]
    public void StealsSucceedOrCostTheRunner()
    {
        StandIn.Reset(3);
        Login();
        PlayQuest(14);
        Assert.True(scene.Ui.stealButton.GetComponent<Image>().enabled);

        Play("T");
        Assert.Equal("成功", scene.Ui.stealResultText1_2.text);
        Assert.Equal("-x-", Bases());
        Assert.Equal(1, scene.System.GetStealCount());

        Play("T");
        Assert.Equal("失敗", scene.Ui.stealResultText2_3.text);
        Assert.Equal("---", Bases());
        Assert.Equal(1, scene.System.GetOutCount());
        Assert.False(scene.Ui.stealButton.GetComponent<Image>().enabled);
    }

    [Fact]
    public void EachBuntIsDecidedByItsOwnRoll()
    {
        StandIn.Reset(4);
        Login();
        PlayQuest(14);
        Assert.True(scene.Ui.buntButton.GetComponent<Image>().enabled);

        // A bunt met at the ball's height: the runner moves up, the batter is out.
        scene.Bunt();
        Assert.Equal("バント成功", scene.Ui.battingResultText.text);
        Assert.Equal("-x-", Bases());
        Assert.Equal(1, scene.System.GetOutCount());

        // The next bunt's roll fails: the lead runner is out and the batter reaches first.
        scene.Bunt();
        Assert.Equal("バント失敗", scene.Ui.battingResultText.text);
        Assert.Equal("x--", Bases());
        Assert.Equal(2, scene.System.GetOutCount());
        Assert.False(scene.Ui.buntButton.GetComponent<Image>().enabled);

        // A bunt off the ball's height misses: a strike.
        scene.Bunt(scene.Ball.pitchingGoalPos.y > 0.8f ? -0.5f : 0.5f);
        Assert.Equal("ストライク", scene.Ui.battingResultText.text);
    }

    /// <summary>Swings that miss until three outs end the game.</summary>
    void StrikeOut()
    {
        while (!scene.Over)
        {
            scene.Swing(0.5f);
        }
    }

    [Fact]
    public void GameOverResumesRetriesOrExits()
    {
        Login();
        PlayQuest(4);
        scene.Swing();
        StrikeOut();
        Assert.NotNull(scene.GameOver);
        Assert.True(scene.GameOver.resumeButton.interactable);
        Assert.Equal("5", scene.GameOver.retryStaminaText.text);

        // Below 100 megaphones the shop opens.
        SetStatus(s => s.megaphone = 99);
        scene.GameOver.Resume();
        RunUntil(() => SceneLoaded("Shop"));
        Assert.Null(OpenMessageBox());

        // For 100 megaphones the same game goes on, with no outs on a stage without an out limit.
        SetStatus(s => s.megaphone = 1000);
        scene.GameOver.Resume();
        RunUntil(() => OpenMessageBox() != null);
        OpenMessageBox().ClickYesButton();
        RunUntil(() => scene.GameOver == null);
        Assert.Equal(900, ServerUser.status.megaphone);
        Assert.Equal(0, Lit(scene.Ui.outSignal));
        scene.Swing(0.5f);
        Assert.False(scene.Over);
        Assert.Equal(0, scene.System.GetOutCount());
        Assert.Contains("条件： 1 / 2", Mission());
        StrikeOut();

        // A retry needs the stage's stamina, spends it and replays the stage from no hits.
        SetStatus(s => s.stamina_curr = 4);
        scene.GameOver.Retry();
        RunUntil(() => SceneLoaded("StaminaMessageBox"));
        SetStatus(s => s.stamina_curr = 50);
        Loaded.Clear();
        scene.GameOver.Retry();
        scene.WaitPlayBall();
        Assert.Equal(new[] { "Loading", "Batting" }, Loaded);
        Assert.Equal(45, ServerUser.status.stamina_curr);
        scene.Swing();
        Assert.False(scene.Over);
        Assert.Contains("条件： 1 / 2", Mission());

        StrikeOut();
        scene.GameOver.Exit();
        RunUntil(() => SceneLoaded("Inning"));
    }

    [Fact]
    public void StageBonusesAreNotClaimedTwice()
    {
        Login();
        PlayQuest(1);
        scene.Swing();
        RunUntil(() => SceneLoaded("GameClear"));
        var presents = ServerUser.user_presents.Count;

        PlayQuest(1);
        scene.Swing();
        RunUntil(() => Loaded.Count(s => s == "GameClear") == 2);

        var user = "\"user_id\":" + UserManager.User.user_id + ",";
        var requests = Server.Requests.Where(r => r.StartsWith("clearStage ") && r.Contains(user)).ToList();
        Assert.Contains("\"bonus\":{\"0\":1,\"1\":1,\"2\":1}", requests[0]);
        Assert.Contains("\"bonus\":{\"0\":0,\"1\":0,\"2\":0}", requests[1]);
        Assert.Equal(presents, ServerUser.user_presents.Count);
        Assert.Equal(0, BattingResultData.Instance.present_id);
    }
}

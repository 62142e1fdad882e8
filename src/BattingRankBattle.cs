/*
 * Runs a ranked batting session on top of BattingBase. SetRankBattle must run before Start,
 * because Start, Result and the limit checks all read rankBattle and mission. Start turns the
 * battle's ball and out limits into ballCount and systemManager.outCount and shows the mission
 * panel. Each Result then tallies hits per type and per batter, spends or refunds balls, and
 * redraws the panel with the current mission value. When IsGameOver reports the end, GameOver runs
 * setRankBattleResult, which posts the tallies, copies the server's reply into BattingResultData
 * and loads EventResult.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class BattingRankBattle : BattingBase
{
    /// <summary>
    /// Null until SetRankBattle assigns it, and almost every member dereferences it.
    /// </summary>
    RankBattleData rankBattle;
    /// <summary>
    /// Looked up by rank_battle_id in SetRankBattle; its mission_type chooses which counter
    /// GetMissionValue reports.
    /// </summary>
    protected RankBattleMissionData mission;

    protected int hitCount;
    protected int twoBaseHitCount;
    protected int threeBaseHitCount;
    protected int homerunCount;
    /// <summary>
    /// Score seen at the previous Result; the difference is credited to the current batter. For
    /// example, a score of 5 before a play and 7 after gives that batter +2 in column 5.
    /// </summary>
    protected int beforeScore;
    /// <summary>
    /// -1 marks "no ball limit". Result still decrements it in that case, but IsGameOver only reads
    /// it when ball_limit is positive.
    /// </summary>
    protected int ballCount = -1;

    GameObject missionPanel;
    Text missionPanelText;
    Text missionClearPanelText;

    /// <summary>
    /// Rows are indexed by batterCount and columns hold: 0 plate results other than ball, foul or
    /// strike; 1 singles and infield hits; 2 doubles; 3 triples; 4 home runs; 5 score gained.
    /// setRankBattleResult reads columns 1 to 4 of row i for batters[i].
    /// </summary>
    int[,] batterPerformance = new int[4, 7];

    SystemManager systemManager;

    float useStrategyBoard = 1.0f;

    /// <summary>
    /// ランナーの情報を取得する。
    /// </summary>
    /// <returns>ランナー情報</returns>
    public override int GetRunner()
    {
        return rankBattle.init_runner;
    }

    /// <summary>
    /// True whenever the battle sets a positive ball limit.
    /// </summary>
    public override bool IsNoCount()
    {
        if (rankBattle.ball_limit > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only a value of exactly 1 turns continuity on.
    /// </summary>
    public override bool IsSituationContinuity()
    {
        if (rankBattle.situation_continuity == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="systemManager">システムマネージャー</param>
    public override void Start(SystemManager systemManager)
    {
        base.Start(systemManager);
        this.systemManager = systemManager;
        SceneManager.UnloadScene("Loading");
        // A ball_limit of 10 gives ballCount 10; a ball_limit of 0 gives the -1 "unlimited"
        // marker.
        this.ballCount = rankBattle.ball_limit == 0 ? -1 : rankBattle.ball_limit;
        // Starting the out counter at 3 - out_limit leaves exactly out_limit outs before the usual
        // three. For example, out_limit 1 gives outCount 2, so one out reaches three. An out_limit
        // of 0 keeps the normal count.
        systemManager.outCount = rankBattle.out_limit == 0 ? 0 : 3 - rankBattle.out_limit;
        // Expects the loaded scene to have an object named Canvas with a MissionPanel holding Text
        // and clearText children.
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        missionPanel = canvas.transform.FindChild("MissionPanel").gameObject;
        missionPanelText = missionPanel.transform.FindChild("Text").GetComponent<Text>();
        missionClearPanelText = missionPanel.transform.FindChild("clearText").GetComponent<Text>();
        missionPanelText.text = rankBattle.rank_battle_name;
        missionClearPanelText.text = "スコア：0";
        // Remaining balls are shown only when a ball limit exists.
        if (rankBattle.ball_limit > 0)
        {
            missionClearPanelText.text += "   残り球数：" + ballCount + "/" + rankBattle.ball_limit;
        }
        missionPanel.SetActive(true);
        this.UpdateTimeDetailPanel(systemManager);
    }

    /// <summary>
    /// 結果の処理
    /// </summary>
    /// <param name="systemManager">システムマネージャー</param>
    public override void Result(SystemManager systemManager)
    {
        base.Result(systemManager);
        BattingResultManager result = systemManager.GetResult();
        // Counts finished plate results, including FOUR_BALLS and every hit or out.
        if (result.battingResult != BattingResultManager.Status.BALL
            && result.battingResult != BattingResultManager.Status.FOUL
            && result.battingResult != BattingResultManager.Status.STRIKE)
        {
            this.batterPerformance[this.batterCount, 0]++;
        }
        // Singles and infield hits share one counter and one column.
        if (result.battingResult == BattingResultManager.Status.HIT || result.battingResult == BattingResultManager.Status.INFIELD_HIT)
        {
            this.hitCount++;
            this.batterPerformance[this.batterCount, 1]++;
        }
        if (result.battingResult == BattingResultManager.Status.TWO_BASE_HIT)
        {
            this.twoBaseHitCount++;
            this.batterPerformance[this.batterCount, 2]++;
        }
        if (result.battingResult == BattingResultManager.Status.THREE_BASE_HIT)
        {
            this.threeBaseHitCount++;
            this.batterPerformance[this.batterCount, 3]++;
        }
        if (result.battingResult == BattingResultManager.Status.HOMERUN)
        {
            this.homerunCount++;
            this.batterPerformance[this.batterCount, 4]++;
            // With add_ball set to 1, a home run refunds a ball. Because the decrement below still
            // applies, the home run costs nothing: 5 becomes 6 and then 5 again.
            if (mission.add_ball == 1)
            {
                ballCount++;
            }
        }
        // Must run before beforeScore is overwritten on the next line, or the delta would always
        // be zero.
        int addScore = systemManager.GetScore() - beforeScore;
        this.batterPerformance[this.batterCount, 5] += addScore;
        this.beforeScore = systemManager.GetScore();
        // Only BALL and FOUR_BALLS leave the ball budget alone. Strikes, fouls, hits and outs each
        // use one ball, so with a limit of 10 a first strike leaves 9.
        if (result.battingResult != BattingResultManager.Status.BALL
            && result.battingResult != BattingResultManager.Status.FOUR_BALLS)
        {
            ballCount--;
        }
        int missionValue = this.GetMissionValue(systemManager, mission);
        missionPanelText.text = rankBattle.rank_battle_name;
        missionClearPanelText.text = "スコア：" + missionValue;
        if (rankBattle.ball_limit > 0)
        {
            missionClearPanelText.text += "   残り球数：" + ballCount + "/" + rankBattle.ball_limit;
        }
        this.UpdateTimeDetailPanel(systemManager);
    }

    /// <summary>
    /// With a ball limit, only the ball budget ends the game and outs are not checked here. Without
    /// one, three outs end it.
    /// </summary>
    public override bool IsGameOver(SystemManager systemManager)
    {
        if (rankBattle.ball_limit > 0)
        {
            if (ballCount <= 0)
            {
                return true;
            }
        }
        else if (systemManager.GetOutCount() >= 3)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// With scalability set to 1, a lower mission type also counts the higher hits. For example, 2
    /// singles, 1 double and 1 home run give 4 for HIT when scalable and 2 otherwise, and 2 for
    /// TWO_BASE when scalable. HOMERUN ignores scalability, and any unlisted type yields 0.
    /// </summary>
    public int GetMissionValue(SystemManager systemManager, RankBattleMissionData mission)
    {
        int missionValue = 0;
        if (mission.mission_type == RankBattleMissionData.Type.HIT)
        {
            missionValue = this.hitCount;
            if (mission.scalability == 1)
            {
                missionValue += this.twoBaseHitCount;
                missionValue += this.threeBaseHitCount;
                missionValue += this.homerunCount;
            }
        }
        else if (mission.mission_type == RankBattleMissionData.Type.TWO_BASE)
        {
            missionValue = this.twoBaseHitCount;
            if (mission.scalability == 1)
            {
                missionValue += this.threeBaseHitCount;
                missionValue += this.homerunCount;
            }
        }
        else if (mission.mission_type == RankBattleMissionData.Type.THREE_BASE)
        {
            missionValue = this.threeBaseHitCount;
            if (mission.scalability == 1)
            {
                missionValue += this.homerunCount;
            }
        }
        else if (mission.mission_type == RankBattleMissionData.Type.HOMERUN)
        {
            missionValue = this.homerunCount;
        }
        else if (mission.mission_type == RankBattleMissionData.Type.SCORE)
        {
            missionValue = systemManager.GetScore();
        }
        else if (mission.mission_type == RankBattleMissionData.Type.STEAL)
        {
            missionValue = systemManager.GetStealCount();
        }
        return missionValue;
    }

    /// <summary>
    /// Puts the battle name in the main mission text and a fixed event label in PanelBonus1 to
    /// PanelBonus3.
    /// </summary>
    public void UpdateTimeDetailPanel(SystemManager systemManager)
    {
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        Text mainMission = canvas.transform.FindChild("TimeDetailPanel/TextMainMission").GetComponent<Text>();
        mainMission.text = rankBattle.rank_battle_name;
        for (int i = 0; i < 3; i++)
        {
            Text bonusText = canvas.transform.FindChild("TimeDetailPanel/PanelBonus" + (i + 1) + "/TextDetail").GetComponent<Text>();
            bonusText.text = "イベントミッション";
        }
    }

    /// <summary>
    /// ゲームオーバー処理
    /// </summary>
    /// <param name="systemManager">システムマネージャー</param>
    public override IEnumerator GameOver(SystemManager systemManager)
    {
        // Switches to the menu music, then waits until the result has been sent and the scene
        // changes.
        AudioManager.Instance.PlayBGM("menu_BGM_20150525", 3.0f);
        yield return systemManager.StartCoroutine(this.setRankBattleResult(systemManager));
    }

    /// <summary>
    /// Restores the ball and out limits the way Start does, then resets play, unloads the GameOver
    /// scene and readies the next pitch. Hit counters and batterPerformance are not cleared, so
    /// tallies carry over.
    /// </summary>
    public void Resume()
    {
        this.ballCount = rankBattle.ball_limit == 0 ? -1 : rankBattle.ball_limit;
        systemManager.outCount = rankBattle.out_limit == 0 ? 0 : 3 - rankBattle.out_limit;
        systemManager.InitPlayCondition();
        systemManager.GetRunnerSituation();
        SceneManager.UnloadScene("GameOver");
        systemManager.GetBallManager().PitchingStandBy();
    }

    /// <summary>
    /// ランクバトルの設定
    /// </summary>
    public void SetRankBattle(RankBattleData rankBattle)
    {
        this.rankBattle = rankBattle;
        mission = DataTableBase<RankBattleMissionMaster, RankBattleMissionData>.Instance.Get(rankBattle.rank_battle_id);
    }

    public void SetStrategyBoard(float useStrategyBoard)
    {
        this.useStrategyBoard = useStrategyBoard;
    }

    /// <summary>
    /// Builds the result request: the mission value goes in as score, and each batter's hit columns
    /// are keyed by the player_id string under "batters".
    /// </summary>
    public IEnumerator setRankBattleResult(SystemManager systemManager)
    {
        JsonData request = new JsonData();

        request["user_id"] = UserManager.User.user_id;
        request["access_key"] = UserManager.User.access_key;
        request["rank_battle_id"] = this.rankBattle.rank_battle_id;
        request["score"] = this.GetMissionValue(systemManager, mission);
        request["batters"] = new JsonData();

        for (int i = 0; i < this.batters.Length; i++)
        {
            TeamMemberData batter = this.batters[i];
            request["batters"][batter.player_id.ToString()] = new JsonData();
            request["batters"][batter.player_id.ToString()]["hit"] = this.batterPerformance[i, 1];
            request["batters"][batter.player_id.ToString()]["twobase_hit"] = this.batterPerformance[i, 2];
            request["batters"][batter.player_id.ToString()]["threebase_hit"] = this.batterPerformance[i, 3];
            request["batters"][batter.player_id.ToString()]["homerun"] = this.batterPerformance[i, 4];
        }
        WebAPI webApi = WebAPI.Instance;
        // Waits for the response before reading it back as BattingResultData from the same WebAPI
        // instance.
        yield return systemManager.StartCoroutine(webApi.RequestApi("SetRankBattleResult", request));
        
        // WebAPIよりオブジェクトを取得
        BattingResultData resultData = webApi.GetObject<BattingResultData>();
        yield return UserManager.Instance.Sync(false);

        // チーム全体の結果も取得する
        JsonData param = new JsonData();
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;
        // Joins the ids with commas, for example "12,34,56". The first id is added outside the
        // loop, so batters needs at least one entry.
        param["player_ids"] = this.batters[0].player_id.ToString();
        for (int i = 1; i < this.batters.Length; i++)
        {
            param["player_ids"] = param["player_ids"] + "," + this.batters[i].player_id;
        }
        yield return systemManager.StartCoroutine(webApi.RequestApi("StageClearConditions", param));

        // get_exps is filled by batter position. Batters the server does not return keep 0 exp and
        // their old data.
        int[] get_exps = new int[this.batters.Length];
        for( int i = 0 ; i < this.batters.Length ; i ++ )
        {
            for (int j = 0; j < resultData.team_members.Length; j++)
            {
                if (this.batters[i].player_id == resultData.team_members[j].player_id)
                {
                    // The server's team member replaces the local entry, and get_exps follows the
                    // server's index j, so each experience value lands at its batter's position.
                    this.batters[i] = resultData.team_members[j];
                    get_exps[i] = resultData.get_exps[j];
                    break;
                }
            }
        }

        // The event check finishes before the shared result object is filled and the scene
        // changes.
        yield return GameManager.Instance.CheckEvent();

        BattingResultData.Instance.type = BattingResultData.Type.RANK_BATTLE;

        BattingResultData.Instance.user_quest = resultData.user_quest;
        BattingResultData.Instance.present_id = resultData.present_id;
        BattingResultData.Instance.get_exps = get_exps;
        BattingResultData.Instance.team_members = this.batters;
        // Recomputed from the same counters used in the request, so the shown score matches the
        // submitted one.
        BattingResultData.Instance.score = this.GetMissionValue(systemManager, mission);
        SystemManager.battingBase = new BattingBase(); // 次回のイベントに備えて初期化
        // Loads the result screen only after every request above has completed.
        SceneManager.LoadScene("EventResult");
    }
}

/*
 * Runs the count, runner and score logic of an at-bat in Unity. Judge turns each pitch into a
 * strike or a ball, Advance reads the result held by BattingResultManager and moves the runners,
 * and Score clears runners who have crossed home and adds them to the score. All runners sit in
 * one eight-slot array: index 0 is the batter, 1 to 3 are the bases, and 4 to 7 are runners who
 * have reached home. BatterChange puts the next batter into slot 0, and the static BattingBase
 * drives Start and Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemManager : MonoBehaviour
{
    //ストライクゾーンコライダー判定のサイズ
    public const float STRIKE_ZONE_WIDTH = 0.45f;
    public const float STRIKE_ZONE_HEIGHT = 0.6f;

    //シリアライズ----
    [SerializeField] private ControlManager controlManager;
    [SerializeField] private UIManager uiManager;
    [SerializeField] private BallManager ballManager;
    [SerializeField] private BattingResultManager battingResultManager;
    [SerializeField] private BatterInfo batterInfo;
    public PitcherInfo pitcherInfo;//したからセーブしてるからシリアライズしない
    [SerializeField] private int ballCount = 0;
    [SerializeField] private int strikeCount = 0;
    public int outCount = 0;
    [SerializeField] private int score = 0;
    [SerializeField] private int stealCount = 0;
    [SerializeField] private bool stealFlg;
    //----------------

    //ランナーが加算されてくる
    public BatterInfo[] runner = new BatterInfo[8];
    //走力加算
    public int[] runnerBonus = { 0, 0, 0, 1 };
    public int[] runnerBonusLimit = { 1, 1, 1, 1 };
    /// <summary>
    /// Advance only tries a steal when this is set and the result is a STRIKE, BALL or STRIKEOUT.
    /// </summary>
    public bool stealTrigger;

    //バント検証用
    public bool isBunt;
    /// <summary>
    /// Stops BatterChange from reloading the base situation after the first batter, unless
    /// BattingBase reports that the situation carries over.
    /// </summary>
    private bool isGetRunnerSituationDone;

    /// <summary>
    /// Static, so every SystemManager shares one BattingBase. Start and Update hand themselves to
    /// it, and BatterChange and GetRunnerSituation read from it.
    /// </summary>
    public static BattingBase battingBase = new BattingBase();

    // Start is called before the first frame update
    void Start()
    {

        battingBase.Start(this);
        // Runs after battingBase.Start, so the signals show whatever counts are held once that
        // call returns.
        InitPlayCondition();
    }

    // Update is called once per frame
    void Update()
    {
        battingBase.Update(this);

    }

    /// <summary>
    /// 各カウント初期化
    /// </summary>
    public void InitPlayCondition()
    {
        // All three signal groups are switched off before being lit up to the current counts, so a
        // lower count never leaves an old light on.
        uiManager.SignalOff(uiManager.outSignal);//ON・OFF
        uiManager.SignalOff(uiManager.strikeSignal);
        uiManager.SignalOff(uiManager.ballSignal);
        uiManager.SignalOn(uiManager.outSignal, outCount);
        uiManager.SignalOn(uiManager.strikeSignal, strikeCount);
        uiManager.SignalOn(uiManager.ballSignal, ballCount);
    }


    /// <summary>
    /// 投球がストライクゾーンに入っているかどうか
    /// </summary>
    /// <returns></returns>
    public bool CheckStrikeZone()
    {
        // These bounds match STRIKE_ZONE_WIDTH, 0.45 wide centred on 0, and STRIKE_ZONE_HEIGHT, 0.6
        // tall from 0.5 to 1.1.
        return ((-0.225f <= ballManager.pitchingGoalPos.x && ballManager.pitchingGoalPos.x <= 0.225f)
            && (0.5f <= ballManager.pitchingGoalPos.y && ballManager.pitchingGoalPos.y <= 1.1f));
    }

    /// <summary>
    /// ストライクかボールを判定し
    /// 形成されてるカウントに応じた結果を表示
    /// </summary>
    public void Judge()
    {
        // If the batter swung or bunted, the pitch always counts as a strike, wherever it went.
        // Only a pitch that was left alone is checked against the zone.
        if (controlManager.isBattingDone || controlManager.isBuntDone)
        {
            Strike();
        }
        else
        {
            if (CheckStrikeZone())
            {
                Strike();
            }
            else
            {
                Ball();
            }
            // After a pitch that was left alone, this marks the batting as done, so the same pitch
            // cannot be judged twice.
            controlManager.isBattingDone = true;
        }

        controlManager.toggle.isOn = true;
        battingResultManager.toggle.isOn = true;
    }

    /// <summary>
    /// ストライク判定
    /// </summary>
    private void Strike()
    {
        // With 0 or 1 strikes, the count goes up. A pitch at 2 strikes is the third strike, so it
        // becomes a STRIKEOUT and the count is reset.
        if (strikeCount <= 1)
        {
            battingResultManager.battingResult =
                BattingResultManager.Status.STRIKE;
            strikeCount++;
            uiManager.SignalOn(uiManager.strikeSignal, strikeCount);
        }
        else
        {
            CountReset();
            battingResultManager.battingResult = BattingResultManager.Status.STRIKEOUT;
        }
        // The result enum value is passed as an int index, so the text shown follows the order of
        // the Status members.
        uiManager.BattingResultText((int)battingResultManager.battingResult);
    }

    /// <summary>
    /// ボール判定
    /// </summary>
    private void Ball()
    {
        // Balls 1 to 3 only add to the count. The pitch that comes with 3 balls already counted is
        // the fourth, so it becomes FOUR_BALLS and the count is reset.
        if (ballCount <= 2)
        {
            battingResultManager.battingResult = BattingResultManager.Status.BALL;
            ballCount++;
            uiManager.SignalOn(uiManager.ballSignal, ballCount);
        }
        else if (ballCount >= 3)
        {
            battingResultManager.battingResult = BattingResultManager.Status.FOUR_BALLS;
            CountReset();
        }
        uiManager.BattingResultText((int)battingResultManager.battingResult);
    }

    /// <summary>
    /// アウトカウンター
    /// </summary>
    private void Out()
    {
        // The out count always goes up, but the signal is only lit for the first and second outs.
        // The third out, or any later one from a double play, only shows the OUT text.
        if (outCount <= 1)
        {
            outCount++;
            uiManager.SignalOn(uiManager.outSignal, outCount);
            uiManager.BattingResultText((int)BattingResultManager.Status.OUT);
        }
        else
        {
            outCount++;
            uiManager.BattingResultText((int)BattingResultManager.Status.OUT);
        }
    }

    /// <summary>
    /// Clears only strikes and balls. Outs carry over between batters.
    /// </summary>
    public void CountReset()
    {
        strikeCount = 0;
        ballCount = 0;
        uiManager.SignalOff(uiManager.strikeSignal);
        uiManager.SignalOff(uiManager.ballSignal);
    }


    /// <summary>
    /// ランナーの進塁数判定 & 格納
    /// </summary>
    public void Advance()
    {
        // The switch chooses how many bases to move and which branch below handles the move. The
        // branches are tried in a fixed order: hit, four balls, steal, bunt, sacrifice fly, double
        // play, infield hit, then the broken double play.
        int advanceNum = 0;
        bool isAdvance = false;
        bool isFourBalls = false;
        bool isStrike = false;
        bool isSF = false;
        bool isDP = false;
        bool isInfieldHit = false;
        bool isDpc = false;

        //ヒットの種類のNumをplayDataでセット
        //ランナーの進塁
        switch (battingResultManager.battingResult)
        {
            //ファール
            case BattingResultManager.Status.FOUL:
                // A foul adds a strike only with 0 or 1 strikes, so a foul can never cause a
                // strikeout here.
                if (strikeCount <= 1)
                {
                    Strike();
                }
                break;
            //アウト
            case BattingResultManager.Status.OUT:
                Out();
                advanceNum = 0;
                // A bunt that ends in an out still moves runners one base in the bunt branch
                // below.
                if (battingResultManager.isBuntMeet)
                {
                    advanceNum = 1;
                }
                break;

            //ヒット
            case BattingResultManager.Status.HIT:
                advanceNum = 1;
                isAdvance = true;
                break;
            //2塁打
            case BattingResultManager.Status.TWO_BASE_HIT:
                advanceNum = 2;
                isAdvance = true;
                break;
            //3塁打
            case BattingResultManager.Status.THREE_BASE_HIT:
                advanceNum = 3;
                isAdvance = true;
                break;
            //ホームラン
            case BattingResultManager.Status.HOMERUN:
                advanceNum = 4;
                isAdvance = true;
                break;

            //ストライク
            case BattingResultManager.Status.STRIKE:
                // STRIKE, BALL and STRIKEOUT set isStrike. That flag means runners may try to
                // steal on this pitch.
                advanceNum = 1;
                isStrike = true;
                break;
            //ボール
            case BattingResultManager.Status.BALL:
                advanceNum = 1;
                isStrike = true;
                break;

            //フォアボール
            case BattingResultManager.Status.FOUR_BALLS:
                isFourBalls = true;
                advanceNum = 1;
                break;
            //三振
            case BattingResultManager.Status.STRIKEOUT:
                Out();
                advanceNum = 1;
                isStrike = true;
                break;
            //犠牲フライ
            case BattingResultManager.Status.SPACRIFICE_FLY:
                Out();
                advanceNum = 1;
                isSF = true;
                break;
            //併殺打
            case BattingResultManager.Status.DOUBLE_PLAY:
                Out();
                Out();
                advanceNum = 1;
                isDP = true;
                break;
            //内野安打
            case BattingResultManager.Status.INFIELD_HIT:
                advanceNum = 1;
                isInfieldHit = true;
                break;
            //ゲッツー崩れ
            case BattingResultManager.Status.DOUBLE_PLAY_COLLAPSE:
                Out();
                advanceNum = 1;
                isDpc = true;
                break;

        }


        // Exposed through GetStealFlg; it is true only for the STRIKE, BALL and STRIKEOUT results.
        stealFlg = isStrike ? true : false;//盗塁フラグ


        //ランナー進塁
        if (isAdvance)
        {
            // Runners are moved from third down to the batter, so the lead runner leaves its slot
            // before anyone behind can be written onto it.
            for (int i = 3; i >= 0; i--)
            {
                if (runner[i] != null)
                {
                    // Worked example: on a single, the runner on third gets 3 + 1 + runnerBonus[3]
                    // = 5, which is past home. On a double, the batter goes to 0 + 2 + 0 = 2.
                    int advanceRunnerPos = i + advanceNum;

                    //------------追加(バッターの現在位置での走力が反映されないように)
                    if (i != 0 || battingResultManager.battingResult != BattingResultManager.Status.THREE_BASE_HIT)
                    {
                        // The bonus is skipped only for the batter on a triple, so the batter
                        // lands exactly on third.
                        advanceRunnerPos += runnerBonus[i];
                    }
                    // This keeps a batter with a single on at least first base, even if
                    // runnerBonus[0] is set to a negative value.
                    if (i == 0 && battingResultManager.battingResult == BattingResultManager.Status.HIT && advanceRunnerPos <= 0)
                    {
                        advanceRunnerPos = 1;
                    }
                    // Caps the target at the last slot. Any move past home still counts as one run
                    // in Score.
                    if (advanceRunnerPos > 7)
                    {
                        advanceRunnerPos = 7;
                    }
                    //-------------
                    Debug.Log(i + "塁ランナー進塁先" + advanceRunnerPos + "," + battingResultManager.battingResult);
                    runner[advanceRunnerPos] = runner[i].Clone();
                    runner[i] = null;
                }
            }
        }
        //フォアボール
        else if (isFourBalls)
        {
            //行塁させるかどうか(0だったら行かせない)
            bool[] canAdvanceToGo = new bool[4];
            for (int i = 3; i >= 0; i--)
            {
                // canAdvanceToGo[i] stays true only if every slot from the batter up to base i is
                // occupied, which is when that runner is forced to move.
                canAdvanceToGo[i] = true;
            }
            // Worked example: with the batter and a runner on second only, i = 2 fails because
            // first is empty, so that runner stays, and i = 0 moves the batter to first. Here the
            // same reference is moved, not a clone.
            for (int i = 3; i >= 0; i--)
            {
                for (int j = 0; j <= i; j++)
                {
                    if (runner[j] == null)
                    {
                        canAdvanceToGo[i] = false;
                    }
                }
                if (canAdvanceToGo[i])
                {
                    runner[i + advanceNum] = runner[i];
                    runner[i] = null;
                }
            }
        }
        //ストライク(まっすぐ)
        else if (isStrike && stealTrigger)
        {
            //盗塁成功判定
            //1~100のどこかの数値をランダムで
            int judge = UnityEngine.Random.Range(1, 101);
            // judge is from 1 to 100 inclusive, because the int Range excludes the upper bound, so
            // the steal succeeds with a chance of exactly percent in 100.
            int percent = 0;
            float stealAbility = 0f;
            // The loop checks first base and then second, so when both are occupied the
            // second-base runner's value is the one kept.
            for (int i = 1; i <= 2; i++)
            {
                if (runner[i] != null)
                {
                    //stealability=走力+盗塁適正-(投手コントロール+投手球威)/2
                    stealAbility = runner[i].Run + runner[i].Steal - (pitcherInfo.npcPitcher.control + pitcherInfo.npcPitcher.power) / 2;
                }
            }
            // A runner on second means the steal is to third, which uses the lower table. Worked
            // example: Run 60 + Steal 50 − (control 70 + power 50) / 2 = 50 gives 60 percent here,
            // or 80 percent in the table for stealing second.
            if (runner[2] != null)
            {
                if (stealAbility <= -80)
                {
                    percent = 1;
                }
                else if (stealAbility <= -60)
                {
                    percent = 4;
                }
                else if (stealAbility <= -40)
                {
                    percent = 8;
                }
                else if (stealAbility <= -20)
                {
                    percent = 12;
                }
                else if (stealAbility <= -1)
                {
                    percent = 18;
                }
                else if (stealAbility == 0)
                {
                    percent = 35;
                }
                else if (stealAbility <= 20)
                {
                    percent = 50;
                }
                else if (stealAbility <= 40)
                {
                    percent = 55;
                }
                else if (stealAbility <= 60)
                {
                    percent = 60;
                }
                else if (stealAbility <= 80)
                {
                    percent = 65;
                }
                else
                {
                    percent = 70;
                }
            }
            else
            {
                if (stealAbility <= -80)
                {
                    percent = 1;
                }
                else if (stealAbility <= -60)
                {
                    percent = 8;
                }
                else if (stealAbility <= -40)
                {
                    percent = 17;
                }
                else if (stealAbility <= -20)
                {
                    percent = 25;
                }
                else if (stealAbility <= -1)
                {
                    percent = 30;
                }
                else if (stealAbility == 0)
                {
                    percent = 50;
                }
                else if (stealAbility <= 20)
                {
                    percent = 60;
                }
                else if (stealAbility <= 40)
                {
                    percent = 70;
                }
                else if (stealAbility <= 60)
                {
                    percent = 80;
                }
                else if (stealAbility <= 80)
                {
                    percent = 90;
                }
                else
                {
                    percent = 100;
                }
            }

            //成功----------------------------------------------
            if (judge <= percent)
            {
                // With third occupied, only the runner on first can move, so the loop covers only
                // base 1.
                if (runner[3] != null)
                {
                    for (int i = 1; i >= 1; i--)
                    {
                        if (runner[i] != null)
                        {
                            runner[i + advanceNum] = runner[i].Clone();
                            runner[i] = null;
                            uiManager.stealSuccessIcon1_2.GetComponent<Image>().enabled = true;
                            Debug.Log("hoge : 2塁に盗塁成功○");
                            uiManager.stealResultText1_2.text = "成功";
                            stealCount++;
                        }
                    }
                }
                else
                {
                    // With third empty, second is handled before first so that both runners can
                    // move up one base without one overwriting the other.
                    for (int i = 2; i >= 1; i--)
                    {
                        if (runner[i] != null)
                        {
                            runner[i + advanceNum] = runner[i].Clone();
                            runner[i] = null;
                            if (i == 2)
                            {
                                Debug.Log("hoge : 2塁から3塁に盗塁成功○");
                                uiManager.stealResultText2_3.text = "成功";
                                uiManager.stealSuccessIcon2_3.GetComponent<Image>().enabled = true;
                                stealCount++;
                            }
                            else
                            {
                                Debug.Log("hoge : 1塁から2塁に盗塁成功○");
                                uiManager.stealResultText1_2.text = "成功";
                                uiManager.stealSuccessIcon1_2.GetComponent<Image>().enabled = true;
                                stealCount++;
                            }
                        }
                    }
                }
                ///-----------------------------
            }
            else
            {
                //失敗---------------------------------
                Out();
                // Only the lead runner on second or first is thrown out. The flag stops the loop
                // from removing a second runner after the first one.
                bool isSameRunner = false;
                for (int i = 2; i >= 1; i--)
                {
                    if (runner[i] != null && !isSameRunner)
                    {
                        runner[i] = null;
                        isSameRunner = true;
                        if (i == 2)
                        {
                            Debug.Log("hoge : 2塁から3塁に盗塁失敗×");
                            uiManager.stealResultText2_3.text = "失敗";
                        }
                        else
                        {
                            Debug.Log("hoge : 1塁から2塁に盗塁失敗×");
                            uiManager.stealResultText1_2.text = "失敗";
                        }
                    }
                }
                //3塁ランナー以外は進塁
                if (runner[3] == null)
                {
                    // With third empty, any runner still on first or second moves up, and that
                    // move is shown as a successful steal.
                    for (int i = 2; i >= 1; i--)
                    {
                        if (runner[i] != null)
                        {
                            runner[i + advanceNum] = runner[i].Clone();
                            runner[i] = null;
                            if (i == 2)
                            {
                                Debug.Log("hoge : 2塁から3塁に盗塁成功○");
                                uiManager.stealResultText2_3.text = "成功";
                                uiManager.stealSuccessIcon2_3.GetComponent<Image>().enabled = true;
                                stealCount++;
                            }
                            else
                            {
                                Debug.Log("hoge : 1塁から2塁に盗塁成功○");
                                uiManager.stealResultText1_2.text = "成功";
                                uiManager.stealSuccessIcon1_2.GetComponent<Image>().enabled = true;
                                stealCount++;
                            }
                        }
                    }
                }
                ///--------------------------------
            }
        }//バント成功
        else if (battingResultManager.isBuntMeet)
        {
            // A good bunt moves every base runner up one. The batter stays in slot 0.
            if (battingResultManager.isBuntSuccess)
            {
                for (int i = 3; i >= 1; i--)
                {
                    if (runner[i] != null)
                    {
                        runner[i + advanceNum] = runner[i].Clone();
                        runner[i] = null;
                    }
                }
            }///バント失敗
            else
            {
                // A failed bunt removes only the lead runner, then moves everyone who is left,
                // batter included, up one base.
                bool isSameRunner = false;
                for (int i = 3; i >= 1; i--)
                {
                    if (runner[i] != null && !isSameRunner)
                    {
                        runner[i] = null;
                        isSameRunner = true;
                    }
                }
                for (int i = 3; i >= 0; i--)
                {
                    if (runner[i] != null)
                    {
                        runner[i + advanceNum] = runner[i].Clone();
                        runner[i] = null;
                    }
                    uiManager.StealOFF();
                }
            }
            // Cleared here so the bunt branch does not run again on the next call.
            battingResultManager.isBuntMeet = false;
        }//犠牲フライ
        else if (isSF)
        {
            // On a sacrifice fly only the runner on third moves, going to slot 4 so that Score
            // counts the run.
            if (runner[3] != null)
            {
                runner[3 + advanceNum] = runner[3].Clone();
                runner[3] = null;
            }
        }//併殺打
        else if (isDP)
        {
            // The batter and the runner on first are both out, and then the other runners move up
            // one base.
            runner[0] = null;
            runner[1] = null;
            for (int i = 3; i >= 0; i--)
            {
                if (runner[i] != null)
                {
                    runner[i + advanceNum] = runner[i].Clone();
                    runner[i] = null;
                }
            }
        }//内野安打
        else if (isInfieldHit)
        {
            // Every runner moves up one, from third down to the batter.
            for (int i = 3; i >= 0; i--)
            {
                if (runner[i] != null)
                {
                    runner[i + advanceNum] = runner[i].Clone();
                    runner[i] = null;
                }
            }
        }//ゲッツー崩れ
        else if (isDpc)
        {
            // The runner on first is out, and the batter reaches first as the others move up one
            // base.
            runner[1] = null;
            for (int i = 3; i >= 0; i--)
            {
                if (runner[i] != null)
                {
                    runner[i + advanceNum] = runner[i].Clone();
                    runner[i] = null;
                }
            }
        }


        if (outCount >= 3) return;

    }

    /// <summary>
    /// ランナーの有無を掲載する
    /// GUIマネを参照
    /// </summary>
    public void RunnerSignal()
    {
        // Bases 1 to 3 map to runnerSignal entries 0 to 2. An occupied base shows its icon and the
        // runner's name.
        for (int i = 1; i <= 3; i++)
        {
            if (runner[i] != null)
            {
                uiManager.runnerSignal[i - 1].GetComponent<Image>().enabled = true;
                uiManager.runnerSignal[i - 1].GetComponentInChildren<Text>().text = "" + runner[i].player.player_name;
            }
            else
            {
                uiManager.runnerSignal[i - 1].GetComponent<Image>().enabled = false;
                uiManager.runnerSignal[i - 1].GetComponentInChildren<Text>().text = "";
            }
        }

    }

    /// <summary>
    /// ランナーが帰ってきたら加算
    /// </summary>
    public void Score()
    {
        int count = 0;
        // Every runner in slots 4 to 7 has reached home. Each one adds a run and is removed from
        // the array.
        for (int i = runner.Length - 1; i >= 4; i--)
        {
            if (runner[i] != null)
            {
                Debug.Log("ランナー生還");
                count++;
                runner[i] = null;
            }
        }
        // Runs on a double play that brings the out count to three are dropped. Worked example: a
        // runner on third with one out and a double play gives 3 outs and no run.
        score += (battingResultManager.battingResult == BattingResultManager.Status.DOUBLE_PLAY
                    && outCount >= 3) ? 0 : count;

        uiManager.scoreText.text = score + ("");

    }

    public void BatterChange()
    {
        // The batter's abilities are set before it is cloned, so slot 0 gets the updated stats.
        batterInfo.SetBatterAbility(this);
        runner[0] = batterInfo.Clone();
        uiManager.batterNameText.text = batterInfo.player.player_name;

        uiManager.skillInfoPanel.Reset();
        uiManager.skillInfoPanel.Initialize(batterInfo.player.player_id, null);

        // The base situation is loaded for the first batter, and again only when BattingBase says
        // the situation carries over.
        if (!isGetRunnerSituationDone || battingBase.IsSituationContinuity())
        {
            GetRunnerSituation();
            isGetRunnerSituationDone = true;
        }

        controlManager.toggle.isOn = true;
        battingResultManager.toggle.isOn = true;
    }

    /// <summary>
    /// ランナー状況の取得
    /// </summary>
    public void GetRunnerSituation()
    {
        // Runners put on base here are nameless clones of the current batter, so RunnerSignal
        // shows empty labels for them.
        BatterInfo runnerInfo = batterInfo.Clone();
        runnerInfo.player.player_name = "";

        // A bit mask of occupied bases: 1 is first, 2 is second and 4 is third. For example, 5
        // fills first and third and leaves second empty.
        int tmpBaseRunner = SystemManager.battingBase.GetRunner();

        if ((tmpBaseRunner & 1) == 1)
        {
            runner[1] = runnerInfo.Clone();
        }
        else
        {
            runner[1] = null;
        }

        if ((tmpBaseRunner & 2) == 2)
        {
            runner[2] = runnerInfo.Clone();
        }
        else
        {
            runner[2] = null;
        }

        if ((tmpBaseRunner & 4) == 4)
        {
            runner[3] = runnerInfo.Clone();
        }
        else
        {
            runner[3] = null;
        }

        RunnerSignal();
    }


    //ゲッた
    public BallManager GetBallManager()
    {
        return this.ballManager;
    }
    public BattingResultManager GetResult()
    {
        return this.battingResultManager;
    }
    public int GetStrikeCount()
    {
        return this.strikeCount;
    }
    public int GetBallCount()
    {
        return this.ballCount;
    }
    public int GetOutCount()
    {
        return this.outCount;
    }
    public int GetStealCount()
    {
        return this.stealCount;
    }
    public int GetScore()
    {
        return this.score;
    }
    public bool GetStealFlg()
    {
        return this.stealFlg;
    }
}

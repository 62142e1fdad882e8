/*
 * Turns a swing's meet point and the pitched ball's position into a batting result, a batted-ball
 * type, a landing point and flight settings written into BallManager. CalculateMeetLevel grades
 * contact and calls HitJudge, which either records a strike or rolls for the outcome, going
 * through LongHitJudge for hard contact. Every non-strike outcome then runs
 * CalculateBattingBallType, CalculateBattingGoalPos and ResultRevisionByRunnerRun in that order,
 * each reading battingResult as the step before left it. The chain ends by switching BallManager
 * and CameraManager from the pitch to the batted-ball flight. The rolls compare batter, runner and
 * pitcher stats through banded weight tables.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI; // UIを使用する場合に必要
using UnityEngine.Purchasing;
using UnityEngine.Networking;
using LitJson;


public class BattingResultManager : MonoBehaviour
{
    /// <summary>
    /// Half-width, in world units, of the contact window on the horizontal (x) and vertical (y)
    /// axes; a larger gap on either axis is a miss.
    /// </summary>
    private const float MEET_RANGE = 0.15f;
    /// <summary>
    /// A gap at or below this grades that axis as just; a gap between this and MEET_RANGE is a
    /// plain meet.
    /// </summary>
    private const float JUST_MEET_RANGE = 0.030000001f;
    /// <summary>
    /// A gap at or below this grades the axis as perfect; only perfect on both axes gives meetLevel
    /// 3.
    /// </summary>
    private const float PERFECT_MEET_RANGE = 0.015000001f;
    /// <summary>
    /// In this class it serves only as the lower bound of the 10 to 15 grounder distance for FOUL
    /// and OUT; the timing window uses its own value of 5.
    /// </summary>
    public const float MEET_RANGE_Z = 10f;
    /// <summary>
    /// Receives the ball type, landing point, start and target positions, speed and movement flags
    /// computed here.
    /// </summary>
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private BallManager ballManager;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private CameraManager cameraManager;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private UIManager uiManager;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private BatterInfo batterInfo;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private PitcherInfo pitcherInfo;
    /// <summary>
    /// Source of the bunt flag, the runners and the out count, and receiver of the runner bonus
    /// arrays.
    /// </summary>
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private SystemManager systemManager;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private ControlManager controlManager;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private Text horizontalResultText;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private Text verticalResultText;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private Text timingResultText;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private Text flyingDistanceResultText;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private Text meetResultText;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private Text battingResultText;
    private int moveType;
    /// <summary>
    /// Outcome of the current swing; set by HitJudge or LongHitJudge, possibly rewritten to
    /// DOUBLE_PLAY, SPACRIFICE_FLY or a shifted hit by later steps, and sent to the UI as its
    /// integer value.
    /// </summary>
    public Status battingResult;
    /// <summary>
    /// Horizontal distance from home to the landing point chosen in CalculateBattingGoalPos;
    /// CameraManager reads it to decide when to stop following the ball.
    /// </summary>
    public float flyingDistance = 0f;//打球の飛距離

    /// <summary>
    /// Set when a bunt makes contact; while it is true, a grounder out gets the short 4 to 8 bunt
    /// distance and skips the double-play check.
    /// </summary>
    public bool isBuntMeet = false;//バントヒットになるか
    /// <summary>
    /// Set by each bunt's advance roll.
    /// </summary>
    public bool isBuntSuccess = false;//バント成功するか
    public ToggleGroup toggleGroup;
    public Toggle toggle;

    /// <summary>
    /// Values go to UIManager.BattingResultText as integers, and ResultRevisionByRunnerRun adds a
    /// base shift to HIT, TWO_BASE_HIT and THREE_BASE_HIT, so those three have to stay consecutive;
    /// reordering members changes both.
    /// </summary>
    public enum Status
    {
        NONE,  // NONE=0

        FOUL,  // FOUL=1
        OUT,  // OUT=2
        HIT,  // HIT=3
        TWO_BASE_HIT,  // TWO_BASE_HIT=4
        THREE_BASE_HIT,  // THREE_BASE_HIT=5
        HOMERUN,  // HOMERUN=6

        STRIKE,  // STRIKE=7
        BALL,  // BALL=8

        FOUR_BALLS,  // FOUR_BALLS=9
        STRIKEOUT,  // STRIKEOUT=10

        SPACRIFICE_FLY,  // SPACRIFICE_FLY=11
        DOUBLE_PLAY,  // DOUBLE_PLAY=12
        INFIELD_HIT,  // INFIELD_HIT=13
        DOUBLE_PLAY_COLLAPSE, // DOUBLE_PLAY_COLLAPSE=14

        // Bounds of the two ranges of results that end the at-bat, FOUL_BALL_OUT..LINE_DRIVE
        // (OUT to HOMERUN) and STRIKE_FOR_STEAL..DOUBLE_PLAY (FOUR_BALLS to DOUBLE_PLAY).
        STRIKE_FOR_STEAL = FOUR_BALLS,
        /// <summary>
        /// These three share values with earlier members, so FOUL_BALL_OUT compares equal to OUT,
        /// and a switch cannot list both as separate cases.
        /// </summary>
        FOUL_BALL_OUT = OUT,
        LINE_DRIVE = HOMERUN,
    }

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Grades contact from the gap between meet point and ball on each axis, fills the result texts
    /// and passes a meetLevel (0 miss, 1 meet, 2 just, 3 perfect) and a direction (1, 2 or 3) to
    /// HitJudge. The overall grade is the worse of the x and y grades: a 0.01 x gap (perfect) with
    /// a 0.02 y gap (just) gives meetLevel 2.
    /// </summary>
    public void CalculateMeetLevel(Vector3 meetPos, Vector3 ballPos)
    {
        // Both axis texts are cleared first because the bunt path writes only the vertical one.
        horizontalResultText.text = string.Empty;
        verticalResultText.text = string.Empty;
        bool isSwingMiss = false;//空振りのチーフ
        bool isMeet = false;
        bool isJustMeet = false;
        bool isPerfectMeet = false;

        int meetLevel = 1;
        //横方向の判定
        int battingDirection = 2;
        // A bunt checks only the vertical gap, always sends direction 2 and returns early, so the
        // horizontal grade and the timing window are skipped; contact is capped at meetLevel 1,
        // which routes HitJudge into its bunt roll.
        if (systemManager.isBunt)
        {//バントの時はミートのみ
            if (Mathf.Abs(ballPos.y - meetPos.y) <= MEET_RANGE)
            {//MEET_RANGEは0.15
                verticalResultText.text = string.Empty;
            }
            else
            {
                isSwingMiss = true;
                if (ballPos.y > meetPos.y)
                {
                    verticalResultText.text = "空振り(低過ぎ)";
                }
                else
                {
                    verticalResultText.text = "空振り(高過ぎ)";
                }
            }
            // A bunt miss becomes meetLevel 0 (a strike); contact is meetLevel 1 and marks
            // isBuntMeet.
            if (isSwingMiss)
            {
                meetResultText.text = "空振り";
                flyingDistanceResultText.text = "空振り";
                meetLevel = 0;
            }
            else
            {
                meetResultText.text = "バント";
                isBuntMeet = true;//バントヒットになる可能性あり
                meetLevel = 1;
            }

            battingDirection = 2;
            HitJudge(meetPos, ballPos, meetLevel, battingDirection);

            return;
        }

        // Horizontal grade: a 0.02 gap is just, 0.1 is a meet and 0.2 is a miss.
        if (Mathf.Abs(ballPos.x - meetPos.x) <= MEET_RANGE)
        {//MEET_RANGEは0.15
            if (Mathf.Abs(ballPos.x - meetPos.x) <= PERFECT_MEET_RANGE)
            {//PERFECT_MEET_RANGEは0.015
                isPerfectMeet = true;
                isJustMeet = false;
                isMeet = false;
                horizontalResultText.text = "パーフェクト";
            }
            else if (Mathf.Abs(ballPos.x - meetPos.x) <= JUST_MEET_RANGE)
            {//JUST_MEET_RANGEは0.03
                isPerfectMeet = false;
                isJustMeet = true;
                isMeet = false;
                horizontalResultText.text = "ジャスト";
            }
            else
            {
                isPerfectMeet = false;
                isJustMeet = false;
                isMeet = true;
                horizontalResultText.text = "ミート";
            }
        }
        else
        {
            isSwingMiss = true;
            if (ballPos.x > meetPos.x)
            {
                horizontalResultText.text = "空振り(左)";
            }
            else
            {
                horizontalResultText.text = "空振り(右)";
            }
        }

        //縦方向の判定
        if (Mathf.Abs(ballPos.y - meetPos.y) <= MEET_RANGE)
        {//MEET_RANGEは0.15
            // A vertical perfect leaves the horizontal grade as it was; the assignments below only
            // repeat a perfect that is already set.
            if (Mathf.Abs(ballPos.y - meetPos.y) <= PERFECT_MEET_RANGE)
            {//PERFECT_MEET_RANGEは0.015
                if (isPerfectMeet)
                {//パーフェクトなら
                    isPerfectMeet = true;
                    isJustMeet = false;
                    isMeet = false;
                }
                verticalResultText.text = "パーフェクト";
            }
            else if (Mathf.Abs(ballPos.y - meetPos.y) <= JUST_MEET_RANGE)
            {//JUST_MEET_RANGEは0.03
                // A horizontal perfect drops to just; a horizontal just or meet stays.
                if (!isMeet)
                {
                    isPerfectMeet = false;
                    isJustMeet = true;
                    isMeet = false;
                }
                verticalResultText.text = "ジャスト";
            }
            else
            {
                // Any horizontal grade drops to meet here.
                isPerfectMeet = false;
                isJustMeet = false;
                isMeet = true;
                verticalResultText.text = "ミート";
            }
        }
        else
        {
            // A vertical miss sets isSwingMiss; any grade flags changed earlier no longer matter,
            // because the miss is checked first at the end.
            isSwingMiss = true;
            if (ballPos.y > meetPos.y)
            {
                verticalResultText.text = "空振り(低)";
            }
            else
            {
                verticalResultText.text = "空振り(高)";
            }
        }

        //前後（タイミング）の判定
        if (Mathf.Abs(ballPos.z - meetPos.z) <= 5f)
        {
            // The timing window is a z gap of up to 5: up to 5/3 (about 1.67) goes to center (2).
            // Beyond that, a ball still at larger z than the meet point is pulled and one past it
            // goes the other way. A pull is direction 1 for a right-handed batter and 3 otherwise;
            // the opposite field is the reverse.
            if (Mathf.Abs(ballPos.z - meetPos.z) <= 5f / 3f)
            {
                timingResultText.text = "センター返し";
                battingDirection = 2;
            }
            else if (ballPos.z > meetPos.z)
            {
                timingResultText.text = "引っ張り";
                if (batterInfo.dominantBat == PlayerData.Dominant.RIGHT)
                {
                    battingDirection = 1;
                }
                else
                {
                    battingDirection = 3;
                }
            }
            else
            {
                timingResultText.text = "流し打ち";
                if (batterInfo.dominantBat == PlayerData.Dominant.RIGHT)
                {
                    battingDirection = 3;
                }
                else
                {
                    battingDirection = 1;
                }
            }
        }
        else
        {
            // Swinging too early or too late misses whatever the x and y contact; UIManager gets
            // hint code 2 for a larger ball z and 3 otherwise.
            isSwingMiss = true;
            if (ballPos.z > meetPos.z)
            {
                uiManager.TimingHintText(2);
            }
            else
            {
                uiManager.TimingHintText(3);
            }
        }

        //空振り、ファール、ヒットの判定
        if (isSwingMiss)
        {
            // A miss takes precedence over any grade flag; when no flag is set and there is no
            // miss, both axes were perfect.
            meetResultText.text = "空振り";
            flyingDistanceResultText.text = "空振り";
            meetLevel = 0;
        }
        else if (isMeet)
        {
            meetResultText.text = "ミート";
            meetLevel = 1;
        }
        else if (isJustMeet)
        {
            meetResultText.text = "ジャストミート";
            meetLevel = 2;
        }
        else
        {
            meetResultText.text = "パーフェクト";
            meetLevel = 3;
        }

        HitJudge(meetPos, ballPos, meetLevel, battingDirection);
    }

    /// <summary>
    /// Turns meetLevel into battingResult. Level 0 records a strike; levels 2 and 3 go straight to
    /// LongHitJudge. Level 1 either runs the bunt roll or draws hit, foul or out from a table keyed
    /// on batter technique and power against pitcher control and power.
    /// </summary>
    public void HitJudge(Vector3 meetPos, Vector3 ballPos, int meetLevel, int battingDirection)
    {
        // A strike ends the chain here: no ball type or landing point is set, and the flight is
        // not started.
        if (meetLevel == 0)//ファール、空振りなら
        {
            battingResult = Status.STRIKE;
        }
        else
        {

            if (meetLevel == 2 || meetLevel == 3)//ジャストミートかパーフェクトは芯を食ってる
            {
                DebugHit();
                LongHitJudge(meetPos, ballPos, meetLevel, battingDirection);//打ったときの処理
            }
            else
            {


                // A bunt is always recorded as OUT; the separate roll only decides isBuntSuccess,
                // and CalculateBattingBallType later forces a grounder.
                if (systemManager.isBunt)
                {
                    //バント判定
                    int buntDice = UnityEngine.Random.Range(1, 101);//1～100まで
                    int successProbability = 0;
                    float value = 0f;
                    // Each occupied base overwrites value, so the highest occupied index among 1
                    // to 3 decides; with no runners value stays 0, which maps to 75%.
                    for (int i = 1; i <= 3; i++)
                    {

                        if (systemManager.runner[i] != null)
                        {
                            value = systemManager.runner[i].Run + batterInfo.Technique - (pitcherInfo.npcPitcher.control + pitcherInfo.npcPitcher.power);
                        }
                    }
                    // buntDice runs 1 to 100. Example: value 30 falls in the up-to-40 band, 85%,
                    // so a roll of 1 to 85 sets isBuntSuccess.
                    if (value <= -80)
                    {
                        successProbability = 50;
                    }
                    else if (value <= -60)
                    {
                        successProbability = 55;
                    }
                    else if (value <= -40)
                    {
                        successProbability = 60;
                    }
                    else if (value <= -20)
                    {
                        successProbability = 65;
                    }
                    else if (value <= -1)
                    {
                        successProbability = 70;
                    }
                    else if (value == 0)
                    {
                        successProbability = 75;
                    }
                    else if (value <= 20)
                    {
                        successProbability = 80;
                    }
                    else if (value <= 40)
                    {
                        successProbability = 85;
                    }
                    else if (value <= 60)
                    {
                        successProbability = 90;
                    }
                    else if (value <= 80)
                    {
                        successProbability = 95;
                    }
                    else
                    {
                        successProbability = 100;
                    }
                    // Reset before the roll so a failed bunt does not keep an earlier success.
                    isBuntSuccess = false;
                    if (buntDice <= successProbability)
                    {
                        //進塁の抽選	走力+技術－（球速+制球力）
                        isBuntSuccess = true;
                    }
                    battingResult = Status.OUT;
                    CalculateBattingBallType(meetPos, ballPos, battingDirection,false,false);
                    return;
                }

                // Technique plus half Power against pitcher control plus half power; positive
                // values favour the batter.
                float value2 = batterInfo.Technique + batterInfo.Power / 2 - (pitcherInfo.npcPitcher.control + pitcherInfo.npcPitcher.power / 2);//緩和した方

                //ホームラン以外
                //当たり判定
                int hitProbability = 0;
                int foulProbability = 0;
                int outProbability = 0;
                // Bands map value2 to hit, foul and out weights; most bands sum to 100, but the
                // lowest sums to 105, so there a hit is 25 chances in 105.
                if (value2 <= -80)
                {
                    hitProbability = 25;
                    foulProbability = 5;
                    outProbability = 75;
                }
                else if (-80 < value2 && value2 <= -60)
                {
                    hitProbability = 30;
                    foulProbability = 10;
                    outProbability = 60;

                }
                else if (-60 < value2 && value2 <= -40)
                {
                    hitProbability = 35;
                    foulProbability = 5;
                    outProbability = 60;
                }
                else if (-40 < value2 && value2 <= -20)
                {
                    hitProbability = 40;
                    foulProbability = 5;
                    outProbability = 55;
                }
                else if (-20 < value2 && value2 <= -1)
                {
                    hitProbability = 45;
                    foulProbability = 5;
                    outProbability = 50;
                }
                else if (value2 == 0)
                {
                    hitProbability = 50;
                    foulProbability = 10;
                    outProbability = 40;
                }
                else if (1 <= value2 && value2 < 20)
                {
                    hitProbability = 55;
                    foulProbability = 5;
                    outProbability = 40;
                }
                else if (20 <= value2 && value2 < 40)
                {
                    hitProbability = 60;
                    foulProbability = 5;
                    outProbability = 35;
                }
                else if (40 <= value2 && value2 < 60)
                {
                    hitProbability = 65;
                    foulProbability = 5;
                    outProbability = 30;
                }
                else if (60 <= value2 && value2 < 80)
                {
                    hitProbability = 70;
                    foulProbability = 5;
                    outProbability = 25;
                }
                else if (80 <= value2)
                {
                    hitProbability = 75;
                    foulProbability = 5;
                    outProbability = 20;
                }

                // Weighted draw: with value2 30 the weights are 60, 5 and 35, so a dice of 1 to 60
                // goes to LongHitJudge, 61 to 65 is a foul and 66 to 100 is an out.
                int total = hitProbability + foulProbability + outProbability;//振り分けられた数をたす
                int dice = UnityEngine.Random.Range(1, total + 1);
                if (dice <= hitProbability)//ヒットが当たったら
                {
                    DebugHit();
                    // A meet-level hit still goes through the extra-base roll in LongHitJudge with
                    // meetLevel 1, which is not 3, so there is no automatic home run.
                    LongHitJudge(meetPos, ballPos, meetLevel, battingDirection);//打ったときの処理

                }
                else if (dice <= hitProbability + foulProbability)//ファールが当たったら
                {
                    battingResult = Status.FOUL;
                    CalculateBattingBallType(meetPos, ballPos, battingDirection,false,false);
                }
                else//残り(空振りないからアウト確定)
                {
                    battingResult = Status.OUT;
                    CalculateBattingBallType(meetPos, ballPos, battingDirection,false,false);
                }

            }
        }
    }
    public void DebugHit()
    {
    }
    /// <summary>
    /// Decides the kind of hit for hard contact or a won hit roll. A perfect meet is a home run;
    /// otherwise a weighted draw on Power plus half Technique against pitcher power plus half
    /// control picks a single, one of two TWO_BASE_HIT kinds (doubleLiner or doubleFly) or a home
    /// run. The flags steer the ball type chosen next.
    /// </summary>
    public void LongHitJudge(Vector3 meetPos, Vector3 ballPos, int meetLevel, int battingDirection)
    {
        bool doubleLiner = false;//二塁打でライナー性の打球を打つか
        bool doubleFly = false;
        // A perfect meet becomes HOMERUN without any roll.
        if (meetLevel == 3)//パーフェクトならホームラン
        {
            battingResult = Status.HOMERUN;
            DebugHit();
        }
        else
        {
            float value1 = batterInfo.Power + batterInfo.Technique / 2 - (pitcherInfo.npcPitcher.power + pitcherInfo.npcPitcher.control / 2);

            int hitProbability = 0;
            int twoBaseHitProbability = 0;
            int threeBaseHitProbability = 0;
            int homeRunProbability = 0;

            // Every band sums to 100. Example: value1 50 gives 30, 15, 30 and 25, so dice 1 to 30
            // is HIT, 31 to 45 a doubleLiner two-base hit, 46 to 75 a doubleFly two-base hit and
            // 76 to 100 HOMERUN.
            if (value1 <= -80)
            {
                hitProbability = 60;
                twoBaseHitProbability = 29;
                threeBaseHitProbability = 10;
                homeRunProbability = 1;
            }
            else if (-80 < value1 && value1 <= -60)
            {
                hitProbability = 55;
                twoBaseHitProbability = 30;
                threeBaseHitProbability = 14;
                homeRunProbability = 1;

            }
            else if (-60 < value1 && value1 <= -40)
            {
                hitProbability = 45;
                twoBaseHitProbability = 38;
                threeBaseHitProbability = 16;
                homeRunProbability = 1;
            }
            else if (-40 < value1 && value1 <= -20)
            {
                hitProbability = 40;
                twoBaseHitProbability = 41;
                threeBaseHitProbability = 18;
                homeRunProbability = 1;
            }
            else if (-20 < value1 && value1 <= -1)
            {
                hitProbability = 35;
                twoBaseHitProbability = 44;
                threeBaseHitProbability = 20;
                homeRunProbability = 1;
            }
            else if (value1 == 0)
            {
                hitProbability = 35;
                twoBaseHitProbability = 35;
                threeBaseHitProbability = 25;
                homeRunProbability = 5;
            }
            else if (1 <= value1 && value1 < 20)
            {
                hitProbability = 40;
                twoBaseHitProbability = 30;
                threeBaseHitProbability = 20;
                homeRunProbability = 10;
            }
            else if (20 <= value1 && value1 < 40)
            {
                hitProbability = 30;
                twoBaseHitProbability = 25;
                threeBaseHitProbability = 25;
                homeRunProbability = 20;
            }
            else if (40 <= value1 && value1 < 60)
            {
                hitProbability = 30;
                twoBaseHitProbability = 15;
                threeBaseHitProbability = 30;
                homeRunProbability = 25;
            }
            else if (60 <= value1 && value1 < 80)
            {
                hitProbability = 15;
                twoBaseHitProbability = 15;
                threeBaseHitProbability = 25;
                homeRunProbability = 35;
            }
            else if (80 <= value1)
            {
                hitProbability = 20;
                twoBaseHitProbability = 15;
                threeBaseHitProbability = 25;
                homeRunProbability = 40;
            }

            int total = hitProbability + twoBaseHitProbability + threeBaseHitProbability + homeRunProbability;//振り分けられた数をたす
            // The integer Range excludes its upper bound, so dice runs from 1 to total inclusive.
            int dice = UnityEngine.Random.Range(1, total + 1);
            if (dice <= hitProbability)//ヒットが当たったら
            {

                battingResult = Status.HIT;
                DebugHit();
            }
            else if (dice <= hitProbability + twoBaseHitProbability)
            {
                battingResult = Status.TWO_BASE_HIT;
                doubleLiner = true;
                DebugHit();
            }
            else if (dice <= hitProbability + twoBaseHitProbability + threeBaseHitProbability)
            {
                // The third band also records TWO_BASE_HIT, marked with doubleFly so that
                // CalculateBattingBallType gives it type 4.
                battingResult = Status.TWO_BASE_HIT;
                doubleFly = true;
                DebugHit();
            }
            else
            {
                battingResult = Status.HOMERUN;
                DebugHit();
            }
        }
        // Runs for every outcome here, including the perfect home run, with at most one of the two
        // flags set.
        CalculateBattingBallType(meetPos, ballPos, battingDirection,doubleLiner, doubleFly);
    }


    /// <summary>
    /// Picks the ball type: 1 grounder, 2 fly, 3 liner, 4 long fly or home-run arc.
    /// </summary>
    private void CalculateBattingBallType(Vector3 meetPos, Vector3 ballPos, int battingDirection, bool doubleLiner,bool doubleFly)
    {//打球速度を算出
        // Sets ballManager.battingBallType from battingResult and the batter's ballistic trait by
        // a weighted draw, then hands on to CalculateBattingGoalPos; the switch has no default, so
        // a status without a case keeps the previous type.
        int roulette;
        int groundBallProbability = 0;
        int flyBallProbability = 0;
        int linerProbability = 0;
        int total = 100;

        switch (battingResult)
        {
            // The integer Range excludes 5, so a foul gets type 1 to 4 with equal odds.
            case Status.FOUL:
                //         1が左側
                //         2が真ん中
                //         3が右側
                ballManager.battingBallType = UnityEngine.Random.Range(1, 5);
                break;
            case Status.OUT:
                // Weights depend on the batter's ballistic trait; in the OUT table, ground balls
                // get 40 for every trait.
                switch (batterInfo.player.ballistic)
                {
                    case PlayerData.Ballistic.LOW:
                        groundBallProbability = 40;
                        flyBallProbability = 30;
                        linerProbability = 30;
                        break;
                    case PlayerData.Ballistic.MEDIUM:
                        groundBallProbability = 40;
                        flyBallProbability = 40;
                        linerProbability = 20;
                        break;
                    case PlayerData.Ballistic.HIGH:
                        groundBallProbability = 40;
                        flyBallProbability = 20;
                        linerProbability = 40;
                        break;

                }
                // Draw order: the first band (ground weight) gives type 1, the second (fly weight)
                // type 3 and the rest type 2. Example MEDIUM: 40/40/20, so a roll of 1 to 40 is
                // type 1, 41 to 80 type 3 and 81 to 100 type 2.
                total = groundBallProbability + flyBallProbability + linerProbability;//振り分けられた数をたす

                roulette = UnityEngine.Random.Range(1, total + 1);
                if (roulette <= groundBallProbability)
                {
                    ballManager.battingBallType = 1;
                }
                else if (roulette <= groundBallProbability + flyBallProbability)
                {
                    ballManager.battingBallType = 3;
                }
                else
                {
                    ballManager.battingBallType = 2;
                }
                // Bunts override the draw, so every bunt out is a type 1 grounder.
                if (systemManager.isBunt)
                {
                    ballManager.battingBallType = 1;
                }

                break;
            case Status.HIT:
                switch (batterInfo.player.ballistic)
                {
                    case PlayerData.Ballistic.LOW:
                        groundBallProbability = 60;
                        flyBallProbability = 25;
                        linerProbability = 15;
                        break;
                    case PlayerData.Ballistic.MEDIUM:
                        groundBallProbability = 20;
                        flyBallProbability = 60;
                        linerProbability = 20;
                        break;
                    case PlayerData.Ballistic.HIGH:
                        groundBallProbability = 15;
                        flyBallProbability = 25;
                        linerProbability = 60;
                        break;
                }
                // For a HIT the three bands give types 1, 3 and 4; type 2 never comes from a hit.
                // Example MEDIUM: 20/60/20, so a roll of 1 to 20 is type 1, 21 to 80 type 3 and 81
                // to 100 type 4.
                total = groundBallProbability + flyBallProbability + linerProbability;//振り分けられた数をたす

                roulette = UnityEngine.Random.Range(1, total + 1);
                if (roulette <= groundBallProbability)
                {
                    ballManager.battingBallType = 1;
                }
                else if (roulette <= groundBallProbability + flyBallProbability)
                {
                    ballManager.battingBallType = 3;
                }
                else
                {
                    ballManager.battingBallType = 4;
                }
                break;
            case Status.TWO_BASE_HIT://進行方向との位置関係によってちょっと判定が変わる
                switch (batterInfo.player.ballistic)
                {
                    case PlayerData.Ballistic.LOW:
                        groundBallProbability = 60;
                        flyBallProbability = 25;
                        linerProbability = 15;
                        break;
                    case PlayerData.Ballistic.MEDIUM:
                        groundBallProbability = 20;
                        flyBallProbability = 60;
                        linerProbability = 20;
                        break;
                    case PlayerData.Ballistic.HIGH:
                        groundBallProbability = 15;
                        flyBallProbability = 25;
                        linerProbability = 60;
                        break;
                }
                // The roll spans only the ground and fly weights, so the doubleLiner path gives
                // type 1 or 3; doubleFly takes type 4 directly. The loop redraws while a grounder
                // would go to center (direction 2): with LOW weights 60/25, any roll up to 60 is
                // redrawn until one from 61 to 85 gives type 3.
                do//進行方向とは反対方向に打球が飛ぶ場合が発生しないようにする
                {
                    roulette = UnityEngine.Random.Range(1, groundBallProbability + flyBallProbability + 1);
                    if (doubleLiner)
                    {
                        if (roulette <= groundBallProbability)
                        {
                            ballManager.battingBallType = 1;
                        }
                        else if (roulette <= groundBallProbability + flyBallProbability)
                        {
                            ballManager.battingBallType = 3;
                        }
                    }else if (doubleFly)
                    {
                        ballManager.battingBallType = 4;
                    }
                } while (ballManager.battingBallType == 1 && battingDirection == 2);//2を入れたのは今の脚本だと真ん中が2なので()
                break;
            case Status.THREE_BASE_HIT:
                switch (batterInfo.player.ballistic)
                {
                    case PlayerData.Ballistic.LOW:
                        groundBallProbability = 60;
                        flyBallProbability = 25;
                        linerProbability = 15;
                        break;
                    case PlayerData.Ballistic.MEDIUM:
                        groundBallProbability = 20;
                        flyBallProbability = 60;
                        linerProbability = 20;
                        break;
                    case PlayerData.Ballistic.HIGH:
                        groundBallProbability = 15;
                        flyBallProbability = 25;
                        linerProbability = 60;
                        break;
                }
                total = groundBallProbability + flyBallProbability + linerProbability;//振り分けられた数をたす
                // Same guard as above: a type 1 draw is repeated whenever the direction is center.
                do//進行方向とは反対方向に打球が飛ぶ場合が発生しないようにする
                {
                    roulette = UnityEngine.Random.Range(1, total + 1);
                    if (roulette <= groundBallProbability)
                    {
                        ballManager.battingBallType = 1;
                    }
                    else if (roulette <= groundBallProbability + flyBallProbability)
                    {
                        ballManager.battingBallType = 3;
                    }
                    else
                    {
                        ballManager.battingBallType = 4;
                    }
                } while (ballManager.battingBallType == 1 && battingDirection == 2);//2を入れたのは今の脚本だと真ん中が2なので
                break;
            // Home runs always use type 4.
            case Status.HOMERUN:
                //         1が左側
                //         2が真ん中
                //         3が右側
                //1,2,3の番号付した
                ballManager.battingBallType = 4;
                break;
        }

        // Runs after the switch for every status, so battingBallType is final before distances and
        // heights read it.
        CalculateBattingGoalPos(meetPos, ballPos, battingDirection);
    }

    /// <summary>
    /// Picks a horizontal angle and a flying distance, turns them into the landing point
    /// battingGoalPos, sets speed and peak height by ball type, then calls
    /// ResultRevisionByRunnerRun. Angles are degrees from the +x axis in the x–z plane: 90° points
    /// straight along +z from home, larger angles lean to −x and smaller ones to +x.
    /// </summary>
    private void CalculateBattingGoalPos(Vector3 meetPos, Vector3 ballPos, int battingDirection)
    {
        float battingAngle = 0f;//横方向の角度
        float battingHeight = 0f;//打球の高さ

        if (battingResult == BattingResultManager.Status.FOUL)
        {
            // Foul angles lie outside the 46–135° span used for fair balls: 136–155 when the
            // ball's z is at least the meet point's, 26–45 otherwise.
            if (ballPos.z >= meetPos.z)
            {
                battingAngle = UnityEngine.Random.Range(136f, 155f);//ファール「左」
            }
            else
            {
                battingAngle = UnityEngine.Random.Range(26f, 45f);//ファール「右」
            }
        }
        else if (battingResult == Status.TWO_BASE_HIT||battingResult == Status.THREE_BASE_HIT)//ライナー性の2,3塁打
        {
            // Grounder extra-base hits get a 2° strip at either edge of the fair span; the
            // do-while loops in CalculateBattingBallType keep type 1 from pairing with direction 2
            // for these results.
            if (ballManager.battingBallType == 1)
            {
                if (battingDirection == 1)
                {
                    battingAngle = UnityEngine.Random.Range(133f, 135f);//ヒット「左」
                }
                else if (battingDirection == 2)//真ん中になりえようがないが
                {
 
                }
                else if (battingDirection == 3)
                {
                    battingAngle = UnityEngine.Random.Range(46f, 48f);//ヒット「右」
                }
            }
            else
            {
                // Each direction covers a 30° slice: 1 is 106–135, 2 is 76–105 and 3 is 46–75.
                if (battingDirection == 1)
                {
                    battingAngle = UnityEngine.Random.Range(106f, 135f);//ヒット「左」
                }
                else if (battingDirection == 2)
                {
                    battingAngle = UnityEngine.Random.Range(76f, 105f);//ヒット「中央」
                }
                else if (battingDirection == 3)
                {
                    battingAngle = UnityEngine.Random.Range(46f, 75f);//ヒット「右」
                }
                if (systemManager.isBunt)
                {
                    battingAngle = 90f + uiManager.buntDirectionObj.GetComponent<RectTransform>().eulerAngles.z;//ヒット「中央」
                }
            }

        }
        else
        {
            //とりあえずスイングの時の角度を定める
            if (battingDirection == 1)
            {
                battingAngle = UnityEngine.Random.Range(106f, 135f);//ヒット「左」
            }
            else if (battingDirection == 2)
            {
                battingAngle = UnityEngine.Random.Range(76f, 105f);//ヒット「中央」
            }
            else if (battingDirection == 3)
            {
                battingAngle = UnityEngine.Random.Range(46f, 75f);//ヒット「右」
            }
            // A bunt replaces the random angle with 90° plus the on-screen bunt arrow's z
            // rotation; eulerAngles run 0 to 360, so a tilt of −10 reads as 350 and gives 440°,
            // which cos and sin treat as 80°.
            if (systemManager.isBunt)
            {
                battingAngle = 90f + uiManager.buntDirectionObj.GetComponent<RectTransform>().eulerAngles.z;//ヒット「中央」
            }

        }

        // Distances come from ranges keyed on result, then on type; the float Random.Range
        // includes both ends.
        switch (battingResult)
        {
            case Status.FOUL:
                if (ballManager.battingBallType == 1)
                {
                    // MEET_RANGE_Z supplies the lower bound of 10 here.
                    flyingDistance = UnityEngine.Random.Range(MEET_RANGE_Z, 15f);

                }
                else if (ballManager.battingBallType == 2)
                {
                    flyingDistance = UnityEngine.Random.Range(20f, 30f);
                }
                else if (ballManager.battingBallType == 3)
                {
                    flyingDistance = UnityEngine.Random.Range(70f, 90f);
                }
                else if (ballManager.battingBallType == 4)
                {
                    flyingDistance = UnityEngine.Random.Range(120f, 140f);
                }

                break;
            case Status.OUT:
                if (ballManager.battingBallType == 1)
                {
                    flyingDistance = UnityEngine.Random.Range(MEET_RANGE_Z, 15f);
                    // A bunt grounder rolls a short 4 to 8 distance and is never turned into a
                    // double play; otherwise a grounder with a runner at index 1 and at most one
                    // out becomes DOUBLE_PLAY.
                    if (isBuntMeet)
                    {//バントなら
                        flyingDistance = UnityEngine.Random.Range(4f, 8f);
                    }
                    else if (systemManager.runner[1] != null && systemManager.outCount <= 1)
                    {//走者一塁でアウト0～2でゴロ
                        battingResult = Status.DOUBLE_PLAY;
                    }
                }
                else if (ballManager.battingBallType == 2)
                {
                    flyingDistance = UnityEngine.Random.Range(20f, 80f);
                    // A fly of at least 60 with a runner at index 3 and at most one out becomes
                    // SPACRIFICE_FLY: a roll of 65 qualifies, while 55 stays OUT.
                    if (systemManager.runner[3] != null && 60f <= flyingDistance && systemManager.outCount <= 1)
                    {//3塁に人がいたら
                        battingResult = Status.SPACRIFICE_FLY;//犠牲フライになる可能性あり
                    }
                }
                else if (ballManager.battingBallType == 3)
                {
                    flyingDistance = UnityEngine.Random.Range(40f, 50f);
                }
                break;
            case Status.HIT:
                if (ballManager.battingBallType == 1)
                {
                    flyingDistance = UnityEngine.Random.Range(20f, 30f);
                }
                else if (ballManager.battingBallType == 3)
                {
                    flyingDistance = UnityEngine.Random.Range(50f, 70f);
                }
                else if (ballManager.battingBallType == 4)
                {
                    flyingDistance = UnityEngine.Random.Range(50f, 70f);
                }
                break;
            case Status.TWO_BASE_HIT:
                if (ballManager.battingBallType == 1)
                {
                    flyingDistance = UnityEngine.Random.Range(20f, 30f);
                }
                else if (ballManager.battingBallType == 3)
                {
                    flyingDistance = UnityEngine.Random.Range(85f, 100f);
                }
                else if (ballManager.battingBallType == 4)
                {
                    flyingDistance = UnityEngine.Random.Range(85f, 100f);
                }
                break;
            case Status.THREE_BASE_HIT:
                if (ballManager.battingBallType == 1)//ゴロ
                {
                    flyingDistance = UnityEngine.Random.Range(20f, 30f);//でも長打
                }
                else if (ballManager.battingBallType == 3)//ライナー
                {
                    flyingDistance = UnityEngine.Random.Range(85f, 100f);

                }
                else if (ballManager.battingBallType == 4)//フライ
                {                    
                    flyingDistance = UnityEngine.Random.Range(85f, 100f);

                }
                break;
            case Status.HOMERUN:
                // Home runs land 120 to 140 out, which CameraManager's 120 threshold for type 4
                // always meets.
                flyingDistance = UnityEngine.Random.Range(120f, 140f);
                break;
        }
        // The cast truncates, so 87.9 shows as 87.
        flyingDistanceResultText.text = "" + (int)flyingDistance;//とりあえず

        //結果に応じて角度と高さを変更
        ballManager.battingGoalPos = new Vector3(Mathf.Cos(battingAngle * Mathf.Deg2Rad), 0, Mathf.Sin(battingAngle * Mathf.Deg2Rad)) * flyingDistance + new Vector3(0, 0, BallManager.HOMEBASE_POSZ);
        // Multiplier from start-to-goal distance to peak height; it stays 1.0 only when a type 2
        // ball has a result outside its list, or when a grounder falls to the default case.
        float battingHeightParameterRatio = 1.0f;//速度決めるときと高さを決めるときの速度の比率をとる用

        switch (ballManager.battingBallType)
        {
            case 1://ゴロ
                // Grounders keep the arc low (0.05 to 0.1). The DOUBLE_PLAY case is needed because
                // the OUT branch above may already have rewritten the result.
                switch (battingResult)
                {
                    case Status.FOUL:
                        battingHeightParameterRatio = 0.1f;
                        ballManager.battingBallSpeed = 15f;
                        break;
                    case Status.OUT:
                        battingHeightParameterRatio = 0.1f;
                        // Out-grounder speed scales with distance: 12 units gives a speed of 18.
                        ballManager.battingBallSpeed = flyingDistance * 1.5f;
                        break;
                    case Status.HIT:
                        battingHeightParameterRatio = 0.08f;
                        ballManager.battingBallSpeed = 35f;
                        break;
                    case Status.TWO_BASE_HIT:
                        battingHeightParameterRatio = 0.06f;
                        ballManager.battingBallSpeed = 40f;
                        break;
                    case Status.THREE_BASE_HIT:
                        battingHeightParameterRatio = 0.05f;
                        ballManager.battingBallSpeed = 40f;
                        break;
                    case Status.DOUBLE_PLAY:
                        battingHeightParameterRatio = 0.1f;
                        ballManager.battingBallSpeed = flyingDistance * 1.5f;
                        break;
                    default:
                        Debug.Log("無効");
                        break;
                }
                break;
            case 2://フライ
                // Type 2 is drawn only for fouls and outs, and an out can become SPACRIFICE_FLY;
                // flies of 60 or more get ratio 1.2 and shorter ones 1.6, so a 40-unit fly peaks
                // near 64 if the ball starts near home.
                if (battingResult == Status.FOUL || battingResult == Status.OUT || battingResult == Status.INFIELD_HIT || battingResult == Status.SPACRIFICE_FLY)
                {//フライがヒットはありえないけど一応
                    battingHeightParameterRatio = 60f <= flyingDistance ? 1.2f : 1.6f;//真ん中行ったら
                    ballManager.battingBallSpeed = flyingDistance * 0.4f;
                }
                else
                {
                    ballManager.battingBallSpeed = flyingDistance * 0.4f;
                    Debug.Log("無効");
                }
                break;
            case 3://ライナーの時
                battingHeightParameterRatio = 0.125f;
                // Example: a 60-unit liner flies at speed 39 and peaks at about 7.5 if the ball
                // starts near home.
                ballManager.battingBallSpeed = flyingDistance * 0.65f;
                break;
            case 4://ホームラン
                battingHeightParameterRatio = 0.4f;
                // Type 4 uses a fixed speed of 30 and ratio 0.4 whatever the result.
                ballManager.battingBallSpeed = 30f;
                break;
        }
        // Height uses the straight-line distance from the ball's current position rather than
        // flyingDistance, so it includes the ball's own height and any offset from home.
        battingHeight = Vector3.Distance(ballManager.ball.transform.position, ballManager.battingGoalPos) * battingHeightParameterRatio;

        ballManager.battingStartPos = ballManager.ball.transform.position;
        ballManager.battingTargetOriginalPos = new Vector3(ballManager.battingGoalPos.x, battingHeight, ballManager.battingGoalPos.z);
        // Vector3 is a value type, so the working target starts as a copy and changing it leaves
        // battingTargetOriginalPos intact.
        ballManager.battingTargetPos = ballManager.battingTargetOriginalPos;
        // Called last because it may still change battingResult, then shows it and starts the
        // flight.
        ResultRevisionByRunnerRun();//走者の走力によって、結果を修正。
    }

    /// <summary>
    /// For HIT, TWO_BASE_HIT and THREE_BASE_HIT, rolls each occupied runner index from 2 down to 0
    /// for a bonus (+1), a penalty (−1) or neither, and writes the values to
    /// systemManager.runnerBonus. Each value is capped by the limit set by higher indices, then
    /// battingResult is shifted by runnerBonus[0]. Every result then goes to the UI as an integer
    /// and the flight starts.
    /// </summary>
    private void ResultRevisionByRunnerRun()
    {
        // Fresh arrays on each call; index 3 starts at 1 and is never rolled here, and limits
        // start at 1, so a bonus of 1 passes unless a higher index lowers it.
        systemManager.runnerBonus = new int[] { 0, 0, 0, 1 };//1,2,3.バッターランナー
        systemManager.runnerBonusLimit = new int[] { 1, 1, 1, 1 };//1,2,3.バッターランナー
        if (battingResult == Status.HIT || battingResult == Status.TWO_BASE_HIT || battingResult == Status.THREE_BASE_HIT)
        {
            for (int i = 2; i >= 0; i--)
            {
                // Unity objects convert to bool, so only runners present at indices 0 to 2 are
                // rolled, highest index first.
                if (systemManager.runner[i])
                {
                    int dice = UnityEngine.Random.Range(1, 101);//1～100まで
                    int bonusProbability = 0;
                    int penaltyProbability = 0;
                    float value = 0f;
                    // Runner Run plus Steal against half the pitcher's control plus power.
                    // Example: value 30 is in the up-to-40 band, 35 and 3, so dice 1 to 35 is a
                    // bonus, 36 to 38 the penalty band and 39 to 100 normal.
                    value = systemManager.runner[i].Run + systemManager.runner[i].Steal - (pitcherInfo.npcPitcher.control + pitcherInfo.npcPitcher.power) / 2;
                    if (value <= -80)
                    {
                        bonusProbability = 4;
                        penaltyProbability = 30;
                    }
                    else if (value <= -60)
                    {
                        bonusProbability = 7;
                        penaltyProbability = 35;
                    }
                    else if (value <= -40)
                    {
                        bonusProbability = 10;
                        penaltyProbability = 20;
                    }
                    else if (value <= -20)
                    {
                        bonusProbability = 15;
                        penaltyProbability = 15;
                    }
                    else if (value <= -1)
                    {
                        bonusProbability = 20;
                        penaltyProbability = 10;
                    }
                    else if (value == 0)
                    {
                        bonusProbability = 25;
                        penaltyProbability = 5;
                    }
                    else if (value <= 20)
                    {
                        bonusProbability = 30;
                        penaltyProbability = 3;
                    }
                    else if (value <= 40)
                    {
                        bonusProbability = 35;
                        penaltyProbability = 3;
                    }
                    else if (value <= 60)
                    {
                        bonusProbability = 40;
                        penaltyProbability = 2;
                    }
                    else if (value <= 80)
                    {
                        bonusProbability = 45;
                        penaltyProbability = 2;
                    }
                    else
                    {
                        bonusProbability = 50;
                        penaltyProbability = 1;
                    }
                    if (dice <= bonusProbability)
                    {
                        // A three-base hit takes no bonus; the slot keeps 0 from the fresh array
                        // and its label is not written.
                        if (battingResult != Status.THREE_BASE_HIT)
                        {
                            systemManager.runnerBonus[i] = 1;

                            switch (i)
                            {
                                case 0:
                                    uiManager.baseRunningResultText0.text = "ボーナス";
                                    break;
                                case 1:
                                    uiManager.baseRunningResultText1.text = "ボーナス";
                                    break;
                                case 2:
                                    uiManager.baseRunningResultText2.text = "ボーナス";
                                    break;
                            }

                        }
                    }
                    else if (dice <= bonusProbability + penaltyProbability)
                    {
                        // A single takes no penalty and counts as normal instead.
                        if (battingResult != Status.HIT)
                        {
                            systemManager.runnerBonus[i] = -1;
                            switch (i)
                            {
                                case 0:
                                    uiManager.baseRunningResultText0.text = "ペナルティ";
                                    break;
                                case 1:
                                    uiManager.baseRunningResultText1.text = "ペナルティ";
                                    break;
                                case 2:
                                    uiManager.baseRunningResultText2.text = "ペナルティ";
                                    break;
                            }
                        }
                        else
                        {
                            systemManager.runnerBonus[i] = 0;
                            switch (i)
                            {
                                case 0:
                                    uiManager.baseRunningResultText0.text = "ノーマル";
                                    break;
                                case 1:
                                    uiManager.baseRunningResultText1.text = "ノーマル";
                                    break;
                                case 2:
                                    uiManager.baseRunningResultText2.text = "ノーマル";
                                    break;
                            }
                        }
                    }
                    else
                    {
                        systemManager.runnerBonus[i] = 0;
                        switch (i)
                        {
                            case 0:
                                uiManager.baseRunningResultText0.text = "ノーマル";
                                break;
                            case 1:
                                uiManager.baseRunningResultText1.text = "ノーマル";
                                break;
                            case 2:
                                uiManager.baseRunningResultText2.text = "ノーマル";
                                break;
                        }
                    }

                    // With a single or a three-base hit, index 0 is pinned to 0, so
                    // runnerBonus[0], and with it the final shift, can be nonzero only for
                    // TWO_BASE_HIT.
                    if(battingResult == Status.THREE_BASE_HIT || battingResult == Status.HIT)
                    {//三塁打か単打でランナーが1塁なら固定
                        if (i == 0)
                        {
                            systemManager.runnerBonus[i] = 0;
                        }
                    }

                    // The cap only lowers: with limit 0, a bonus of 1 becomes 0, while a −1 stays.
                    if (systemManager.runnerBonusLimit[i] < systemManager.runnerBonus[i])
                    {//もしランナーが1塁でボーナスが2の場合、未ボーナスの制限を超えた時
                        systemManager.runnerBonus[i] = systemManager.runnerBonusLimit[i];
                    }
                    //ボーナスがそれだけ減らせるかの判断

                    for (int k = 1; i >= k; k++)
                    {
                        // Each processed index i sets every lower index's limit to its own bonus
                        // plus k−1: i = 2 gives limit[1] = bonus[2] and limit[0] = bonus[2] + 1,
                        // and a later i = 1 overwrites limit[0] with bonus[1]. Because the loop
                        // runs downward, a bonus[2] of −1 caps index 1 at −1.
                        systemManager.runnerBonusLimit[i - k] = systemManager.runnerBonus[i] + k - 1;

                    }

                    //ボーナスを決めた後、2,3塁ランナー用の未ボーナス修正値をとる。
                }
            }

            //打席の結果も修正で塁が進む1はシングルヒット、2は2塁打
            //どの塁がホームになるかという件については、ベースランニング結果関数内にて、変更値が2以上、ベース数を超えたら進行なしにしている。
            //打席の結果が@になったことだけでは、シングル、2塁打が、特定できないため
            battingResult = battingResult + systemManager.runnerBonus[0];
            // The shift above relies on the three hits being consecutive: TWO_BASE_HIT (4) with
            // runnerBonus[0] = 1 becomes THREE_BASE_HIT (5), and with −1 it becomes HIT (3).
            uiManager.BattingResultText((int)battingResult);
        }
        else {
            uiManager.BattingResultText((int)battingResult);
        }
        // Reached on every path through the chain, after the result text is sent.
        FromPitchingMoveToBattingMove();
    }
    /// <summary>
    /// Hands control from the pitch to the batted-ball flight: BallManager stops the pitch movement
    /// and starts the batting movement, and CameraManager starts following the ball.
    /// </summary>
    private void FromPitchingMoveToBattingMove()
    {
        ballManager.isPitchingMove = false;
        ballManager.isBattingMove = true;
        cameraManager.isCameraMove = true;
    }
    /// <summary>
    /// Handles a taken pitch by filling four result texts; it does not set battingResult or start a
    /// ball flight.
    /// </summary>
    public void NoSwing()
    {
        horizontalResultText.text = "見逃し";
        verticalResultText.text = "見逃し";
        flyingDistanceResultText.text = "見逃し";
        meetResultText.text = "見逃し";
    }
}

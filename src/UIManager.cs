/*
 * Drives the batting screen's HUD: count lamps, result text and logo, hit and logo sounds, timing
 * hints, steal and bunt toggles, and a time-out pause. Results are shown in two steps.
 * BattingResultText sets the text and sprite, reserves two sound names through SetHitAndLogoSE and
 * plays the bat sound at once; BattingResultLogoON later plays the logo sound at most once and
 * fires the logo animation. The steal and bunt toggles write flags on SystemManager while no ball
 * is moving and the pitch is not done. OpenTimePanel stops scaled time and CloseTimePanel restarts
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// These managers supply the bunt result, ball movement, pitch completion, runners and out
    /// count read here; SystemManager's steal and bunt flags are also written here.
    /// </summary>
    [SerializeField]
    private BattingResultManager battingResultManager;

    [SerializeField]
    private ControlManager controlManager;

    [SerializeField]
    private BallManager ballManager;

    [SerializeField]
    private SystemManager systemManager;

    //塁と出塁ランナーの表示する画像格納用
    private Image ballCount1Image;
    private Image ballCount2Image;
    private Image ballCount3Image;
    private Image strikeCount1Image;
    private Image strikeCount2Image;
    private Image outCount1Image;
    private Image outCount2Image;

    // 打撃結果テキストテキストbox
    public Text battingResultText;

    //タイミングテキスト
    public Text timingHintText;

    //ピッチャー投げ済みUI
    public GameObject pitchingBallPanel;
    public Text pitchingBallText;

    // 盗塁結果テキスト
    public Text stealResultText1_2;
    public Text stealResultText2_3;

    public Text batterNameText;
    public Text pitcherNameText;

    //スキル表示
    public PlayerView skillInfoPanel;

    // ベースランニング結果テキスト
    public Text baseRunningResultText0;
    public Text baseRunningResultText1;
    public Text baseRunningResultText2;

    //打撃結果ロゴ
    public bool logoDispFlg;                 //ロゴの表示が完了しているかどうかのフラグ

    //デバッグ用
    public E_BallResult isResult = E_BallResult.NONE;

    // 得点テキスト
    public Text scoreText;

    //ヒットSE予約文字列
    public string hitSE = string.Empty;

    //ロゴSE予約文字列
    public string logoSE = string.Empty;

    //盗塁ボタン
    public GameObject stealButton;

    //盗塁ボタンテキスト
    public Text stealButtonText;

    //盗塁成功ステマアイコン
    public GameObject stealSuccessIcon1_2;
    public GameObject stealSuccessIcon2_3;

    //バントボタン
    public GameObject buntButton;

    //バントボタンテキスト
    public Text buntButtonText;

    //バント表現
    public GameObject buntObj;

    //バント表現（向き）
    public GameObject buntDirectionObj;

    //タイム
    public bool timeFlg;

    /// <summary>
    /// Found by name in Awake; both logos are parented to it and the time panel is searched among
    /// its children.
    /// </summary>
    private GameObject canvas;
    /// <summary>
    /// The last result code given to BattingResultText, used by BattingResultLogoON to pick the
    /// animation trigger.
    /// </summary>
    private int battingResultLogo;
    private int stealCountOld;

    [SerializeField]
    public GameObject[] strikeSignal = new GameObject[2];
    /// <summary>
    /// The lamp arrays are used with SignalOn and SignalOff; as public serialized fields, the sizes
    /// set here are replaced by whatever the Inspector holds.
    /// </summary>
    public GameObject[] ballSignal = new GameObject[3];
    public GameObject[] outSignal = new GameObject[2];
    public GameObject[] runnerSignal = new GameObject[3];

    /// <summary>
    /// Both the result logo and the steal logo are made from this prefab, so it needs an Image plus
    /// an Animator with PopUp and HomeRun triggers.
    /// </summary>
    public GameObject resultLogoPrefab;

    //盗塁結果のロゴ
    public GameObject stealLogoPrefab;

    //結果ロゴ
    private GameObject resultLogo;

    //盗塁ロゴ
    private GameObject stealLogo;

    public Sprite foulSprite;
    public Sprite buntSuccessSprite;
    public Sprite buntMissSprite;
    public Sprite outSprite;
    public Sprite hitSprite;
    public Sprite twobaseSprite;
    public Sprite threebaseSprite;
    public Sprite homerunSprite;
    public Sprite strikeSprite;
    public Sprite ballSprite;
    public Sprite fourBallSprite;
    public Sprite strikeOutSprite;
    public Sprite flySprite;
    public Sprite doublePlaySprite;
    public Sprite infieldHitSprite;
    public Sprite doublePlayBreakSprite;

    public Sprite stealSuccessSprite;
    public Sprite stealFailedSprite;

    public enum E_BallResult
    {
        NONE,       // １．何もなし
        STRIKE,     // ２．ストライク
        BALL,       // ３．ボール
        HIT1,       // ４．ヒット
        HIT2,       // ５．二塁打
        HIT3,       // ６．三塁打
        HOMERUN,    // ７．ホームラン
        FOUL,       // ８．ファール
        OUT,        // ９．アウト
        OTHER       // １０．その他結果
    };


    void Awake()
    {
        // Requires an active object named Canvas when the scene starts; every logo and the time
        // panel depend on it.
        canvas = GameObject.Find("Canvas");
    }


    // Use this for initialization
    void Start()
    {
        AudioManager.Instance.PlayBGM("shiai_BGM_20150525", 3.0f);
    }

    // ランプの点灯
    public void SignalOn(GameObject[] array, int count)
    {
        // Lights the first count lamps, capped at the array length, and never turns any off. Count
        // 2 on three ball lamps enables entries 0 and 1, and count 0 or less enables none, so call
        // SignalOff first when a count goes down.
        for (int i = 0; i < array.Length && i < count; i++)
        {
            array[i].GetComponent<Image>().enabled = true;
        }
    }

    // ランプの消灯
    public void SignalOff(GameObject[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i].GetComponent<Image>().enabled = false;
        }
    }

    // 打撃結果テキスト
    public void BattingResultText(int battingResult)
    {
        //前回の音を消す
        SetHitAndLogoSE(string.Empty, string.Empty);

        //ロゴ格納用
        logoDispFlg = false;
        // Kept for BattingResultLogoON, which runs later.
        battingResultLogo = battingResult;


        // The logo is created on demand and reused until BattingResultLogoOFF destroys it; the
        // next call then builds a new one.
        if (resultLogo == null)
        {
            resultLogo = Instantiate(resultLogoPrefab);
            resultLogo.transform.SetParent(canvas.transform, false);
        }

        //盗塁結果
        if(stealLogo == null)
        {
            // SetParent below keeps local values, so the steal logo ends up 225 units above the
            // canvas origin.
            var pos = new Vector3(0f, 225f, 0f);
            var rot = new Quaternion(0f, 0f, 0f, 0f);
            // The steal logo is created only here, so StealResultLogoOn needs a BattingResultText
            // call first, and again after StealResultLogoOff.
            stealLogo = Instantiate(resultLogoPrefab,pos,rot)as GameObject;
            stealLogo.transform.SetParent(canvas.transform, false);
        }

        // ファール
        switch (battingResult)
        {
            // A code that matches no case leaves the text and sprite of the previous result and,
            // since both sound names were just cleared, plays nothing.
            case (int)BattingResultManager.Status.FOUL:
                battingResultText.text = "ファール";
                SetHitAndLogoSE("bat_nibui", "foul");
                resultLogo.GetComponent<Image>().sprite = foulSprite;
                break;

            case (int)BattingResultManager.Status.OUT:
                // OUT is shared by a plain out and a bunt; isBuntMeet picks the bunt branch and
                // isBuntSuccess picks its sprite.
                if (battingResultManager.isBuntMeet)
                {
                    if (battingResultManager.isBuntSuccess)
                    {
                        battingResultText.text = "バント成功";
                        SetHitAndLogoSE("bat_nibui", "hit");
                        resultLogo.GetComponent<Image>().sprite = buntSuccessSprite;
                    }
                    else
                    {
                        battingResultText.text = "バント失敗";
                        // A failed bunt has no bat sound, only the out logo sound.
                        SetHitAndLogoSE(string.Empty, "out");
                        resultLogo.GetComponent<Image>().sprite = buntMissSprite;
                    }
                }
                else
                {
                    battingResultText.text = "アウト";
                    SetHitAndLogoSE("bat_nibui", "out");
                    resultLogo.GetComponent<Image>().sprite = outSprite;
                }
                break;

            case (int)BattingResultManager.Status.HIT:
                battingResultText.text = "ヒット";
                SetHitAndLogoSE("bat_nibui", "hit");
                resultLogo.GetComponent<Image>().sprite = hitSprite;
                break;
            case (int)BattingResultManager.Status.TWO_BASE_HIT:
                battingResultText.text = "二塁打";
                SetHitAndLogoSE("bat_kaion", "2base");
                resultLogo.GetComponent<Image>().sprite = twobaseSprite;
                break;

            case (int)BattingResultManager.Status.THREE_BASE_HIT:
                battingResultText.text = "三塁打";
                SetHitAndLogoSE("bat_kaion", "3base");
                resultLogo.GetComponent<Image>().sprite = threebaseSprite;
                break;

            case (int)BattingResultManager.Status.HOMERUN:
                battingResultText.text = "ホームラン";
                // A home run reuses the 3base logo sound; what sets it apart is the HomeRun
                // animation trigger chosen later.
                SetHitAndLogoSE("bat_kaion", "3base");
                resultLogo.GetComponent<Image>().sprite = homerunSprite;

                break;

                // ストライク
            case (int)BattingResultManager.Status.STRIKE:
                battingResultText.text = "ストライク";
                // Strike, four balls and strikeout also reserve no bat sound, so only their logo
                // sound plays.
                SetHitAndLogoSE(string.Empty, "strike");
                resultLogo.GetComponent<Image>().sprite = strikeSprite;
                break;

                // ボール
            case (int)BattingResultManager.Status.BALL:
                battingResultText.text = "ボール";
                SetHitAndLogoSE("bat_nibui", "ball");
                resultLogo.GetComponent<Image>().sprite = ballSprite;
                break;

                // フォアボール
            case (int)BattingResultManager.Status.FOUR_BALLS:
                battingResultText.text = "フォアボール";
                SetHitAndLogoSE(string.Empty, "hit");
                resultLogo.GetComponent<Image>().sprite = fourBallSprite;
                break;

                // 三振アウト
            case (int)BattingResultManager.Status.STRIKEOUT:
                battingResultText.text = "三振アウト";
                SetHitAndLogoSE(string.Empty, "out");
                resultLogo.GetComponent<Image>().sprite = strikeOutSprite;
                break;

                // 犠牲フライ
            case (int)BattingResultManager.Status.SPACRIFICE_FLY:
                battingResultText.text = "犠牲フライ";
                SetHitAndLogoSE("bat_nibui", "out");
                resultLogo.GetComponent<Image>().sprite = flySprite;
                break;

                // ダブルプレー
            case (int)BattingResultManager.Status.DOUBLE_PLAY:
                battingResultText.text = "ダブルプレイ";
                SetHitAndLogoSE("bat_nibui", "out");
                resultLogo.GetComponent<Image>().sprite = doublePlaySprite;
                break;

                // 内野安打
            case (int)BattingResultManager.Status.INFIELD_HIT:
                battingResultText.text = "内野安打";
                SetHitAndLogoSE("bat_nibui", "hit");
                resultLogo.GetComponent<Image>().sprite = infieldHitSprite;
                break;

            case (int)BattingResultManager.Status.DOUBLE_PLAY_COLLAPSE:
                battingResultText.text = "ゲッツー崩れ";
                SetHitAndLogoSE("bat_nibui", "hit");
                resultLogo.GetComponent<Image>().sprite = doublePlayBreakSprite;
                break;

        }

        // Only the bat sound is played now; the logo sound waits in logoSE for
        // BattingResultLogoON.
        if (hitSE != string.Empty)
        {
            AudioManager.Instance.PlaySE(hitSE, 0f);
            Debug.Log(hitSE);
        }
    }


    // タイミングの結果
    public void TimingHintText(int timingResult)
    {
        // 1 clears the hint, 2 and 3 set their text and play the swing sound, and any other value
        // leaves the previous hint.
        switch (timingResult)
        {

            // 普通
            case 1:
                timingHintText.text = string.Empty;
                break;

            // 早い
            case 2:
                timingHintText.text = "早い!";
                AudioManager.Instance.PlaySE("swing", 0.1f);
                Debug.Log("早い");
                break;

            // 遅い
            case 3:
                timingHintText.text = "遅い!";
                AudioManager.Instance.PlaySE("swing", 0.1f);
                break;

        }

    }

    //盗塁選択
    public void Steal()
    {
        // The nested checks act as one AND: the toggle changes only while the ball manager reports
        // no batting or pitching movement and the pitch is not done.
        if (!this.ballManager.isBattingMove)
        {
            if (!this.ballManager.isPitchingMove)
            {
                if (!this.controlManager.isPitchingDone)
                {
                    if (this.systemManager.stealTrigger == false)
                    {
                        systemManager.stealTrigger = true;
                        stealButtonText.text = "盗塁 ON";
                        // Half alpha marks the ON state; the OFF branch and StealOFF restore full
                        // alpha.
                        stealButton.GetComponent<Image>().color = new Vector4(1.0f, 1.0f, 1.0f, 0.5f);
                    }
                    else
                    {
                        systemManager.stealTrigger = false;
                        stealButtonText.text = "盗塁 OFF";
                        stealButton.GetComponent<Image>().color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the steal button, then shows it again if a steal is possible. With runner[3] set, it
    /// shows only when runner[1] is set and runner[2] is empty, so slots 1 and 3 show it but slots
    /// 2 and 3 do not. With runner[3] empty, any runner in slot 1 or 2 shows it.
    /// </summary>
    public void StealButton()
    {
        stealButton.GetComponent<Image>().enabled = false;
        stealButtonText.enabled = false;

        if (systemManager.runner[3] != null)
        {
            if (systemManager.runner[1] != null && systemManager.runner[2] == null)
            {
                stealButton.GetComponent<Image>().enabled = true;
                stealButtonText.enabled = true;
            }
        }
        else
        {
            for (int runner = 2; runner >= 1; runner--)
            {
                if (systemManager.runner[runner] != null)
                {
                    stealButton.GetComponent<Image>().enabled = true;
                    stealButtonText.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Resets the steal flag without the movement and pitch checks that Steal uses.
    /// </summary>
    public void StealOFF()
    {
        systemManager.stealTrigger = false;
        stealButton.GetComponent<Image>().color = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
        stealButtonText.text = "盗塁 OFF";
    }

    //バント選択
    public void Bunt()
    {
        // Same checks as Steal, but only the text changes; the button colour stays.
        if (!this.ballManager.isBattingMove)
        {
            if (!this.ballManager.isPitchingMove)
            {
                if (!this.controlManager.isPitchingDone)
                {
                    if (this.systemManager.isBunt == false)
                    {
                        systemManager.isBunt = true;
                        buntButtonText.text = "バント ON";
                    }
                    else
                    {
                        systemManager.isBunt = false;
                        buntButtonText.text = "バント OFF";
                    }
                }
            }
        }
    }

    public void BuntOFF()
    {
        systemManager.isBunt = false;
        buntButtonText.text = "バント OFF";
    }

    /// <summary>
    /// Shown when any of runner slots 1 to 3 is set and there is at most one out: a runner in slot
    /// 2 with one out shows it, and with two outs hides it.
    /// </summary>
    public void BuntButton()
    {
        buntButton.GetComponent<Image>().enabled = false;
        buntButtonText.enabled = false;

        for (int runner = 3; runner >= 1; runner--)
        {
            if (systemManager.runner[runner] != null && systemManager.outCount <= 1)
            {
                buntButton.GetComponent<Image>().enabled = true;
                buntButtonText.enabled = true;
            }
        }
    }

    // 打撃結果テキスト、不透明化
    public void BattingResultTextON()
    {
        // Only alpha changes, so the colour set elsewhere is kept.
        battingResultText.color = (new Vector4(battingResultText.color.r, battingResultText.color.g, battingResultText.color.b, 1.0f));
    }

    // 打撃結果テキスト、透明化
    public void BattingResultTextOFF()
    {
        battingResultText.color = (new Vector4(battingResultText.color.r, battingResultText.color.g, battingResultText.color.b, 0.0f));
    }

    // タイミングテキスト、不透明化
    public void timingHintTextON()
    {
        timingHintText.color = (new Vector4(timingHintText.color.r, timingHintText.color.g, timingHintText.color.b, 1.0f));
    }

    // タイミングテキスト、透明化
    public void TimingResultTTextOFF()
    {
        timingHintText.color = (new Vector4(timingHintText.color.r, timingHintText.color.g, timingHintText.color.b, 0.0f));
    }

    //投球済みUIのオン
    public void pitchingBallON()
    {
        pitchingBallPanel.GetComponent<Image>().enabled = true;
        pitchingBallText.enabled = true;
    }

    //投球済みUIのオフ
    public void pitchingBallOFF()
    {
        pitchingBallPanel.GetComponent<Image>().enabled = false;

        pitchingBallText.enabled = false;
    }

    // 打撃結果ロゴだし
    public void BattingResultLogoON()
    {
        //音
        if (logoSE != string.Empty && !logoDispFlg)
        {
            AudioManager.Instance.PlaySE(logoSE, 0f);
        }

        // Clears the reservation, so a later call plays no sound until a new result is set.
        SetHitAndLogoSE(string.Empty, string.Empty);

        logoDispFlg = true;

        // A home run uses its own animation trigger; every other result uses "PopUp".
        if (battingResultLogo == (int)BattingResultManager.Status.HOMERUN)
        {
            // resultLogo must still exist here: after BattingResultLogoOFF, BattingResultText has
            // to run again before this.
            resultLogo.GetComponent<Animator>().SetTrigger("HomeRun");
        }
        else
        {
            resultLogo.GetComponent<Animator>().SetTrigger("PopUp");
        }
    }
    // 打撃結果ロゴ消し
    public void BattingResultLogoOFF()
    {
        // Unity's null check is false for a destroyed object, so a second call does nothing, and
        // the next BattingResultText rebuilds the logo.
        if (resultLogo != null)
        {
            Destroy(resultLogo);
        }
    }

    //盗塁結果ロゴ出す
    public void StealResultLogoOn(Sprite image)
    {
        // stealLogo must exist here; it is created only by BattingResultText and destroyed by
        // StealResultLogoOff.
        stealLogo.GetComponent<Image>().sprite = image;
        stealLogo.GetComponent<Animator>().SetTrigger("PopUp");
    }

    //盗塁結果ロゴ消し
    public void StealResultLogoOff()
    {
        if (stealLogo != null)
        {
            Destroy(stealLogo);
        }
    }

    public void OpenTimePanel()
    {
        // A time-out is refused once the pitch is done. Time.timeScale 0 freezes everything that
        // runs on scaled time.
        if (!controlManager.isPitchingDone)
        {
            timeFlg = true;
            Time.timeScale = 0f;
            // Looks only at direct children of Canvas and activates every one named
            // TimeDetailPanel.
            foreach (Transform n in canvas.transform)
            {
                if (n.gameObject.name == "TimeDetailPanel")
                {
                    GameObject timeDetailPanel = n.gameObject;
                    timeDetailPanel.SetActive(true);
                }
            }
        }
    }

    public void CloseTimePanel()
    {
        foreach (Transform n in canvas.transform)
        {
            if (n.gameObject.name == "TimeDetailPanel")
            {
                n.gameObject.SetActive(false);
            }
        }
        // Scale is restored before the Invoke, since Invoke counts scaled time and would not fire
        // at scale 0; timeFlg then clears 0.1 seconds later.
        Time.timeScale = 1.0f;
        Invoke("pitchingDone", 0.1f);
    }

    /// <summary>
    /// Called by name from CloseTimePanel's Invoke, so renaming it stops timeFlg from being reset.
    /// </summary>
    public void pitchingDone()
    {
        timeFlg = false;
    }

    //ヒットとロゴのSEを予約する
    public void SetHitAndLogoSE(string hit, string logo)
    {
        // An empty name means no sound; both play sites compare against string.Empty.
        hitSE = hit;
        logoSE = logo;
    }

}

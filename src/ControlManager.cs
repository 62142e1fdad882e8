/*
 * Runs one at-bat's input from the start screen through the pitch to the swing or bunt, and draws
 * the bunt guide every frame. Start shows the versus panel, fills its player images, and schedules
 * PlayBall after three seconds, which destroys that panel and the play-ball panel. Update then
 * acts as a small state machine on isPitchingDone and isBattingDone. A tap accepted by
 * SystemManager.battingBase starts the pitcher animation and the Pitching coroutine. Pitching sets
 * ballManager.isPitchingMove, which opens swing input. In bunt mode, a drag moves the clamped bunt
 * target instead, and BattingResultManager.CalculateMeetLevel gets either the click point or the
 * bunt target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class ControlManager : MonoBehaviour
{
    /// <summary>
    /// buntStartPos holds the bunt target as it was when the current drag began; buntGoalPos is the
    /// clamped bunt target on the home-base plane. BuntReset puts both back at (0, 0.8,
    /// HOMEBASE_POSZ).
    /// </summary>
    [SerializeField] private Vector3 buntStartPos = new Vector3(0.0f, 0.8f, BallManager.HOMEBASE_POSZ);
    [SerializeField] private Vector3 buntGoalPos = new Vector3(0.0f, 0.8f, BallManager.HOMEBASE_POSZ);
    [SerializeField] private BallManager ballManager = default;
    [SerializeField] private BattingResultManager battingResultManager = default;
    [SerializeField] private BatterInfo batterInfo = default;
    [SerializeField] private SystemManager systemManager = default;
    [SerializeField] private UIManager uiManager = default;
    [SerializeField] private TeamMemberImage teamMemberImage = default;
    /// <summary>
    /// Phase flags that gate Update; they are set to true here. isBattingDone allows one swing per
    /// pitch, and isBuntDone allows one bunt contact check.
    /// </summary>
    public bool isBattingDone = default;
    public bool isPitchingDone = default;
    public bool isBuntDone = default;
    private Vector3 clickPos = default;
    public Vector3 meetPos = default;
    [SerializeField] private Vector3 clickPosition = default;
    private Vector3 buntSwipeStartPos = default;
    private Vector3 buntSwipeGoalPos = default;
    public GameObject versus = default;
    public GameObject playBallPanel;
    public GameObject tapToStart;
    public PlayerImage versusPitcherImage;
    public PlayerImage versusBatterImage;
    public bool isTapped = false;
    public GameObject timeButton;
    public ToggleGroup toggleGroup;
    public Toggle toggle;

    private void Start()
    {
        // Centres the versus panel so it is on screen until PlayBall destroys it.
        versus.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        Invoke("PlayBall", 3f);

        SetVersus();
    }

    private void Update()
    {
        // playBallPanel compares equal to null once Unity has destroyed it, so the tap prompt
        // stays off screen at y 1280 until the play-ball animation is over.
        if (playBallPanel != null) tapToStart.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 1280, 0);
        else tapToStart.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);


        // Waiting for a pitch: the intro panel is gone, no ball is moving, and no pitch has been
        // started yet.
        if (!playBallPanel && !ballManager.isBattingMove && !ballManager.isPitchingMove && !isPitchingDone)
        {
            if (Input.GetMouseButtonDown(0))
            {
                isTapped = true;
                // The tap counts only if battingBase.Tapped accepts it; a rejected tap clears
                // isTapped, so the next mouse-up does nothing, and it may instead start the
                // game-over coroutine.
                if (!SystemManager.battingBase.Tapped(systemManager))
                {
                    isTapped = false;
                    if (SystemManager.battingBase.IsGameOver(systemManager))
                    {
                        StartCoroutine(SystemManager.battingBase.GameOver(systemManager));
                    }
                }
            }
            if (Input.GetMouseButtonUp(0) && isTapped)
            {
                tapToStart.SetActive(false);
                // Clears the steal and base-running results left over from the previous play
                // before the new pitch.
                uiManager.stealResultText1_2.text = string.Empty;
                uiManager.stealResultText2_3.text = string.Empty;
                uiManager.baseRunningResultText0.text = string.Empty;
                uiManager.baseRunningResultText1.text = string.Empty;
                uiManager.baseRunningResultText2.text = string.Empty;
                uiManager.stealSuccessIcon1_2.GetComponent<Image>().enabled = false;
                uiManager.stealSuccessIcon2_3.GetComponent<Image>().enabled = false;
                // Returning here, or on the viewport check below, also skips the bunt guide layout
                // at the end of Update for this frame.
                if (uiManager.timeFlg)
                {
                    return;
                }
                // Taps in the bottom 10% or the top 16% of the viewport are ignored and do not
                // start a pitch.
                if (Camera.main.ScreenToViewportPoint(Input.mousePosition).y < 0.1f || Camera.main.ScreenToViewportPoint(Input.mousePosition).y > 0.84f) return;

                // Setting isPitchingDone first moves the next frames into the batting branch, even
                // though the Pitching coroutine only sets isPitchingMove one second later.
                isPitchingDone = true;
                ballManager.pitcher.GetComponent<Animator>().SetTrigger("pitchingThrow");
                StartCoroutine("Pitching");
            }
            else
            {
                // This else pairs with the mouse-up check, so it runs on every other frame of the
                // waiting phase, including the frame with the mouse-down.
                tapToStart.SetActive(true);
                timeButton.SetActive(true);
            }
        }
        else if (isPitchingDone && !isBattingDone)
        {
            timeButton.SetActive(false);
            // In bunt mode, dragging moves the bat target instead of swinging.
            if (systemManager.isBunt)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    uiManager.buntObj.GetComponent<Image>().enabled = true;
                    uiManager.buntDirectionObj.GetComponent<Image>().enabled = true;
                    // A new drag continues from the last target, not from the centre.
                    buntStartPos = buntGoalPos;
                    buntSwipeStartPos = Input.mousePosition;
                    // ScreenToWorldPoint reads z as the distance from the camera, so this depth
                    // puts the point on the home-base plane.
                    buntSwipeStartPos.z = BallManager.HOMEBASE_POSZ - Camera.main.transform.position.z;
                    buntSwipeStartPos = Camera.main.ScreenToWorldPoint(buntSwipeStartPos);
                }
                else if (Input.GetMouseButton(0))
                {
                    buntSwipeGoalPos = Input.mousePosition;
                    buntSwipeGoalPos.z = BallManager.HOMEBASE_POSZ - Camera.main.transform.position.z;
                    buntSwipeGoalPos = Camera.main.ScreenToWorldPoint(buntSwipeGoalPos);

                    // The target moves by the world-space drag delta. For example, start (0, 0.8)
                    // plus a delta of (0.5, -0.1) gives (0.5, 0.7), and the clamp below turns it
                    // into (0.3, 0.7).
                    buntGoalPos = buntStartPos + buntSwipeGoalPos - buntSwipeStartPos;

                    // The clamps keep the bunt target inside x -0.3..0.3 and y 0.4..1.2, the same
                    // box PitcherInfo uses for pitch targets.
                    if (0.3f < buntGoalPos.x) buntGoalPos = new Vector3(0.3f, buntGoalPos.y, buntGoalPos.z);
                    else if (buntGoalPos.x < -0.3f) buntGoalPos = new Vector3(-0.3f, buntGoalPos.y, buntGoalPos.z);

                    if (1.2f < buntGoalPos.y) buntGoalPos = new Vector3(buntGoalPos.x, 1.2f, buntGoalPos.z);
                    else if (buntGoalPos.y < 0.4f) buntGoalPos = new Vector3(buntGoalPos.x, 0.4f, buntGoalPos.z);


                    // Contact is checked once, when the ball first reaches or passes home-base z,
                    // and only while the button is held.
                    if (!isBuntDone)
                    {
                        if (ballManager.ball.transform.position.z <= BallManager.HOMEBASE_POSZ)
                        {
                            battingResultManager.CalculateMeetLevel(buntGoalPos, ballManager.ball.transform.position);
                            isBuntDone = true;
                        }
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    BuntObjOFF();
                }

                // Once the batted ball starts moving, the guide is hidden even if the button is
                // still held.
                if (ballManager.isBattingMove)
                {
                    BuntObjOFF();
                }

            }
            else
            {
                // Swing clicks are ignored until Pitching has set isPitchingMove.
                if (!ballManager.isPitchingMove) return;
                if (Input.GetMouseButtonDown(0))
                {
                    // The swing point is the click projected onto the home-base plane, and it is
                    // compared with the ball position at that same frame.
                    isBattingDone = true;
                    ballManager.batter.GetComponent<Animator>().SetTrigger("batSwing");
                    clickPos = Input.mousePosition;
                    clickPos.z = BallManager.HOMEBASE_POSZ - Camera.main.transform.position.z;
                    meetPos = Camera.main.ScreenToWorldPoint(clickPos);
                    battingResultManager.CalculateMeetLevel(meetPos, ballManager.ball.transform.position);
                }
            }
        }

        // Mirrors the bunt graphic for batters whose dominantBat is not RIGHT.
        int scaleX = (batterInfo.dominantBat == PlayerData.Dominant.RIGHT) ? 1 : -1;
        uiManager.buntObj.GetComponent<RectTransform>().localScale = new Vector3(scaleX, 1, 1);
        // Maps viewport coordinates to a 720x1280 canvas centred on zero (720*v - 360, 1280*v -
        // 640). The guide's x stays at the plate centre and its y follows the bunt target.
        uiManager.buntObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(720.0f * Camera.main.WorldToViewportPoint(new Vector3(0f, 0.8f, BallManager.HOMEBASE_POSZ)).x - 360.0f, 1280.0f * Camera.main.WorldToViewportPoint(buntGoalPos).y - 640.0f, 0);
        // The arrow follows the target's screen x and sits 30 units above the guide.
        uiManager.buntDirectionObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(720.0f * Camera.main.WorldToViewportPoint(buntGoalPos).x - 360.0f, uiManager.buntObj.GetComponent<RectTransform>().anchoredPosition.y + 30.0f, 0);
        // Tilts the arrow 45 degrees for every 122 canvas units of horizontal offset. For example,
        // an offset of +61 gives -22.5 degrees.
        uiManager.buntDirectionObj.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, -(uiManager.buntDirectionObj.GetComponent<RectTransform>().anchoredPosition.x - uiManager.buntObj.GetComponent<RectTransform>().anchoredPosition.x) * 45 / 122);
    }
    public void BuntReset()
    {
        buntStartPos = new Vector3(0.0f, 0.8f, BallManager.HOMEBASE_POSZ);
        buntGoalPos = new Vector3(0.0f, 0.8f, BallManager.HOMEBASE_POSZ);
    }

    public void BuntObjOFF()
    {
        uiManager.buntObj.GetComponent<Image>().enabled = false;
        uiManager.buntDirectionObj.GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// The one-second wait lets the pitcher's throw animation play before swing input opens.
    /// </summary>
    IEnumerator Pitching()
    {
        yield return new WaitForSeconds(1.0f);
        if (!systemManager.isBunt)
        {
            // In swing mode the batter's take-back animation starts; in bunt mode it is skipped.
            ballManager.batter.GetComponent<Animator>().SetTrigger("takeBack");
        }
        // Setting isPitchingMove opens swing input in Update.
        ballManager.isPitchingMove = true;
    }

    public void PlayBall()
    {
        Destroy(versus);
        playBallPanel.GetComponentInChildren<Animator>().SetTrigger("PlayBall");

        // The panel is destroyed after two seconds, which lets its PlayBall animation play; after
        // that, Update treats the intro as over.
        Destroy(playBallPanel, 2f);
    }

    public void SetVersus()
    {
        // Both images come from SystemManager.battingBase: the batter at index 0 and the current
        // pitcher.
        versusBatterImage.LoadByPlayer(SystemManager.battingBase.GetBatter(0).Player, 0);
        versusPitcherImage.LoadByPlayerId(SystemManager.battingBase.GetPitcher().player_id, 0);
    }
}

/*
 * Moves the ball through one pitch-and-bat cycle each frame. A pitch flies from the mound toward
 * home plate on a two-stage curve, and a batted ball bounces until it stops. The strike-zone and
 * aim markers are placed on a 720x1280 UI space from camera viewport coordinates. A pitch ends
 * when the ball passes z -21, which starts judging and BallisInCatcher; a batted ball ends through
 * PitchingStandByBefore. Both paths run Result and then, unless the game is over, PitchingStandBy,
 * which resets flags, animations and UI. isPitchingMove and isBattingMove choose which motion
 * Update applies, and this class only ever clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BallManager : MonoBehaviour
{
	/// <summary>
	/// Pitches start at z 0 and travel toward negative z, so home plate is 18 units from the mound.
	/// </summary>
	public const int HOMEBASE_POSZ = -18;   // ホームベースのZ座標

	[SerializeField]
		ControlManager controlManager;
	[SerializeField]
		BattingResultManager battingResultManager;
	[SerializeField]
		CameraManager cameraManager;
	[SerializeField]
		UIManager uiManager;
	[SerializeField]
		SystemManager systemManager;
	[SerializeField]
		PitcherInfo pitcherInfo;
	public float pitchingBallSpeed;
	public float battingBallSpeed;
	public GameObject ball;
	[SerializeField]
		Vector3 pitchingStartPos = new Vector3(0, 1.7f, 0);
	public Vector3 pitchingGoalPos = new Vector3(0, 0.5f, HOMEBASE_POSZ);
	[SerializeField]
		GameObject pitchingTargetPosObj;
	[SerializeField]
		GameObject strikeZoneObj;
	/// <summary>
	/// Centre of the strike zone; its height of 0.8 lies midway between the 0.5 and 1.1 edges used
	/// to size the zone.
	/// </summary>
	Vector3 strikeZonePos = new Vector3(0, 0.8f, HOMEBASE_POSZ);
	public Vector3 pitchingTargetOriginalPos;
	public Vector3 pitchingTargetPos;
	/// <summary>
	/// Moving aim point the ball chases while z is above -12; it drifts toward pitchingTargetPos.
	/// </summary>
	public Vector3 dropPitchingTargetPos;
	public Vector3 battingStartPos;
	public Vector3 battingGoalPos;
	public Vector3 battingTargetOriginalPos;
	public Vector3 battingTargetPos;
	public bool isPitchingMove = false;
	public bool isBattingMove = false;
	[SerializeField]
		Text breakingText;
	[SerializeField]
		bool breakingFlag;
	[SerializeField]
		Text speedChangeText;
	[SerializeField]
		bool speedChangeFlag;
	[SerializeField]
		GameObject battingLineObj;
	public int battingBallType;
	float ballRotation = 0;
	/// <summary>
	/// Number of ground contacts handled for the current batted ball; PitchingStandBy resets it to
	/// 0.
	/// </summary>
	public int boundTime;
	public LineRenderer battingBallline;
	Animator pitcherAnimator;
	Animator batterAnimator;
	public GameObject pitcher;
	public GameObject batter;
	/// <summary>
	/// Set once the pitch is within 0.5 of home plate in z; from then on the ball is hidden and
	/// flies straight. PitchingStandBy clears it.
	/// </summary>
	bool isReachForHomeBase = false;
	/// <summary>
	/// Steal count recorded at the last successful steal, compared with the current count to tell
	/// success from failure.
	/// </summary>
	int stealCountOld;

	void Start()
	{
		this.pitcherAnimator = this.pitcher.GetComponent<Animator>();
		this.batterAnimator = this.batter.GetComponent<Animator>();

		bool isDominantHandLeft = this.pitcherInfo.player.dominant_arm == PlayerData.Dominant.LEFT;
		if (isDominantHandLeft)
		{
			// A negative x scale mirrors the pitcher model for left-handed throwers.
			this.pitcherInfo.transform.localScale = new Vector3(-0.01f, 0.01f, 0.01f);
		}

		ball.transform.position = this.pitchingStartPos;
		// Sizes the strike-zone image by projecting its edges (x ±0.225 and y 0.5 to 1.1 at home
		// plate) to viewport fractions and scaling them by 720 and 1280, so it matches the camera
		// view.
		strikeZoneObj.GetComponent<RectTransform>().sizeDelta = new Vector2(720 * (Camera.main.WorldToViewportPoint(new Vector3(0.225f, 0.8f, HOMEBASE_POSZ)).x - Camera.main.WorldToViewportPoint(new Vector3(-0.225f, 0.8f, HOMEBASE_POSZ)).x), 1280 * (Camera.main.WorldToViewportPoint(new Vector3(0, 1.1f, HOMEBASE_POSZ)).y - Camera.main.WorldToViewportPoint(new Vector3(0, 0.5f, HOMEBASE_POSZ)).y));
		this.PitchingStandBy();
	}

	void Update()
	{
		// Repeated every frame so the zone keeps matching the projection while the camera moves.
		strikeZoneObj.GetComponent<RectTransform>().sizeDelta = new Vector2(720 * (Camera.main.WorldToViewportPoint(new Vector3(0.225f, 0.8f, HOMEBASE_POSZ)).x - Camera.main.WorldToViewportPoint(new Vector3(-0.225f, 0.8f, HOMEBASE_POSZ)).x), 1280 * (Camera.main.WorldToViewportPoint(new Vector3(0, 1.1f, HOMEBASE_POSZ)).y - Camera.main.WorldToViewportPoint(new Vector3(0, 0.5f, HOMEBASE_POSZ)).y));
		if (this.isPitchingMove || this.cameraManager.isCameraMove) {
			this.strikeZoneObj.GetComponent<Image>().enabled = false;
		} else {
			// Viewport coordinates (0 to 1) are scaled to 720x1280 and shifted by half of each,
			// giving a position from the centre; viewport (0.5, 0.5) maps to (0, 0).
			strikeZoneObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(720 * Camera.main.WorldToViewportPoint(strikeZonePos).x - 360, 1280 * Camera.main.WorldToViewportPoint(strikeZonePos).y - 640, 0);
			this.strikeZoneObj.GetComponent<Image>().enabled = true;
		}

		battingBallline.SetPosition(0, this.battingStartPos);
		battingBallline.SetPosition(1, this.battingGoalPos);

		// local rotation of the ball
		ballRotation += 2880 * Time.deltaTime;
		// Resets to 0 instead of subtracting 360, so any excess angle is dropped; at 2880 degrees
		// per second and 60 frames per second, each frame adds about 48 degrees.
		if (ballRotation >= 360) {
			ballRotation = 0;
		}
		ball.transform.eulerAngles = new Vector3(ballRotation, ballRotation, ballRotation);

		if (this.isPitchingMove)
		{
			this.pitchingTargetPosObj.GetComponent<Image>().enabled = true;
			ball.GetComponent<Renderer>().enabled = true;
			if (Mathf.Abs(ball.transform.position.z - HOMEBASE_POSZ) <= 0.5f)
			{
				this.isReachForHomeBase = true;
			}

			if (!this.isReachForHomeBase)
			{
				// Before z -12 the ball chases the drifting aim point. After that it chases
				// pitchingTargetPos, which itself drifts toward pitchingGoalPos, so the path bends
				// in two stages.
				if (-12 < ball.transform.position.z)
				{
					// The aim point moves at ball speed times its distance to its target divided
					// by its distance to the ball. It speeds up as the ball nears it and stops
					// once it reaches its target; at 2 units from its target and 4 from the ball,
					// it moves at half ball speed.
					dropPitchingTargetPos += (pitchingTargetPos - dropPitchingTargetPos).normalized
						* pitchingBallSpeed
						* Vector3.Distance(dropPitchingTargetPos, pitchingTargetPos)
						/ Vector3.Distance(dropPitchingTargetPos, ball.transform.position)
						* Time.deltaTime;
					ball.transform.position += (dropPitchingTargetPos - ball.transform.position).normalized
						* pitchingBallSpeed
						* Time.deltaTime;
				}
				else if(ball.transform.position.z <= -12)
				{
					pitchingTargetPos += (pitchingGoalPos - pitchingTargetPos).normalized
						* pitchingBallSpeed
						* Vector3.Distance(pitchingTargetPos, pitchingGoalPos)
						/ Vector3.Distance(pitchingTargetPos, ball.transform.position)
						* Time.deltaTime;
					ball.transform.position += (pitchingTargetPos - ball.transform.position).normalized
						* pitchingBallSpeed
						* Time.deltaTime;
				}
			}
			else
			{
				this.pitchingTargetPosObj.GetComponent<Image>().enabled = false;
				ball.GetComponent<Renderer>().enabled = false;
				// Past the plate the hidden ball moves straight along -z at pitch speed until it
				// crosses z -21.
				ball.transform.position += new Vector3(0, 0, -1).normalized
					* this.pitchingBallSpeed
					* Time.deltaTime;
			}

			if (ball.transform.position.z < -21)
			{
				// BallisInCatcher clears isPitchingMove before its first yield, and StartCoroutine
				// runs a coroutine up to that yield, so Judge and the coroutine fire only once per
				// pitch.
				this.systemManager.Judge();
				StartCoroutine(this.BallisInCatcher());
			}
			pitchingTargetPosObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(720 * Camera.main.WorldToViewportPoint(pitchingTargetPos).x - 360, 1280 * Camera.main.WorldToViewportPoint(pitchingTargetPos).y - 640, 0);
		} else {
			this.pitchingTargetPosObj.GetComponent<Image>().enabled = false;
		}

		if (this.isBattingMove)
		{
			// A ground contact is when the ball drops below y 0 or comes within 0.3 of the moving
			// target point.
			if (this.ball.transform.position.y < 0 || Vector3.Distance(ball.transform.position, this.battingTargetPos) <= 0.3f)
			{
				if (this.boundTime<=1)
				{
					// Types 2 and 4, and type 3 when the result is OUT, stop at the first contact.
					// Other types get a new bounce goal on the first two contacts and stop on the
					// third, once boundTime has reached 2.
					if ((this.battingBallType == 3 && this.battingResultManager.battingResult == BattingResultManager.Status.OUT) || this.battingBallType == 4 || this.battingBallType == 2)
					{
						this.battingTargetPos = this.battingGoalPos;
						this.ball.transform.position = this.battingTargetPos;
						this.uiManager.BattingResultTextON();
						this.uiManager.BattingResultLogoON();
						StartCoroutine(this.PitchingStandByBefore());
					}
					else
					{
						this.battingTargetPos = battingGoalPos;
						this.ball.transform.position = this.battingTargetPos;
						this.uiManager.BattingResultTextON();
						this.uiManager.BattingResultLogoON();
						CalculateBattingGoroGoalPos();
						this.boundTime++;
					}
				}
				else if(this.boundTime >= 2)
				{
					// The last contact pins the ball to ground level before the wait and the next
					// pitch.
					this.ball.transform.position = new Vector3(ball.transform.position.x, 0, ball.transform.position.z);
					StartCoroutine(this.PitchingStandByBefore());
				}
			}
			else
			{
				ball.GetComponent<Renderer>().enabled = true;
				// Same chase scheme as the pitch: the target point drifts toward battingGoalPos
				// and the ball follows it.
				this.battingTargetPos += (this.battingGoalPos - this.battingTargetPos).normalized
					* this.battingBallSpeed
					* Vector3.Distance(this.battingTargetPos, this.battingGoalPos)
					/ Vector3.Distance(ball.transform.position, this.battingTargetPos)
					* Time.deltaTime;
				ball.transform.position += (this.battingTargetPos - ball.transform.position).normalized
					* this.battingBallSpeed
					* Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Clears isPitchingMove first so Update stops moving the ball. After 0.1 s it returns a batter
	/// still in takeBack to idle, and after 1 s more it resolves the play.
	/// </summary>
	IEnumerator BallisInCatcher()
	{
		this.isPitchingMove = false;
		this.uiManager.BattingResultTextON();
		this.uiManager.timingHintTextON();
		this.uiManager.pitchingBallON();
		this.uiManager.BattingResultLogoON();
		yield return new WaitForSeconds(0.1f);
		Animator batterAnimator = this.batter.GetComponent<Animator>();
		if (batterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.takeBack")) {
			batterAnimator.SetTrigger("batterIdle");
		}
		yield return new WaitForSeconds(1f);

		bool result = this.Result();
		// A steal counts as successful when the steal count has changed since the last success;
		// stealCountOld is then updated so later pitches compare against the new count.
		if (this.systemManager.stealTrigger && this.systemManager.GetStealFlg()) {
			int stealCount = this.systemManager.GetStealCount();
			Sprite stealImage = null;
			if (stealCount != this.stealCountOld) {
				stealImage = this.uiManager.stealSuccessSprite;
				this.stealCountOld = stealCount;
			}
			else {
				stealImage = this.uiManager.stealFailedSprite;
			}
			this.uiManager.StealResultLogoOn(stealImage);
			yield return new WaitForSeconds(2f);
			this.uiManager.StealResultLogoOff();
		}

		// 試合が終了しなかったら次のボールにお進みいただきます
		if (result == false)
		{
			this.PitchingStandBy();
		}
	}

	/// <summary>
	/// Applies the play in order: advance runners, signal runners, score, then settle the at-bat.
	/// It returns true after starting the GameOver coroutine, so callers skip PitchingStandBy.
	/// </summary>
	bool Result()
	{
		// ランナーを進塁
		this.systemManager.Advance();

		// ランナーのランニング結果
		this.systemManager.RunnerSignal();

		// 得点
		this.systemManager.Score();

		// 打席状態
		SystemManager.battingBase.Result(this.systemManager);

		// 試合数が合致した
		if (SystemManager.battingBase.IsGameOver(this.systemManager))
		{
			StartCoroutine(SystemManager.battingBase.GameOver(this.systemManager));
			return true;
		}

		return false;
	}

	/// <summary>
	/// Stops batting motion before its first yield, so Update cannot start this coroutine twice,
	/// then waits 1.5 s before resolving the play.
	/// </summary>
	IEnumerator PitchingStandByBefore()
	{
		this.ball.GetComponent<Renderer>().enabled = false;
		this.isBattingMove = false;
		yield return new WaitForSeconds(1.5f);

		// 試合が終了しなかったら次のボールにお進みいただきます
		if (this.Result() == false)
		{
			this.PitchingStandBy();
		}
	}

	// ピッチング前の処理
	public void PitchingStandBy()
	{
		// Clears every per-pitch flag so the control and camera managers begin the next pitch from
		// a reset state, and returns the ball, hidden, to the mound.
		this.ball.GetComponent<Renderer>().enabled = false;
		ball.transform.position = this.pitchingStartPos;
		this.controlManager.isBattingDone = false;
		this.controlManager.isPitchingDone = false;
		this.controlManager.isTapped = false;
		this.cameraManager.isCameraMove = false;
		this.isReachForHomeBase = false;

		// アニメーション初期化
		if (pitcherAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.pitchingSwing")) {
			pitcherAnimator.SetTrigger("pitchingIdle");
		}

		if (batterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.batSwing")) {
			batterAnimator.SetTrigger("batterIdle");
		}

		this.uiManager.BattingResultTextOFF();
		this.uiManager.TimingResultTTextOFF();
		this.uiManager.pitchingBallOFF();
		this.uiManager.TimingHintText(1);
		this.uiManager.BattingResultLogoOFF();

		// キャッチャーチェンジフラグがtrueだったらカウントを戻す
		if (SystemManager.battingBase.IsNoCount())
		{
			this.systemManager.CountReset();
			this.systemManager.outCount = 0;
			this.uiManager.SignalOff(this.uiManager.outSignal);
		}

		// ファウルかストライクかボール
		if (this.battingResultManager.battingResult == BattingResultManager.Status.FOUL
			|| this.battingResultManager.battingResult == BattingResultManager.Status.STRIKE
			|| this.battingResultManager.battingResult == BattingResultManager.Status.BALL)
		{
		}
		else
		{
			// 打者交代
			this.systemManager.BatterChange();
		}

		// These ranges depend on the numeric order of BattingResultManager.Status. Any result from
		// STRIKE_FOR_STEAL through DOUBLE_PLAY, or from FOUL_BALL_OUT through LINE_DRIVE, resets
		// the count and sets the result back to NONE.
		if (((int)this.battingResultManager.battingResult >= (int)BattingResultManager.Status.STRIKE_FOR_STEAL && (int)this.battingResultManager.battingResult <= (int)BattingResultManager.Status.DOUBLE_PLAY)
			|| ((int)this.battingResultManager.battingResult >= (int)BattingResultManager.Status.FOUL_BALL_OUT && (int)this.battingResultManager.battingResult <= (int)BattingResultManager.Status.LINE_DRIVE))
		{
			this.systemManager.CountReset();
			this.battingResultManager.battingResult = BattingResultManager.Status.NONE;
		}

		// The next batted ball starts counting bounces from 0.
		this.boundTime = 0;
		this.uiManager.StealOFF();
		this.uiManager.StealButton();
		this.uiManager.BuntOFF();
		this.uiManager.BuntButton();
		this.controlManager.BuntReset();
		this.controlManager.BuntObjOFF();
		this.controlManager.isBuntDone = false;
		this.pitcherInfo.PitchingBallMaking();
	}

	/// <summary>
	/// Sets up the next bounce. It scales the batting speed, extends the goal along the horizontal
	/// line from the start, restarts the line at the ball, and lowers the target height by a factor
	/// chosen by type.
	/// </summary>
	void CalculateBattingGoroGoalPos()
	{
		float battingBallSpeedFactor = 0.0f;
		float battingGoalPosZ = 0.0f;
		float battingGoalPosY = 0.0f;
		switch (battingBallType) {
		case 1: // ライナー
			battingBallSpeedFactor = 1;
			battingGoalPosZ = 0.8f;
			battingGoalPosY = 0.8f;
			break;
		case 2: // フライ
			battingBallSpeedFactor = 1;
			battingGoalPosZ = 0.2f;
			if (this.boundTime == 0) {
				battingGoalPosY = 0.05f;
				battingBallSpeedFactor = 0.35f;
			} else {
				battingGoalPosY = 0.25f;
				battingBallSpeedFactor = 0.7f;
			}
			break;
		case 3: // ゴロ
			if (this.boundTime == 0) {
				battingBallSpeedFactor = 0.5f;
			} else {
				battingBallSpeedFactor = 0.5f;
			}
			battingGoalPosZ = 0.2f;
			battingGoalPosY = 0.3f;
			break;
		case 4: // 引っ張り
			if (this.boundTime == 0) {
				battingBallSpeedFactor = 0.5f;
			} else {
				battingBallSpeedFactor = 1;
			}
			battingGoalPosZ = 0.2f;
			battingGoalPosY = 0.5f;
			break;
		}
		// The factor multiplies the stored speed, so it compounds on each bounce; a type 3 ball
		// halves its speed every time.
		this.battingBallSpeed = this.battingBallSpeed * battingBallSpeedFactor;
		// Extends the goal by a fraction of the vector from the ground point below the start. With
		// start (0, 1, -18), goal (10, 0, 20) and type 1, this adds (8, 0, 30.4), giving (18, 0,
		// 50.4).
		this.battingGoalPos += (this.battingGoalPos - new Vector3(this.battingStartPos.x, 0, this.battingStartPos.z)) * battingGoalPosZ;
		// Must come after the goal update, which uses the old start point.
		this.battingStartPos = ball.transform.position;
		// The height is scaled from the previous original target height, so each bounce peaks
		// lower, for example to 0.3 of it for type 3.
		this.battingTargetOriginalPos = new Vector3(battingGoalPos.x, this.battingTargetOriginalPos.y * battingGoalPosY, this.battingGoalPos.z);
		this.battingTargetPos = battingTargetOriginalPos;
	}
}

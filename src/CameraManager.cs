/*
 * Aims the main camera each frame from a fixed spot behind home plate, shifted sideways by the
 * batter's handedness. While BattingResultManager has switched on isCameraMove, the camera follows
 * the batted ball until it bounces or covers a share of flyingDistance set by ball type. It then
 * holds its last aim and, for a type 4 ball of 120 or more, shows the result text; otherwise it
 * looks down toward a point below the origin.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI; // UIを使用する場合に必要
using UnityEngine.Purchasing;
using UnityEngine.Networking;
using LitJson;

public class CameraManager : MonoBehaviour
{
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private BallManager ballManager;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private BattingResultManager battingResultManager;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private UIManager uiManager;
    [SerializeField]  // GameObject を取得させるために必要な記述です。
    private BatterInfo batterInfo;
    private Vector3 cameraTargetPos;//カメラのlookToの目的参照座標
    public bool isCameraMove;//カメラを打つ時の動かすか
    public float cameraTargetSpeed;
    float cameraSwitchPoint;//進行方向のどの場所で視点を変えるか。
    // Use this for initialization
    void Start()
    {
        // The look target is the camera position plus a unit vector toward the point, so only its
        // direction matters.
        cameraTargetPos = Camera.main.transform.position + (new Vector3(0, -1.3f, 0) - Camera.main.transform.position).normalized;
        cameraTargetSpeed = 50f;
    }
    private void Update()
    {
        // The position is rewritten every frame, so only the aim changes during play.
        if (batterInfo.dominantBat == PlayerData.Dominant.RIGHT)
        {
            Camera.main.transform.position = new Vector3(-0.25f, 2f, -25);

        }
        else
        {
            Camera.main.transform.position = new Vector3(0.25f, 2f, -25);

        }

        if (isCameraMove)
        {
            // Type 2 is followed for its whole pre-bounce flight; the other types stop at 85%,
            // which is 110.5 units of a 130-unit home run.
            switch (ballManager.battingBallType)
            {
                case 1:
                    cameraSwitchPoint = 0.85f;
                    break;
                case 2:
                    cameraSwitchPoint = 1f;
                    break;
                case 3:
                    cameraSwitchPoint = 0.85f;
                    break;
                case 4:
                    cameraSwitchPoint = 0.85f;
                    break;
            }

            // Distance is measured in the x–z plane from the batting start point; after a bounce
            // or past the switch point, cameraTargetPos is no longer updated, so the view stays on
            // the last point it aimed at.
            if (ballManager.boundTime == 0 && Vector3.Distance(new Vector3(ballManager.battingStartPos.x, 0, ballManager.battingStartPos.z), new Vector3(ballManager.ball.transform.position.x, 0, ballManager.ball.transform.position.z)) < battingResultManager.flyingDistance * cameraSwitchPoint)
            {//バウンド前で、飛距離*cameraSwitchPoint以上進むまでは
                cameraTargetPos = Camera.main.transform.position + (ballManager.ball.transform.position - Camera.main.transform.position).normalized;
            }
            else
            {
                if (ballManager.battingBallType == 4 && 120f <= battingResultManager.flyingDistance)
                {
                    uiManager.BattingResultTextON();
                }
            }
        }
        else
        {
            cameraTargetPos = Camera.main.transform.position + (new Vector3(0, -1.3f, 0) - Camera.main.transform.position).normalized;
        }
        Camera.main.transform.LookAt(cameraTargetPos);
    }
}

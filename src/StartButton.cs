/*
 * Starts the game when clicked. Outside debug builds it first asks the server about maintenance,
 * and if any is reported it shows the maintenance scene on top and stops. Otherwise it syncs game
 * data and picks the next scene from the user status.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


public class StartButton : ButtonBase {

    public override void OnClick()
    {
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// ゲーム開始
    /// </summary>
    private IEnumerator StartGame()
    {
        AudioManager.Instance.PlayOK();
        if (!Debug.isDebugBuild)
        {
            // Debug builds skip this request entirely.
            yield return WebAPI.Instance.RequestApi("GetMaintenance");
            MaintenanceData maintenanceData = WebAPI.Instance.GetObject<MaintenanceData>();
            // Any non-null reply is treated as active maintenance.
            if (maintenanceData != null)
            {
                MaintenanceController.title = maintenanceData.title;
                MaintenanceController.body = maintenanceData.body;
                // メンテナンス画面を表示する
                SceneManager.LoadScene("Maintenance", LoadSceneMode.Additive);
                yield break;
            }
        }
        yield return GameManager.Instance.Sync();

        // A status not listed below loads no scene, so the title screen stays.
        switch (UserManager.Instance.GetStatus())
        {
                // 初回ログインか前回チュートリアル中の場合はチュートリアルを再生
            case UserManager.Status.NEW_USER:
            case UserManager.Status.OLD_USER:
                SceneManager.LoadScene("Tutorial");
                break;

            // チュートリアルが終わっている
            case UserManager.Status.SYNC_COMPLETE:
                SceneManager.LoadScene("Home");
                break;

            // エラー時戻る
            case UserManager.Status.FILE_CORRUPT:
            case UserManager.Status.FILE_ERROR:
            case UserManager.Status.SYNC_ERROR:
                SceneManager.LoadScene("Logo");
                break;
        }
    }



  
}

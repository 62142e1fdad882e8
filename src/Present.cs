/*
 * Lists the user's unclaimed presents and claims them one at a time or all at once. Initialize
 * waits for master and user data, then builds one prefab row under contents for each present whose
 * status is NOT_RECEIVED, wiring its button to claim that present. Each claim coroutine shows the
 * Loading scene additively, calls the server, removes rows, resyncs the user and unloads the
 * overlay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using LitJson;

public class Present : MonoBehaviour
{
    public GameObject contents;
    public GameObject prefab;


    void Start()
    {
        StartCoroutine(Initialize());
    }


    IEnumerator Initialize()
    {
        // マスタ取得完了
        if (!MasterManager.Instance.IsSyncComplete()) {
            yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
        }

        // ユーザー情報取得完了
        if (!UserManager.Instance.IsSyncComplete()) {
            yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
        }

        // Only unclaimed entries get rows; entries that CallReceive marks RECEIVED are skipped if
        // the list is built again.
        var presentDatas = UserPresentManager.Instance.ToArray().Where(v => v.status == UserPresentData.Status.NOT_RECEIVED).ToArray();
        foreach (var presentData in presentDatas) {
            // This local hides the component's own gameObject property, so below it refers to the
            // new row.
            var gameObject = Instantiate(prefab);
            gameObject.transform.SetParent(this.contents.transform, false);

            //プレゼント獲得ボタン押したときの通知
            var button = gameObject.transform.GetComponentInChildren<Button>();
            // Receive builds a separate closure per row, binding that row's data and object to its
            // button.
            button.onClick.AddListener(Receive(presentData, gameObject));

            var presentView = gameObject.GetComponent<UserPresentView>();
            presentView.Initialize(presentData.user_present_id);
        }
    }


    public void ReceiveAll()
    {
        StartCoroutine(CallReceiveAll());
    }


    private IEnumerator CallReceiveAll()
    {

        SceneManager.LoadScene("Loading", LoadSceneMode.Additive);

        var param = new JsonData();
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;

        yield return WebAPI.Instance.RequestApi("ReceiveAllPresents", param, false);

        // Every row under contents is destroyed once the request returns, before the resync.
        foreach (Transform child in this.contents.transform) {
            Destroy(child.gameObject);
        }

        // ユーザー情報更新
        yield return UserManager.Instance.Sync(false);

        SceneManager.UnloadScene("Loading");
    }


    private UnityAction Receive(UserPresentData userPresent, GameObject gameObject)
    {
        return new UnityAction(() => {
            StartCoroutine(CallReceive(userPresent, gameObject));
        });
    }


    private IEnumerator CallReceive(UserPresentData userPresent, GameObject gameObject)
    {

        SceneManager.LoadScene("Loading", LoadSceneMode.Additive);

        var param = new JsonData();
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;
        param["user_present_id"] = userPresent.user_present_id.ToString();

        yield return WebAPI.Instance.RequestApi("ReceivePresent", param, false);

        // Destroys the row passed in, not the Present object, then marks the cached entry RECEIVED
        // so the local list matches the server before the resync.
        Destroy(gameObject);

        UserPresentManager.Instance.Get(userPresent.user_present_id).status = UserPresentData.Status.RECEIVED;

        // ユーザー情報更新
        yield return UserManager.Instance.Sync(false);

        SceneManager.UnloadScene("Loading");
    }

} // class

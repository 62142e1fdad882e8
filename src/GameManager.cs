using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using LitJson;

/// <summary>
/// Persistent singleton that hosts coroutines across scenes, builds message boxes, runs the start
/// sync and the version and event checks, and holds the current rank battle.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager instance;

    // The current rank battle with the user's record, or null when none is shown.
    public RankBattleData rankBattle;

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("GameManager").AddComponent<GameManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public static string GetVersionName()
    {
        return Application.version;
    }

    public MessageBox CreateMessageBox()
    {
        return Instantiate(Resources.Load<GameObject>("Prefabs/MessageBox")).GetComponent<MessageBox>();
    }

    public IEnumerator Sync()
    {
        yield return UserManager.Instance.Sync();
        yield return MasterManager.Instance.Sync();
    }

    // A server version newer than this app's asks for an update and ends the app.
    public IEnumerator CheckVersion()
    {
        yield return WebAPI.Instance.RequestApi("GetVersion");
        JsonData data = WebAPI.Instance.GetObject();
        if (data != null && new Version((string)data["version"]) > new Version(GetVersionName()))
        {
            MessageBox messageBox = CreateMessageBox();
            messageBox.Open("新しいバージョンがあります。\nアップデートしてください。", MessageBox.Buttons.OK);
            yield return messageBox.WaitClick();
            Application.Quit();
        }
    }

    public IEnumerator CheckEvent()
    {
        JsonData param = new JsonData();
        param["user_id"] = UserManager.User.user_id;
        param["access_key"] = UserManager.User.access_key;
        yield return WebAPI.Instance.RequestApi("GetRankBattle", param);
        rankBattle = WebAPI.Instance.GetObject<RankBattleData>();
    }

    // Goes to the current event's top screen, or Home when no event can be played.
    public void GoRankBattleTop()
    {
        if (rankBattle == null || rankBattle.available < 1)
        {
            EventManager.Instance.NextScene("Home", LoadSceneMode.Single, true);
        }
        else if (rankBattle.rank_battle_type == RankBattleData.Type.RANKING)
        {
            EventManager.Instance.NextScene("Top_ranking", LoadSceneMode.Single, true);
        }
        else
        {
            EventManager.Instance.NextScene("Top_ladder", LoadSceneMode.Single, true);
        }
    }
}

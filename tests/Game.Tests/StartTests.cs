using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : Harness
{
    StartButton startButton;
    MaintenanceController maintenance;

    public StartTests()
    {
        OnScene("Logo", () => startButton = Build<StartButton>());
        OnScene("Maintenance", () => maintenance = Build<MaintenanceController>());
        StandIn.LoadFirstScene("Logo");
    }

    void TapStart()
    {
        Loaded.Clear();
        startButton.OnClick();
        RunUntil(() => Loaded.Count > 0 || OpenMessageBox() != null);
    }

    [Fact]
    public void NewPlayerGoesToTutorialAndKnownPlayerSyncsToHome()
    {
        TapStart();
        Assert.Equal(new[] { "Tutorial" }, Loaded);

        Login();
        Relaunch();
        StandIn.LoadFirstScene("Logo");
        TapStart();

        Assert.Equal(new[] { "Home" }, Loaded);
        Assert.Equal(UserManager.Status.SYNC_COMPLETE, UserManager.Instance.GetStatus());
        Assert.True(MasterManager.Instance.IsSyncComplete());
        Assert.NotNull(NpcPitcherMaster.Instance.Get(106));
        Assert.True(TeamMemberManager.Instance.Count > 0);
    }

    [Fact]
    public void StartBranches()
    {
        // Maintenance on the server: the Maintenance scene shows the server's title and body, no sync runs.
        var requests = Server.Requests.Count;
        SetMaintenance(new GameServer.MaintenanceRow { id = 1, title = "Closed", body = "Back at noon", status = 1 });
        try
        {
            TapStart();
        }
        finally
        {
            SetMaintenance(null);
        }
        Assert.Equal(new[] { "Maintenance" }, Loaded);
        Assert.Equal("Closed", maintenance.titleText.text);
        Assert.Equal("Back at noon", maintenance.bodyText.text);
        Assert.Equal(new[] { "GetMaintenance" }, Actions(requests));

        // An unreadable account file sends the player back to the title.
        NewDevice();
        StandIn.LoadFirstScene("Logo");
        File.WriteAllText(Application.persistentDataPath + "/tigers2016_data", "broken");
        TapStart();
        Assert.Equal(new[] { "Logo" }, Loaded);
        Assert.Equal(UserManager.Status.FILE_CORRUPT, UserManager.Instance.GetStatus());

        // The old version's save of an account that the server knows is taken over: saved as the
        // local account, then the app asks for a restart and quits; the next start goes Home.
        NewDevice();
        Login("Veteran");
        var oldId = UserManager.User.user_id;
        NewDevice();
        File.WriteAllText(Application.persistentDataPath + "/tigers_data1",
            OldEncrypt.encrypt("{\"userId\":" + oldId + ",\"userName\":\"Veteran\",\"megaphone\":3}"));
        StandIn.LoadFirstScene("Logo");
        TapStart();
        Assert.Equal("旧バージョンの\nデータを移行しました。\nアプリを再起動してください。", OpenMessageBox().messageText.text);
        OpenMessageBox().ClickOKButton();
        RunUntil(() => StandIn.QuitRequested);
        Relaunch();
        StandIn.LoadFirstScene("Logo");
        TapStart();
        Assert.Equal(new[] { "Home" }, Loaded);
        Assert.Equal(oldId, UserManager.User.user_id);

        // An account that the server no longer knows may not be used: a message, then the app quits.
        lock (Server.State)
        {
            Server.State.users.Remove(oldId.ToString());
        }
        Relaunch();
        StandIn.LoadFirstScene("Logo");
        TapStart();
        Assert.Equal("データ移行後の\n古い端末では\nご利用できません。(" + oldId + ")", OpenMessageBox().messageText.text);
        OpenMessageBox().ClickOKButton();
        RunUntil(() => StandIn.QuitRequested);

        // Out of the server's reach, the key exchange opens no session and the request ends with
        // the network's error.
        var url = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1/");
        try
        {
            NewDevice();
            Run(WebAPI.Instance.RequestApi("GetMaintenance"));
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        }
        Assert.Equal(0, PlayerPrefs.GetInt("secure_key", 0));
        Assert.NotEmpty(WebAPI.Instance.getWWW().error);
    }

    [Fact]
    public void SyncControllerRunsItsStepsInOrderAtSceneStart()
    {
        Login();
        var requests = Server.Requests.Count;
        SetMaintenance(new GameServer.MaintenanceRow { id = 1, title = "Closed", body = "Soon", status = 1 });
        try
        {
            Loaded.Clear();
            Build<SyncController>();
            RunUntil(() => Loaded.Count > 0);
        }
        finally
        {
            SetMaintenance(null);
        }
        Assert.Equal(new[] { "Maintenance" }, Loaded);
        Assert.Equal(new[] { "GetVersion", "GetRankBattle", "getUser", "getUserStatus", "getUserQuests", "syncUser", "syncMaster", "GetMaintenance" },
            Actions(requests));
    }

    [Fact]
    public void MasterCacheSendsLastSyncAndFillsTablesOnTheNextStart()
    {
        var requests = Server.Requests.Count;
        Login();
        var first = MasterSyncs(requests);
        Assert.Equal(19, first.Count);
        Assert.All(first, r => Assert.DoesNotContain("last_sync", r));

        Relaunch();
        StandIn.LoadFirstScene("Logo");
        requests = Server.Requests.Count;
        TapStart();

        Assert.Equal(new[] { "Home" }, Loaded);
        var second = MasterSyncs(requests);
        Assert.Equal(19, second.Count);
        Assert.All(second, r => Assert.Contains("\"last_sync\":\"", r));
        // The server answers no rows to an up-to-date last_sync, so these come from the cache files.
        Assert.NotNull(NpcPitcherMaster.Instance.Get(106));
        Assert.NotNull(StageMaster.Instance.Get(27));
        Assert.True(TipMaster.Instance.Count > 0);
    }

    static void SetMaintenance(GameServer.MaintenanceRow row)
    {
        lock (Server.State)
        {
            Server.State.maintenance = row;
        }
    }

    // The actions served since the given count, a run of one action counted once.
    static string[] Actions(int since)
    {
        var names = Server.Requests.Skip(since).Select(r => r.Split(' ')[0]).ToList();
        return names.Where((name, i) => i == 0 || names[i - 1] != name).ToArray();
    }

    static System.Collections.Generic.List<string> MasterSyncs(int since)
    {
        return Server.Requests.Skip(since).Where(r => r.StartsWith("syncMaster ")).ToList();
    }
}

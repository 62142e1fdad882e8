using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : Harness
{
    StartButton startButton;

    public StartTests()
    {
        OnScene("Logo", () => startButton = Build<StartButton>());
        OnScene("Maintenance", () => Build<MaintenanceController>());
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
        // An unreadable account file sends the player back to the title.
        File.WriteAllText(Application.persistentDataPath + "/tigers2016_data", "broken");
        TapStart();
        Assert.Equal(new[] { "Logo" }, Loaded);
        Assert.Equal(UserManager.Status.FILE_CORRUPT, UserManager.Instance.GetStatus());
    }
}

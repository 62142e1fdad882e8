/*
 * Tests the first-run tutorial: registering a name, the team handed out, batting practice and
 * resuming after a restart. The constructor registers builders for Tutorial, which BuildTutorial
 * assembles with plates, name input, images and an alert panel, and for Loading, which leaves a
 * LoadingScreen object whose destruction shows the loading screen went away. OpenTutorial syncs
 * and loads Tutorial as the title does, and Register types a name and presses register. Plate
 * reads a plate's anchored position, where zero means on screen, and BattingScene drives the
 * practice.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : Harness
{
    readonly BattingScene batting;
    Tutorial tutorial;
    GameObject loadingScreen;

    public TutorialTests()
    {
        batting = new BattingScene(this);
        OnScene("Tutorial", BuildTutorial);
        OnScene("Loading", () => loadingScreen = new GameObject("LoadingScreen"));
    }

    // The plates lie one above another, the first on screen; the member images and the leader's
    // sit on the third plate beside its text plate.
    void BuildTutorial()
    {
        var root = new GameObject("Tutorial");
        // Kept inactive while children and fields are added, so the Tutorial's Awake runs only on
        // activation, with the hierarchy complete.
        root.SetActive(false);
        tutorial = root.AddComponent<Tutorial>();
        tutorial.tutorialPlate = Enumerable.Range(1, 3).Select(i => Child<RectTransform>(tutorial, "TutorialPlate" + i)).ToArray()
            .Select((plate, i) => { plate.anchoredPosition = new Vector2(0, i == 0 ? 0 : 1280); return plate.gameObject; }).ToArray();
        var input = Child<InputField>(tutorial, "TutorialPlate1/NameInputField");
        input.textComponent = Child<Text>(input, "Text");
        Child<Button>(tutorial, "TutorialPlate1/OkButton");
        // The TextPlate holding the text starts hidden.
        Child<Text>(tutorial, "TutorialPlate3/TextPlate/Text").transform.parent.gameObject.SetActive(false);
        tutorial.teamMembersImage = Enumerable.Range(1, 4).Select(i => Child<PlayerImage>(tutorial, "TutorialPlate3/PlayerImage" + i)).ToArray();
        tutorial.leaderPlayerImage = Child<PlayerImage>(tutorial, "TutorialPlate3/LeaderImage");
        // Three parents up from the text is AlertPanel itself.
        tutorial.alertPanel = Child<Text>(tutorial, "AlertPanel/HandWindow/TextArea/Text").transform.parent.parent.parent.gameObject;
        tutorial.alertPanel.SetActive(false);
        root.SetActive(true);
    }

    /// <summary>The Tutorial scene as the title opens it, after its sync.</summary>
    void OpenTutorial()
    {
        // Cleared so the wait below stops only once the new scene's builder has run.
        tutorial = null;
        Run(GameManager.Instance.Sync());
        SceneManager.LoadScene("Tutorial");
        RunUntil(() => tutorial != null);
        StandIn.Frame();
    }

    InputField NameInput
    {
        get { return tutorial.transform.Find("TutorialPlate1/NameInputField").GetComponent<InputField>(); }
    }

    Button OkButton
    {
        get { return tutorial.transform.Find("TutorialPlate1/OkButton").GetComponent<Button>(); }
    }

    Vector2 Plate(int index)
    {
        return tutorial.tutorialPlate[index].GetComponent<RectTransform>().anchoredPosition;
    }

    void Register(string name)
    {
        NameInput.text = name;
        tutorial.RegisterButton();
        StandIn.Run(0.1f);
    }

    [Fact]
    public void NewPlayerRegistersMeetsTheTeamAndPracticesUntilHome()
    {
        OpenTutorial();

        Register("Rookie");

        Assert.Equal(Vector2.zero, Plate(1));
        Assert.True(UserManager.Instance.Exists());
        Assert.Equal("Rookie", ServerUser.user.user_name);
        Assert.Equal(8, ServerUser.team_members.Count);
        // Two orders, led by players 1 and 5.
        Assert.Equal(new[] { 1, 5 }, ServerUser.team_orders.Select(o => o.player_id1));
        var text = tutorial.transform.Find("TutorialPlate3/TextPlate/Text").GetComponent<Text>().text;
        Assert.StartsWith("Akira Aoki！ Bunta Baba！ \nChika Chiba！ Daigo Doi！ \n", text);
        Assert.Equal(new[] { 1, 2, 3, 4 }, tutorial.teamMembersImage.Select(i => i.playerId));
        Assert.Equal(1, tutorial.leaderPlayerImage.playerId);

        tutorial.NextButton();
        RunUntil(() => Plate(2) == Vector2.zero);
        // Reaching the leader's plate sets the server's tutorial_state to 3.
        Assert.Equal(3, ServerUser.status.tutorial_state);

        tutorial.NextButton();
        batting.WaitPlayBall();
        var practice = Assert.IsType<BattingTutorial>(SystemManager.battingBase);
        Assert.Equal(106, practice.GetPitcher().npc_pitcher_id);
        Assert.Equal(new[] { 1, 2, 3, 4 }, practice.GetBatters().Select(b => b.player_id));
        var coach = batting.Canvas.Find("TutorialPanel/Text").GetComponent<Text>();

        // Three hits, then a tap ends the practice.
        for (var hit = 1; hit <= 3; hit++)
        {
            batting.Swing();
            // Each hit moves event_idx on by one, to 2 after the first.
            Assert.Equal(hit + 1, practice.event_idx);
        }
        Assert.StartsWith("クエストをクリアすると", coach.text);
        BattingScene.Tap(BattingScene.PlayArea);
        RunUntil(() => SceneLoaded("Home"));
        Assert.Equal("バッティングは以上！", coach.text);
        // Finishing the practice sets tutorial_state to 100.
        Assert.Equal(100, ServerUser.status.tutorial_state);
    }

    [Fact]
    public void RegistrationNeedsANameAndARefusedTeamCanBeAskedForAgain()
    {
        OpenTutorial();

        Register("");
        Assert.True(tutorial.alertPanel.activeSelf);
        Assert.Equal("選手名を入力してください", tutorial.alertPanel.transform.Find("HandWindow/TextArea/Text").GetComponent<Text>().text);
        Assert.False(UserManager.User.IsValid());
        tutorial.CloseAlertPanel();
        Assert.False(tutorial.alertPanel.activeSelf);

        // An account that an earlier tap registered, whose key the server no longer knows: the
        // server refuses the team; the loading screen goes and the OK button takes a retry.
        Run(UserManager.Instance.Entry("Rookie"));
        var key = UserManager.User.access_key;
        // entryUser calls are counted here; the same count at the end shows the retry made no new
        // account.
        var entries = Calls("entryUser");
        // The server's stored key changes, so it no longer knows the key the client holds.
        OnServer(u => u.user.access_key = "changed", false);
        Register("Rookie");
        Assert.True(OkButton.interactable);
        // Loading was loaded and its LoadingScreen destroyed (Unity null); plate 0 stays on
        // screen.
        Assert.True(SceneLoaded("Loading") && !loadingScreen);
        Assert.Equal(Vector2.zero, Plate(0));
        Assert.Empty(ServerUser.team_members);

        // Once the key is known again, a second tap gets the team for the same account.
        OnServer(u => u.user.access_key = key, false);
        Register("Rookie");
        Assert.Equal(Vector2.zero, Plate(1));
        Assert.Equal(8, ServerUser.team_members.Count);
        Assert.Equal(entries, Calls("entryUser"));
        var user = "\"user_id\":" + UserManager.User.user_id + ",";
        // Two createInitialMember requests for this user id: the refused one and the retry.
        Assert.Equal(2, Server.Requests.Count(r => r.StartsWith("createInitialMember ") && r.Contains(user)));
    }

    [Fact]
    public void ATutorialStartedAgainGoesOnFromItsState()
    {
        OpenTutorial();
        Register("Rookie");
        tutorial.NextButton();
        RunUntil(() => Plate(2) == Vector2.zero);

        // The app ends on the leader's plate: started again, it shows that plate and goes on.
        Relaunch();
        OpenTutorial();
        Assert.Equal(UserManager.Status.NEW_USER, UserManager.Instance.GetStatus());
        // Plate 1 has moved to -1280 and the leader's plate 2 is on screen.
        Assert.Equal(new Vector2(0, -1280), Plate(1));
        Assert.Equal(Vector2.zero, Plate(2));
        tutorial.NextButton();
        batting.WaitPlayBall();
        Assert.IsType<BattingTutorial>(SystemManager.battingBase);

        // With the tutorial finished, the tutorial scene sends the player home.
        OnServer(u => u.status.tutorial_state = 0, false);
        Relaunch();
        Loaded.Clear();
        OpenTutorial();
        RunUntil(() => SceneLoaded("Home"));
    }
}

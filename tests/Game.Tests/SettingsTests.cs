/*
 * Exercises the option, navigation, account transfer, cache, inquiry and tip features through the
 * Harness. Each test builds components with Build or registers per-scene setup with OnScene,
 * starts with StandIn.LoadFirstScene, calls click handlers directly, and steps time with
 * StandIn.Frame, StandIn.Run or RunUntil before asserting. Scene loads are checked through Loaded,
 * which is cleared just before the step under test so only the loads it causes are compared. Tests
 * that need an account call Login first, and Relaunch and NewDevice show what survives a restart
 * or a move. TapStart and CloseMessageBox are shared helpers for the title's outcome and for
 * dismissing a message box.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : Harness
{
    /// <summary>
    /// Appended to Application.persistentDataPath; the refused transfer asserts that no file of
    /// this name exists on the new device.
    /// </summary>
    const string AccountFile = "/tigers2016_data";

    // The title screen's start, as the player taps it.
    void TapStart()
    {
        // Logo is loaded before Loaded is cleared, so the wait below can only stop on a load the
        // tap causes and not on Logo itself.
        StandIn.LoadFirstScene("Logo");
        Loaded.Clear();
        Build<StartButton>().OnClick();
        // Stops on whichever comes first: a scene load for a normal start, or a message box for a
        // refused start, as on the old device after a transfer.
        RunUntil(() => Loaded.Count > 0 || OpenMessageBox() != null);
    }

    /// <summary>
    /// Waits for a box, presses OK, lets a frame pass and returns the text from the kept reference,
    /// so callers compare the whole message that was shown.
    /// </summary>
    static string CloseMessageBox()
    {
        RunUntil(() => OpenMessageBox() != null);
        var box = OpenMessageBox();
        box.ClickOKButton();
        StandIn.Frame();
        return box.messageText.text;
    }

    [Fact]
    public void NavigationButtonsGoBackWhereThePlayerCameFrom()
    {
        OpenPanelButton open = null;
        ClosePanelButton close = null;
        BackButton back = null;
        LoadSceneButton toOption = null, toShop = null;
        HomeButton home = null;
        GameObject shop = null;
        // Builders are registered before the first load and run again each time their scene loads,
        // so the locals always point at the newest scene's components.
        OnScene("Home", () =>
        {
            open = Build<OpenPanelButton>();
            open.panel.SetActive(false);
            // The panel starts off centre, so the assert after opening shows that opening moves it
            // to the origin.
            open.panel.transform.localPosition = new Vector3(720, 0, 0);
            close = Build<ClosePanelButton>();
            close.panel = open.panel;
            back = Build<BackButton>();
            toOption = Build<LoadSceneButton>("ToOption");
            toOption.sceneName = "Option";
            toShop = Build<LoadSceneButton>("ToShop");
            toShop.sceneName = "Shop";
            // Additive, so the shop is layered on Home and Back has just that one scene to unload.
            toShop.mode = LoadSceneMode.Additive;
        });
        OnScene("Shop", () => shop = new GameObject("ShopPanel"));
        OnScene("Option", () => home = Build<HomeButton>());
        StandIn.LoadFirstScene("Home");

        // A panel opens centred; Back or its close button closes it.
        open.OnClick();
        Assert.True(open.panel.activeSelf);
        Assert.Equal(Vector3.zero, open.panel.transform.localPosition);
        back.OnClick();
        Assert.False(open.panel.activeSelf);
        open.OnClick();
        close.OnClick();
        Assert.False(open.panel.activeSelf);

        // An additive scene is unloaded by Back; the scene under it stays.
        toShop.OnClick();
        StandIn.Frame();
        Assert.NotNull(shop);
        back.OnClick();
        StandIn.Frame();
        // Compared with == so Unity's null check sees the destroyed shop object even though the
        // local still holds a reference.
        Assert.True(shop == null);
        // open still exists, so Home was not unloaded together with the shop.
        Assert.True(open != null);

        // Scenes (the shop left open): Option, then Home by the Home button; Back retraces Option, then Home.
        toShop.OnClick();
        StandIn.Frame();
        // Cleared after the shop is opened, so the expected list below starts with Option.
        Loaded.Clear();
        toOption.OnClick();
        StandIn.Frame();
        home.OnClick();
        StandIn.Frame();
        back.OnClick();
        StandIn.Frame();
        // The Home button's load is recorded too, so Back from Home returns to Option: Option,
        // Home, Option.
        Assert.Equal(new[] { "Option", "Home", "Option" }, Loaded);
        // Option has no Back of its own, so one is built in the current scene; it leads on to
        // Home.
        Build<BackButton>().OnClick();
        StandIn.Frame();
        Assert.Equal("Home", Loaded.Last());

        // Nothing left to undo: Back stays.
        back.OnClick();
        StandIn.Frame();
        Assert.Equal(4, Loaded.Count);
    }

    [Fact]
    public void MovesWithoutHistoryLeaveNoTrace()
    {
        StandIn.LoadFirstScene("Home");
        var first = Build<OpenPanelButton>("First");
        first.panel.SetActive(false);
        var second = Build<OpenPanelButton>("Second");
        second.panel.SetActive(false);
        // With history off on the second panel, its close button and the scene button, none of
        // these moves is recorded for Back.
        second.history = false;
        var closeSecond = Build<ClosePanelButton>();
        closeSecond.panel = second.panel;
        closeSecond.history = false;
        var toOption = Build<LoadSceneButton>();
        toOption.sceneName = "Option";
        toOption.history = false;

        first.OnClick();
        second.OnClick();
        closeSecond.OnClick();
        Assert.False(second.panel.activeSelf);
        Assert.True(first.panel.activeSelf);
        // The latest move with history is the first panel.
        Build<BackButton>().OnClick();
        Assert.False(first.panel.activeSelf);

        Loaded.Clear();
        toOption.OnClick();
        StandIn.Frame();
        Build<BackButton>().OnClick();
        // Run gives Back time to load something; Loaded still holding only Option shows that the
        // unrecorded scene change is not undone.
        StandIn.Run(0.1f);
        Assert.Equal(new[] { "Option" }, Loaded);
    }

    // GetPresent (after a game not clearing the quest) and GameOver's Exit drop history entries
    // and load their scene without EventManager; Back still returns where the player came from.
    [Fact]
    public void HistoryDroppedByTheGameStillLeadsBack()
    {
        Login();
        Inning.stage = StageMaster.Instance.Get(1);
        StandIn.LoadFirstScene("Home");
        foreach (var scene in new[] { "Quest", "Stage", "Inning" })
        {
            // Quest, Stage and Inning are entered through EventManager with true as the third
            // argument; these are the entries Back later follows.
            EventManager.Instance.NextScene(scene, LoadSceneMode.Single, true);
            StandIn.Frame();
        }
        // GameClear is loaded directly through SceneManager, not through EventManager.
        SceneManager.LoadScene("GameClear");
        StandIn.Frame();
        EventManager.Instance.NextScene("GetPresent", LoadSceneMode.Single);
        StandIn.Frame();
        // An empty UserQuestData as the result's quest, the not-cleared case named in the comment
        // above.
        BattingResultData.Instance.user_quest = new UserQuestData();
        Build<GetPresent>().OnNextButton();
        StandIn.Frame();
        Loaded.Clear();
        Build<BackButton>().OnClick();
        StandIn.Frame();
        // A single load, Quest: Back does not lead back into the game scenes.
        Assert.Equal(new[] { "Quest" }, Loaded);

        EventManager.Instance.NextScene("Stage", LoadSceneMode.Single, true);
        StandIn.Frame();
        EventManager.Instance.NextScene("Inning", LoadSceneMode.Single, true);
        StandIn.Frame();
        // GameOver is layered additively over Inning, so Exit is called from on top of the game
        // scene.
        SceneManager.LoadScene("GameOver", LoadSceneMode.Additive);
        StandIn.Frame();
        Build<GameOver>().Exit();
        StandIn.Frame();
        Loaded.Clear();
        Build<BackButton>().OnClick();
        StandIn.Frame();
        // Back after Exit returns to Stage, the step before Inning.
        Assert.Equal(new[] { "Stage" }, Loaded);
    }

    [Fact]
    public void TabsSwitchAndTheSplashMovesOnAfterItsTime()
    {
        OnScene("Splash", () => Build<LoadSceneAfterTime>().nextScene = "Logo");
        StandIn.LoadFirstScene("Splash");
        Loaded.Clear();
        // Nothing has loaded after 2.4 seconds, and the next 0.2 seconds must bring Logo, so the
        // splash moves on between 2.4 and 2.6 seconds.
        StandIn.Run(2.4f);
        Assert.Empty(Loaded);
        RunUntil(() => Loaded.Count > 0, 0.2f);
        Assert.Equal(new[] { "Logo" }, Loaded);

        var tabs = new[] { Build<SwitchButton>("Tab1"), Build<SwitchButton>("Tab2") };
        for (var i = 0; i < 2; i++)
        {
            // Each tab lists the other tab's button and panel: tab 0 points at tab 1, and tab 1 at
            // tab 0.
            tabs[i].otherButtons = new[] { tabs[1 - i].GetComponent<Button>() };
            tabs[i].otherPanels = new[] { tabs[1 - i].panel };
        }
        tabs[1].OnClick();
        // The clicked tab's button becomes non-interactable and its panel shows, while the other
        // tab gets the reverse.
        Assert.Equal(new[] { true, false }, tabs.Select(t => t.GetComponent<Button>().interactable));
        Assert.Equal(new[] { false, true }, tabs.Select(t => t.panel.activeSelf));
        tabs[0].OnClick();
        Assert.Equal(new[] { false, true }, tabs.Select(t => t.GetComponent<Button>().interactable));
        Assert.Equal(new[] { true, false }, tabs.Select(t => t.panel.activeSelf));
    }

    [Fact]
    public void OptionSetsTheVolumesAndKeepsThemForTheNextLaunch()
    {
        Option bgm = null, se = null;
        OnScene("Option", () =>
        {
            bgm = BuildOption("BGM_VOLUME_KEY");
            se = BuildOption("SE_VOLUME_KEY");
        });
        StandIn.LoadFirstScene("Option");
        StandIn.Frame();
        // Shades gives the red channel of the On and Off images; 1 and 0.5 here means BGM starts
        // switched on.
        Assert.Equal(new[] { 1f, 0.5f }, Shades(bgm));

        // The BGM is off even when it was fading in.
        AudioManager.Instance.PlayBGM("menu_BGM_20150525", 3f);
        bgm.Off();
        se.Off();
        se.On();
        // 3.1 seconds outlasts the 3 second fade, so the BGM volume would have risen had Off not
        // stopped it.
        StandIn.Run(3.1f);
        Assert.Equal(new[] { 0.5f, 1f }, Shades(bgm));
        Assert.Equal(new[] { 1f, 0.5f }, Shades(se));
        // Off then On for the sound effects leaves them at 0.8, while the BGM stays at 0.
        Assert.Equal(new[] { 0f, 0.8f }, Volumes());

        // After a Relaunch and a fresh Option scene, both choices and both volumes come back from
        // what was saved.
        Relaunch();
        StandIn.LoadFirstScene("Option");
        StandIn.Frame();
        Assert.Equal(new[] { 0.5f, 1f }, Shades(bgm));
        Assert.Equal(new[] { 1f, 0.5f }, Shades(se));
        Assert.Equal(new[] { 0f, 0.8f }, Volumes());
    }

    /// <summary>
    /// Uses the key both as the object name and as settingName, and adds Images to both buttons so
    /// Shades can read their colours.
    /// </summary>
    static Option BuildOption(string key)
    {
        var option = Build<Option>(key);
        option.settingName = key;
        option.onButton.gameObject.AddComponent<Image>();
        option.offButton.gameObject.AddComponent<Image>();
        return option;
    }

    static float[] Shades(Option option)
    {
        return new[] { option.onButton, option.offButton }.Select(b => b.GetComponent<Image>().color.r).ToArray();
    }

    // The BGM's and the sound effects' volumes as the AudioManager plays them.
    static float[] Volumes()
    {
        // Read in GetComponentsInChildren order, which the asserts treat as BGM first and sound
        // effects second.
        return AudioManager.Instance.GetComponentsInChildren<AudioSource>().Select(s => s.volume).ToArray();
    }

    [Fact]
    public void RenameChangesThePlayersNameAndTheIdIsShown()
    {
        Login("Rookie");
        StandIn.LoadFirstScene("Option");
        var setting = Build<PlayerSetting>();
        var idText = Build<UserIdText>();
        StandIn.Frame();
        Assert.Equal("Rookie", setting.nameInput.text);
        // The id text is the user id's plain ToString.
        Assert.Equal(UserManager.User.user_id.ToString(), idText.GetComponent<Text>().text);

        setting.nameInput.text = "Slugger";
        Loaded.Clear();
        setting.ChangeName();
        Assert.Equal("プレイヤー名を変更しました", CloseMessageBox());
        // Once the message is closed, the only load is Loading.
        Assert.Equal(new[] { "Loading" }, Loaded);
        // The new name is held both by the client's user and by the server's user row.
        Assert.Equal("Slugger", UserManager.User.user_name);
        Assert.Equal("Slugger", ServerUser.user.user_name);
    }

    // On a new device, the transfer screen with the id and password entered and sent.
    void Transfer(int id, string password)
    {
        NewDevice();
        StandIn.LoadFirstScene("Logo");
        // Kept in the transfer field so the tests can inspect its panels after the helper returns.
        transfer = Build<ModelChangeController>();
        // Both result panels start hidden, so whichever one shows afterwards is the outcome of
        // this transfer.
        transfer.completePanel.SetActive(false);
        transfer.errorPanel.SetActive(false);
        transfer.userIdInput.text = id.ToString();
        transfer.passwordInput.text = password;
        transfer.OnClick();
        // The form panel hides on success and on refusal alike, so this wait serves both cases.
        RunUntil(() => !transfer.formPanel.activeSelf);
    }

    ModelChangeController transfer;

    [Fact]
    public void DeviceTransferMovesTheAccountToTheNewDevice()
    {
        Login("Mover");
        var id = UserManager.User.user_id;
        // GAME_DATA_DIR is saved before Transfer calls NewDevice, so setting it back later returns
        // to the old device.
        var oldDevice = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        var setPassword = Build<SetModelChangePasswordController>();
        // pass12 is six characters, the shortest length the rules accept.
        setPassword.passwordInput.text = setPassword.confirmPasswordInput.text = "pass12";
        setPassword.OnClick();
        Assert.Equal("引継ぎ用パスワードを\n設定しました。", CloseMessageBox());

        Transfer(id, "pass12");
        Assert.True(transfer.completePanel.activeSelf);
        Assert.False(transfer.errorPanel.activeSelf);

        // The new device starts with the account.
        Relaunch();
        TapStart();
        Assert.Equal(new[] { "Home" }, Loaded);
        Assert.Equal(id, UserManager.User.user_id);
        Assert.Equal("Mover", UserManager.User.user_name);

        // The old device's copy is no longer known.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDevice);
        Relaunch();
        TapStart();
        // The old device's start is refused with this message and a request to quit.
        Assert.Equal("データ移行後の\n古い端末では\nご利用できません。(0)", CloseMessageBox());
        Assert.True(StandIn.QuitRequested);
    }

    [Fact]
    public void TransferPasswordRulesAndARefusedTransfer()
    {
        Login();
        var id = UserManager.User.user_id;
        var setPassword = Build<SetModelChangePasswordController>();
        // Requests are counted before the cases, so Calls counts only the SetModelChangePassword
        // requests the cases cause.
        var requests = Server.Requests.Count;
        // Five and eleven characters fail the length rule; a five-character password with a
        // different confirmation still gets the length message, so length is checked before
        // matching, and only two valid-length but different inputs get the second message.
        var cases = new[]
        {
            Tuple.Create("abc12", "abc12", "パスワードは\n６～１０文字で\nご入力ください。"),
            Tuple.Create("abcdefghijk", "abcdefghijk", "パスワードは\n６～１０文字で\nご入力ください。"),
            Tuple.Create("abc12", "abc123", "パスワードは\n６～１０文字で\nご入力ください。"),
            Tuple.Create("abc123", "abc124", "パスワードと\n確認用パスワードが\n異なっています。"),
        };
        foreach (var c in cases)
        {
            setPassword.passwordInput.text = c.Item1;
            setPassword.confirmPasswordInput.text = c.Item2;
            setPassword.OnClick();
            Assert.Equal(c.Item3, CloseMessageBox());
        }
        // None of the rejected inputs reached the server.
        Assert.Equal(0, Calls("SetModelChangePassword", requests));

        // Ten characters, the longest length the rules accept.
        setPassword.passwordInput.text = setPassword.confirmPasswordInput.text = "abcdefghij";
        setPassword.OnClick();
        Assert.Equal("引継ぎ用パスワードを\n設定しました。", CloseMessageBox());

        // A wrong password is refused: the error panel, and nothing is saved on the new device.
        Transfer(id, "abcdefghi");
        Assert.True(transfer.errorPanel.activeSelf);
        Assert.False(transfer.completePanel.activeSelf);
        Assert.False(File.Exists(Application.persistentDataPath + AccountFile));
        transfer.Close();
        Assert.True(transfer.formPanel.activeSelf);
        Assert.False(transfer.errorPanel.activeSelf);
    }

    [Fact]
    public void CacheClearEmptiesTheMasterAndImageCaches()
    {
        Login();
        StandIn.LoadFirstScene("Home");
        var card = Build<PlayerImage>();
        card.LoadByPlayerId(1);
        // Loading the card waits up to 5 seconds; it is what puts a file in the image cache
        // checked below.
        RunUntil(() => card.GetComponent<RawImage>().texture != null, 5);
        var cache = Application.temporaryCachePath;
        Assert.NotEmpty(Directory.GetFiles(cache + "/master"));
        Assert.NotEmpty(Directory.GetFiles(cache + "/image"));

        Build<CacheClearButton>().OnClick();
        Assert.False(Directory.Exists(cache + "/master"));
        Assert.False(Directory.Exists(cache + "/image"));
        // A second press finds nothing left to clear.
        Build<CacheClearButton>().OnClick();

        // The next launch syncs the master data afresh and downloads the card again.
        Relaunch();
        var requests = Server.Requests.Count;
        TapStart();
        Assert.Equal(new[] { "Home" }, Loaded);
        // No syncMaster request after the relaunch carries last_sync, so the sync starts from
        // nothing rather than from a saved point.
        Assert.All(Server.Requests.Skip(requests).Where(r => r.StartsWith("syncMaster ")), r => Assert.DoesNotContain("last_sync", r));
        // NPC pitcher 106 is back in the master data after the fresh sync.
        Assert.NotNull(NpcPitcherMaster.Instance.Get(106));
        card = Build<PlayerImage>();
        card.LoadByPlayerId(1);
        RunUntil(() => card.GetComponent<RawImage>().texture != null, 5);
    }

    [Fact]
    public void InquiryWebPagesAndQuit()
    {
        Login();
        StandIn.LoadFirstScene("Option");
        Build<SendInquiryButton>().OnClick();
        // Single requires exactly one opened URL; it is unescaped so the body lines can be matched
        // as plain text.
        var mail = Uri.UnescapeDataString(StandIn.OpenedUrls.Single());
        Assert.StartsWith("mailto:support@inquiry.example?subject=", mail);
        foreach (var line in new[] { "Device : " + SystemInfo.deviceModel, "OS : " + SystemInfo.operatingSystem, "App Version : 1.0.0", "User ID : " + UserManager.User.user_id })
        {
            // Each detail must start a line of its own.
            Assert.Contains("\n" + line, mail);
        }

        // Each page opens, shown, in the web view; closing a panel on the Help page reloads it.
        WebViewObject view = null;
        ClosePanelButton close = null;
        OnScene("Help", () =>
        {
            view = Build<Help>().gameObject.AddComponent<WebViewObject>();
            close = Build<ClosePanelButton>();
            close.history = false;
        });
        OnScene("Info", () => view = Build<Info>().gameObject.AddComponent<WebViewObject>());
        OnScene("Policy", () => view = Build<Policy>().gameObject.AddComponent<WebViewObject>());
        foreach (var page in new[] { "info", "policy", "help" })
        {
            // The scene names are the page names with a capital first letter: Info, Policy and
            // Help.
            SceneManager.LoadScene(char.ToUpper(page[0]) + page.Substring(1));
            StandIn.Frame();
            StandIn.Frame();
            Assert.Equal("http://game.example/webview/sp/" + page + "/", view.url);
            Assert.True(view.visible);
        }
        // shown keeps the Help view; closing the panel reloads Help, the old view is destroyed
        // (Unity null) and view refers to the new one, again on the help page.
        var shown = view;
        close.OnClick();
        StandIn.Frame();
        StandIn.Frame();
        Assert.True(shown == null);
        Assert.Equal("http://game.example/webview/sp/help/", view.url);

        Build<QuitButton>().OnClick();
        Assert.True(StandIn.QuitRequested);
    }

    [Fact]
    public void TipsFromTheMasterDataChangeOnTheTimer()
    {
        Login();
        StandIn.LoadFirstScene("Loading");
        var tip = Build<TipController>();
        // A 3 second timer: after 2.9 seconds the title is unchanged, and each change must come
        // within a further 0.2 seconds.
        tip.autoChangeTimer = 3;
        StandIn.Frame();
        var seen = new[] { tip.title.text };
        StandIn.Run(2.9f);
        Assert.Equal(seen[0], tip.title.text);
        for (var i = 0; i < 2; i++)
        {
            RunUntil(() => tip.title.text != seen.Last(), 0.2f);
            // Each new title differs from the one before it, giving three titles in all.
            seen = seen.Concat(new[] { tip.title.text }).ToArray();
            StandIn.Run(2.9f);
        }
        // Sorted, the three titles seen are exactly these, each appearing once.
        Assert.Equal(new[] { "Condition", "Stamina", "Tickets" }, seen.OrderBy(t => t));
        // The body shown is the master row's body for the title on screen.
        Assert.Equal(TipMaster.Instance.ToArray().Single(t => t.tips_title == tip.title.text).tips_body, tip.body.text);
    }
}

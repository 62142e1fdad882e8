/*
 * Drives the home screen's economy end to end. Each test edits the server's user row, lets the
 * client sync or build a screen component, and steps frames until a condition holds. It then
 * checks both the client's managers and the server row. The constructor leaves every test logged
 * in on Home with the two loading overlays hooked to their scenes. Answer, Opened and the Home*
 * builders are shared by many tests: each builder hides a panel's windows and then runs one frame,
 * so what the panel shows afterwards comes from the panel's own logic.
 */
using System;
using System.Globalization;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home screen's economy: present box, items, stamina, tickets, the shop and the reward video.
/// </summary>
public class EconomyTests : Harness
{
    /// <summary>
    /// The scene hooks are registered before any scene loads, so every later load of Loading or
    /// LoadingAdBonus creates the object that Showing looks for.
    /// </summary>
    public EconomyTests()
    {
        // The loading overlays: while one is up its object is found.
        OnScene("Loading", () => new GameObject("LoadingOverlay"));
        OnScene("LoadingAdBonus", () => new GameObject("AdBonusOverlay"));
        StandIn.LoadFirstScene("Home");
        Login();
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so a destroyed overlay and a hidden box both
    /// read as not showing.
    /// </summary>
    static bool Showing(string name)
    {
        return GameObject.Find(name) != null;
    }

    static string At(int secondsFromNow)
    {
        // Local time plus an offset, in the server's date string form. The invariant culture keeps
        // the locale from changing the pattern. At(-60) is a date a minute past and already due,
        // and At(3600) is one an hour away.
        return DateTime.Now.AddSeconds(secondsFromNow).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>Waits for the message box with this text, then answers it.</summary>
    static void Answer(string text, Action<MessageBox> click)
    {
        // The first wait also matches the text, because another box may be open. The second wait
        // ends only when that box closes or changes text, so a following Answer with new text
        // never matches the box just answered.
        RunUntil(() => OpenMessageBox() != null && OpenMessageBox().messageText.text == text);
        click(OpenMessageBox());
        RunUntil(() => OpenMessageBox() == null || OpenMessageBox().messageText.text != text);
    }

    static T Opened<T>(string prefab) where T : Component
    {
        // One frame first, so the box created by the preceding call exists. Unity names
        // instantiated prefabs with a (Clone) suffix.
        StandIn.Frame();
        return GameObject.Find(prefab + "(Clone)").GetComponent<T>();
    }

    static void AssertLabels(GameObject contents, params string[] expected)
    {
        // Both sides are sorted ordinally, so row order does not matter. Every label, duplicates
        // included, must still match exactly.
        var labels = contents.GetComponentsInChildren<Text>().Select(t => t.text);
        Assert.Equal(expected.OrderBy(t => t, StringComparer.Ordinal), labels.OrderBy(t => t, StringComparer.Ordinal));
    }

    // ---- present box and items ----

    static void GivePresents(params int[] presentIds)
    {
        // Locking Server.State makes the id counter and the row list change together, with respect
        // to anything else holding that lock.
        lock (Server.State)
        {
            foreach (var id in presentIds)
            {
                var present = PresentMaster.Instance.Get(id);
                // The shown name follows the present's type: the item's name, the player's name,
                // or one fixed label for any other type.
                var name = present.present_type == PresentData.Type.ITEM ? ItemMaster.Instance.Get(present.present_type_id).item_name
                    : present.present_type == PresentData.Type.PLAYER ? PlayerMaster.Instance.Get(present.present_type_id).player_name : "メガホン";
                // The pre-increment gives each row a fresh id. Status 1 marks a present as not yet
                // received, and the tests later see it become 2.
                ServerUser.user_presents.Add(new PresentRow
                {
                    user_present_id = ++Server.State.last_user_present_id, user_id = UserManager.User.user_id,
                    present_id = id, present_name = name, present_amount = present.present_amount, status = 1,
                });
            }
        }
        // Sync brings the new rows into the client's managers. Without it, the present button
        // would see no waiting presents.
        Run(UserManager.Instance.Sync());
    }

    PresentButton HomePresentButton()
    {
        // The Button starts forced off, so the interactable value seen after the frame is the one
        // the component sets itself.
        var button = Build<PresentButton>();
        button.GetComponent<Button>().interactable = false;
        StandIn.Frame();
        return button;
    }

    [Fact]
    public void PresentBoxReceivesOneThenAll()
    {
        // The three presents give the three rows checked below: player 25 once, one stamina drink,
        // and 50 megaphones.
        GivePresents(1, 21, 31);
        var row = Prefab("PresentRow", go =>
        {
            go.AddComponent<UserPresentView>();
            Child<Text>(go.transform, "Label").text = "{NAME} {AMOUNT}{UNIT}";
            Child<Button>(go.transform, "ReceiveButton");
        });
        Present box = null;
        // The box is captured only when the Present scene loads, so it stays null until the
        // button's click loads that scene.
        OnScene("Present", () => { box = Build<Present>(); box.prefab = row; });
        var button = HomePresentButton();
        Assert.True(button.GetComponent<Button>().interactable);

        button.OnClick();
        RunUntil(() => box != null && box.contents.transform.childCount == 3);
        var player = PlayerMaster.Instance.Get(25).player_name;
        AssertLabels(box.contents, player + " 1", "Stamina drink 1個", "メガホン 50個");

        // The parent of the matching label is the drink's own row, and its button receives just
        // that one present.
        var drink = box.contents.GetComponentsInChildren<Text>().Single(t => t.text.StartsWith("Stamina")).transform.parent;
        drink.GetComponentInChildren<Button>().onClick.Invoke();
        RunUntil(() => box.contents.transform.childCount == 2);
        StandIn.Frame();
        // A single receive loads Loading exactly once and leaves no overlay behind. The drink
        // count goes from the starting 1 to 2.
        Assert.Equal(1, Loaded.Count(s => s == "Loading"));
        Assert.False(Showing("LoadingOverlay"));
        Assert.Equal(2, UserItemManager.Instance.GetAmount(ItemData.ItemID.RECOVERY_STAMINA));

        // Receive-all empties the list. Megaphones go from 1000 + 50 to 1050, player 25 joins the
        // team, and every server row moves to status 2.
        box.ReceiveAll();
        RunUntil(() => box.contents.transform.childCount == 0);
        StandIn.Frame();
        Assert.False(Showing("LoadingOverlay"));
        Assert.Equal(1050, UserManager.UserStatus.megaphone);
        Assert.NotNull(TeamMemberManager.Instance.Get(25));
        Assert.False(UserPresentManager.Instance.Exist(UserPresentData.Status.NOT_RECEIVED));
        Assert.True(ServerUser.user_presents.All(p => p.status == 2));
    }

    [Fact]
    public void PresentButtonOpensWhenPresentsWaitOrTheAdPresentIsDue()
    {
        // The button turns on only when a present is waiting or the ad present date has passed.
        // With no presents and no date it stays off, a date an hour ahead also leaves it off, and
        // a date a minute past turns it on.
        Assert.False(HomePresentButton().GetComponent<Button>().interactable);

        OnServer(u => u.status.ad_present_date = At(3600));
        Assert.False(HomePresentButton().GetComponent<Button>().interactable);

        OnServer(u => u.status.ad_present_date = At(-60));
        Assert.True(HomePresentButton().GetComponent<Button>().interactable);

        OnServer(u => u.status.ad_present_date = null);
        GivePresents(2);
        Assert.True(HomePresentButton().GetComponent<Button>().interactable);
    }

    [Fact]
    public void ItemListShowsOwnedItemsButMegaphone100()
    {
        // Two MEGAPHONE100 items are owned, yet no row for them is expected below, so the list
        // leaves that item out.
        OnServer(u => u.AddItem((int)ItemData.ItemID.MEGAPHONE100, 2));
        var row = Prefab("ItemRow", go =>
        {
            go.AddComponent<ItemView>();
            Child<Text>(go.transform, "Label").text = "{NAME} x{AMOUNT}";
            Child<ItemImage>(go.transform, "Icon");
        });
        var panel = Build<ItemPanel>();
        panel.itemPanelPrefab = row;
        // A count of stamina items beside the list (ItemAmountText is internal to the game).
        var count = new GameObject("StaminaItemCount");
        count.SetActive(false);
        // The type is looked up by name in the game's assembly. The object stays inactive while
        // the field is set, and Unity defers Awake on an inactive object, so the component's
        // start-up reads RECOVERY_STAMINA rather than the default.
        var amount = count.AddComponent(typeof(TextBase).Assembly.GetType("ItemAmountText"));
        amount.GetType().GetField("itemId").SetValue(amount, ItemData.ItemID.RECOVERY_STAMINA);
        count.SetActive(true);
        StandIn.Frame();

        AssertLabels(panel.itemContents, "Stamina drink x1", "Condition drink x1", "Strategy board (1.5h) x1", "Base running x3",
            "Practice swing x3", "Fighting spirit x30");
        var icons = panel.itemContents.GetComponentsInChildren<ItemImage>().Select(i => i.GetComponent<Image>().sprite.name);
        // At least one icon must resolve to this sprite path. The count beside the list reads 1,
        // the single stamina drink.
        Assert.Contains("Sprite/Common/item/item26", icons);
        Assert.Equal("1", count.GetComponent<Text>().text);
    }

    // ---- stamina ----

    [Fact]
    public void StaminaItemRecoversStaminaAndTheBoxCloses()
    {
        // Stamina is 10 and its clock has just restarted, so no point is credited during the test
        // and the header reads 10/50.
        OnServer(u => { u.status.stamina_curr = 10; u.status.dt_stamina = At(0); });
        var header = Build<HeaderPanelController>();
        StandIn.Frame();
        Assert.Equal("10/50", header.lifeText.text);

        header.RecoverStamina();
        var box = Opened<StaminaMessageBox>("StaminaMessageBox");
        Assert.True(box.staminaButton.interactable && box.megaphoneButton.interactable);
        // Using the item refills to 50, uses up the only drink on both client and server, and
        // stops the timer at 0:00.
        box.RecoverStamina("item");
        Answer("スタミナを回復しました", b => b.ClickOKButton());
        box.Close();
        StandIn.Frame();

        Assert.False(Showing("StaminaMessageBox(Clone)"));
        Assert.False(Showing("LoadingOverlay"));
        Assert.Equal("50/50", header.lifeText.text);
        Assert.Equal("0:00", header.timerText.text);
        Assert.Equal(0, UserItemManager.Instance.GetAmount(ItemData.ItemID.RECOVERY_STAMINA));
        Assert.Equal(0, ServerUser.ItemAmount(1));
    }

    [Fact]
    public void StaminaRecoveryRules()
    {
        var header = Build<HeaderPanelController>();
        // The server's call count is taken first, so later checks count only the calls these steps
        // make.
        int calls = Calls("RecoverStamina");

        // Full stamina: nothing to recover.
        header.RecoverStamina();
        var box = Opened<StaminaMessageBox>("StaminaMessageBox");
        Assert.False(box.staminaButton.interactable || box.megaphoneButton.interactable);
        box.Close();

        // No stamina item: only megaphones, after a YES.
        OnServer(u => { u.status.stamina_curr = 10; u.status.dt_stamina = At(0); u.SpendItem(1, 1); });
        header.RecoverStamina();
        box = Opened<StaminaMessageBox>("StaminaMessageBox");
        Assert.False(box.staminaButton.interactable);
        Assert.True(box.megaphoneButton.interactable);
        const string ask = "100メガホンを使用して\nスタミナを回復しても\nよろしいですか？";
        box.RecoverStamina("megaphone");
        Answer(ask, b => b.ClickNoButton());
        // NO sends nothing to the server. The YES that follows spends 100 of 1000, leaving 900,
        // and refills stamina to 50.
        Assert.Equal(calls, Calls("RecoverStamina"));
        box.RecoverStamina("megaphone");
        Answer(ask, b => b.ClickYesButton());
        Answer("スタミナを回復しました", b => b.ClickOKButton());
        Assert.Equal(50, UserManager.UserStatus.stamina_curr);
        Assert.Equal(900, UserManager.UserStatus.megaphone);

        // Tapped again on the open box, now full: the server refuses and the loading screen goes.
        box.RecoverStamina("megaphone");
        Answer(ask, b => b.ClickYesButton());
        // The second YES is call number two. It reaches the server, and the unchanged 900 shows
        // that nothing was spent on a full bar.
        RunUntil(() => Calls("RecoverStamina") == calls + 2);
        StandIn.Frame();
        Assert.False(Showing("LoadingOverlay"));
        Assert.Equal(900, ServerUser.status.megaphone);

        // Below 100 megaphones the shop opens instead; its Back closes it over Home.
        BackButton shopBack = null;
        OnScene("Shop", () => shopBack = Build<BackButton>());
        // 99 is below the 100 price, so the tap loads Shop without asking and without a server
        // call, and stamina stays at 10.
        OnServer(u => { u.status.stamina_curr = 10; u.status.megaphone = 99; });
        box.RecoverStamina("megaphone");
        StandIn.Frame();
        Assert.Contains("Shop", Loaded);
        Assert.Equal(calls + 2, Calls("RecoverStamina"));
        Assert.Equal(10, ServerUser.status.stamina_curr);
        shopBack.OnClick();
        StandIn.Frame();
        // Unity's equality reports a destroyed component as null, so this shows that Back
        // destroyed the shop and left Home loaded.
        Assert.True(shopBack == null);
        Assert.Equal("Home", Application.loadedLevelName);
    }

    // ---- tickets ----

    RecoverTicketButton OpenTicketBox(TicketPanelController panel)
    {
        // Opens the ticket box from the panel and returns the recover button inside its clone.
        panel.RecoverTicket();
        return Opened<RecoverTicketButton>("TicketMessageBox");
    }

    [Fact]
    public void TicketsRecoverForThreeHundredMegaphones()
    {
        Run(GameManager.Instance.CheckEvent());
        OnServer(u => { u.status.ticket_curr = 1; u.status.dt_ticket = At(0); });
        var panel = Build<TicketPanelController>();
        var button = OpenTicketBox(panel);
        Assert.Equal("1/5", panel.lifeText.text);
        Assert.True(button.GetComponent<Button>().interactable);

        // 300 of 1000 megaphones are spent, leaving 700 on both sides, and tickets go from 1 to
        // the maximum of 5.
        button.OnClick();
        Answer("「300メガホン」を使用して\nチケットを回復しますか？", b => b.ClickYesButton());
        Answer("チケットを回復しました", b => b.ClickOKButton());
        StandIn.Frame();
        Assert.Equal("5/5", panel.lifeText.text);
        Assert.Equal(700, UserManager.UserStatus.megaphone);
        Assert.Equal(700, ServerUser.status.megaphone);
    }

    [Fact]
    public void TicketRecoveryRefusesFullTicketsAndFewMegaphones()
    {
        Run(GameManager.Instance.CheckEvent());
        var button = OpenTicketBox(Build<TicketPanelController>());
        int calls = Calls("RecoverTicket");

        // Full tickets stay full however long the ticket panel runs (90 minutes, on a fast clock).
        Time.timeScale = 60;
        // At timeScale 60, about 90.02 seconds of running covers 5401 game seconds, one second
        // past a 5400-second ticket period. The scale is reset so that later steps run at normal
        // speed.
        StandIn.Run(5401 / 60f);
        Time.timeScale = 1;
        button.OnClick();
        Answer("チケットは既に\n全回復しています。", b => b.ClickOKButton());

        OnServer(u => { u.status.ticket_curr = 1; u.status.dt_ticket = At(0); });
        button.OnClick();
        Answer("「300メガホン」を使用して\nチケットを回復しますか？", b => b.ClickNoButton());

        // Megaphones spent elsewhere since the last sync: the server refuses and the loading screen goes.
        OnServer(u => u.status.megaphone = 299, false);
        button.OnClick();
        Answer("「300メガホン」を使用して\nチケットを回復しますか？", b => b.ClickYesButton());
        // A single new call shows that the refused request did reach the server.
        RunUntil(() => Calls("RecoverTicket") == calls + 1);
        StandIn.Frame();
        Assert.False(Showing("LoadingOverlay"));

        // After the sync the client sees 299, under the 300 price, so the tap opens Shop without a
        // server call and tickets stay at 1.
        Run(UserManager.Instance.Sync());
        button.OnClick();
        StandIn.Frame();
        Assert.Contains("Shop", Loaded);
        Assert.Equal(calls + 1, Calls("RecoverTicket"));
        Assert.Equal(1, UserManager.UserStatus.ticket_curr);
    }

    // ---- countdowns ----

    [Fact]
    public void CountdownsCreditOnePointPerPeriodUpToTheMaximum()
    {
        OnServer(u =>
        {
            u.status.stamina_curr = 49;
            // 50 of stamina's 60-second period and 5390 of the 5400-second ticket period are
            // already used, so both remainders come to about 10 seconds. They are read from the
            // synced elapsed times rather than assumed.
            u.status.dt_stamina = At(-50);
            u.status.ticket_curr = 4;
            u.status.dt_ticket = At(-5390);
        });
        float synced = Time.time;
        int staminaLeft = 60 - UserManager.UserStatus.stamina_elapsed_time;
        int ticketLeft = 5400 - UserManager.UserStatus.ticket_elapsed_time;
        var header = Build<HeaderPanelController>();
        var tickets = Build<TicketPanelController>();
        StandIn.Frame();
        Assert.Equal("49/50", header.lifeText.text);
        // After one frame each timer shows one second less than the remainder measured at sync.
        Assert.Equal(string.Format("0:{0:00}", staminaLeft - 1), header.timerText.text);
        Assert.Equal("4/5", tickets.lifeText.text);
        Assert.Equal(string.Format("00:{0:00}", ticketLeft - 1), tickets.timerText.text);

        RunUntil(() => header.lifeText.text == "50/50");
        // Each point must arrive within 0.05 s of its remainder from the sync time, neither early
        // nor late. Each timer then stops at 0:00.
        Assert.InRange(Time.time - synced, staminaLeft - 0.05f, staminaLeft + 0.05f);
        Assert.Equal("0:00", header.timerText.text);
        RunUntil(() => tickets.lifeText.text == "5/5");
        Assert.InRange(Time.time - synced, ticketLeft - 0.05f, ticketLeft + 0.05f);
        Assert.Equal("0:00", tickets.timerText.text);

        // Full, the count stays at the maximum however long the header runs.
        StandIn.Run(130);
        Assert.Equal(50, UserManager.UserStatus.stamina_curr);
        Assert.Equal("50", Build<StaminaText>().GetComponent<Text>().text);
    }

    // ---- shop ----

    [Fact]
    public void PaidPurchaseCreditsTheMegaphones()
    {
        var shop = Build<Purchaser>();
        StandIn.Frame();
        // Marked as paid, the 480 pack takes 1000 to 1480 on both sides. The server also logs a
        // BuyMegaphone request that names megap_480.
        StandInStore.MarkNextPurchasePaid();
        shop.BuyMegaphone(480);
        RunUntil(() => UserManager.UserStatus.megaphone == 1480);
        Assert.Equal(1480, ServerUser.status.megaphone);
        Assert.Contains(Server.Requests, r => r.StartsWith("BuyMegaphone ") && r.Contains("\"megap_480\""));
    }

    [Fact]
    public void UnpaidPurchaseCreditsNothing()
    {
        var shop = Build<Purchaser>();
        StandIn.Frame();
        int calls = Calls("BuyMegaphone");
        shop.BuyMegaphone(480);
        // Restoring is for Apple's stores only; here it does nothing.
        shop.RestorePurchases();
        // One second gives any purchase callback time to arrive. There is still no BuyMegaphone
        // call, and both sides stay at 1000.
        StandIn.Run(1);
        Assert.Equal(calls, Calls("BuyMegaphone"));
        Assert.Equal(1000, UserManager.UserStatus.megaphone);
        Assert.Equal(1000, ServerUser.status.megaphone);
    }

    // ---- reward video and lottery ----

    // The home screen with the reward video's dialog (hidden until the panel offers it).
    static MovieRewardPanel HomeVideoPanel()
    {
        // The utility is built only if none is active. Each call builds a new panel with its
        // dialog and finish panel hidden, so after the frame the dialog's state is the panel's own
        // choice.
        if (!Showing("AdfurikunMovieRewardUtility"))
        {
            Build<AdfurikunMovieRewardUtility>();
        }
        var panel = Build<MovieRewardPanel>();
        panel.dialog.SetActive(false);
        Build<MovieRewardPlayButton>("PlayButton", panel.dialog.transform).finishPanel.SetActive(false);
        StandIn.Frame();
        return panel;
    }

    // Comes back to the home screen until the video is offered (one visit in two).
    static MovieRewardPlayButton OfferVideo()
    {
        MovieRewardPanel panel;
        // There is no limit on passes, and each pass builds one more panel.
        do
        {
            panel = HomeVideoPanel();
        }
        while (!panel.dialog.activeSelf);
        return panel.GetComponentInChildren<MovieRewardPlayButton>();
    }

    [Fact]
    public void RewardVideoPlaysAndSetsTheNextPresentDate()
    {
        var button = OfferVideo();
        button.OnClick();
        // The overlay shows while the video plays and is gone once the finish panel appears. The
        // finish text then shows the two-hour wait.
        RunUntil(() => Showing("LoadingOverlay"));
        RunUntil(() => button.finishPanel.activeSelf);
        Assert.False(Showing("LoadingOverlay"));
        RunUntil(() => button.finishText.text == "抽選券獲得まで2時間");
        Assert.False(button.playPanel.activeSelf);

        var date = DateTime.Parse(ServerUser.status.ad_present_date, CultureInfo.InvariantCulture);
        // The server's date must fall within the last minute of now plus two hours, and the client
        // must hold the same string.
        Assert.InRange(date, DateTime.Now.AddHours(2).AddMinutes(-1), DateTime.Now.AddHours(2));
        Assert.Equal(ServerUser.status.ad_present_date, UserManager.UserStatus.ad_present_date);
    }

    [Fact]
    public void RewardVideoRules()
    {
        // Two videos were watched today: the third one earns the ticket at the next 8:00.
        PlayerPrefs.SetInt("ad_count", 2);
        PlayerPrefs.SetString("ad_date", DateTime.Now.ToShortDateString());
        // Forty visits with the dialog shown 10 to 30 times checks the one-in-two offer with a
        // wide margin.
        var offered = Enumerable.Range(0, 40).Count(i => HomeVideoPanel().dialog.activeSelf);
        Assert.InRange(offered, 10, 30);
        var button = OfferVideo();
        StandIn.Run(1.5f);
        button.OnClick();
        RunUntil(() => button.finishText.text.StartsWith("抽選券獲得まで"));
        // No Loading scene is loaded on this path. The day's count becomes 3, and the date lands
        // at 8:00 within the next day.
        Assert.DoesNotContain("Loading", Loaded);
        Assert.Equal(3, PlayerPrefs.GetInt("ad_count"));
        var date = DateTime.Parse(ServerUser.status.ad_present_date, CultureInfo.InvariantCulture);
        Assert.Equal(new TimeSpan(8, 0, 0), date.TimeOfDay);
        Assert.InRange(date, DateTime.Now, DateTime.Now.AddDays(1));

        // While a lottery ticket is pending no video is offered.
        Assert.Equal(0, Enumerable.Range(0, 10).Count(i => HomeVideoPanel().dialog.activeSelf));
    }

    KujiPanel HomeKujiPanel()
    {
        // Both windows start hidden, so after the frame the kuji window's state is the panel's own
        // choice.
        var kuji = Build<KujiPanel>();
        kuji.kujiWindow.SetActive(false);
        kuji.resultWindow.SetActive(false);
        StandIn.Frame();
        return kuji;
    }

    void Draw(KujiPanel kuji)
    {
        kuji.Click();
        // Waiting for the overlay to appear and then go means the draw's request and its result
        // are done before the caller checks.
        RunUntil(() => Showing("AdBonusOverlay"));
        RunUntil(() => !Showing("AdBonusOverlay"));
    }

    [Fact]
    public void LotteryDrawsAnItemPresentOnceTheDateHasPassed()
    {
        OnServer(u => u.status.ad_present_date = At(-60));
        var kuji = HomeKujiPanel();
        Assert.True(kuji.kujiWindow.activeSelf);

        Draw(kuji);
        // A draw swaps the kuji window for the result window. It adds exactly one unreceived
        // present, of item type, whose item the result image shows, and it clears the server's
        // date.
        Assert.True(kuji.resultWindow.activeSelf);
        Assert.False(kuji.kujiWindow.activeSelf);
        var won = UserPresentManager.Instance.ToArray().Single(p => p.status == UserPresentData.Status.NOT_RECEIVED);
        var present = PresentMaster.Instance.Get(won.present_id);
        Assert.Equal(PresentData.Type.ITEM, present.present_type);
        Assert.Equal(present.present_type_id, kuji.itemImage.itemId);
        Assert.Null(ServerUser.status.ad_present_date);
    }

    [Fact]
    public void LotteryWaitsForTheDateAndDrawsOnlyOnce()
    {
        // With the date an hour away, the kuji window stays hidden.
        OnServer(u => u.status.ad_present_date = At(3600));
        Assert.False(HomeKujiPanel().kujiWindow.activeSelf);

        OnServer(u => u.status.ad_present_date = At(-60));
        var kuji = HomeKujiPanel();
        Draw(kuji);
        // The home screen shown again before the next sync offers the lottery again: nothing is won.
        var again = HomeKujiPanel();
        Assert.True(again.kujiWindow.activeSelf);
        Draw(again);
        // The second draw ends with both windows hidden, and the server still holds only the one
        // present from the first draw.
        Assert.False(again.resultWindow.activeSelf);
        Assert.False(again.kujiWindow.activeSelf);
        Assert.Single(ServerUser.user_presents);
    }
}

/*
 * Drives the quest path from the quest list through the stage list and the Inning screen to the
 * batting load, checking screen contents, swipe gestures and server counters. The constructor logs
 * in and registers a builder for each scene. BuildQuest builds the reward-slot panel prefab;
 * BuildInning places two batting orders 720 px apart under a 720 px wide view, so a slide by one
 * order width brings the other order into view. Go, OpenStage and Drag pump frames, time and mouse
 * input; Slot finds a player panel by order and position. Static fields such as Inning.quest,
 * Inning.stage and Stage.quest are set before a scene loads because the scene reads them at start.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The quest list, the stage list and the pre-game screen (Inning), up to the Batting load.
/// </summary>
public class QuestTests : Harness
{
    /// <summary>
    /// Set by the scene builders; a new object replaces the old one whenever its scene loads again.
    /// </summary>
    Quest quest;
    Stage stage;
    Inning inning;
    Image loading;

    public QuestTests()
    {
        Login();
        OnScene("Quest", () => quest = BuildQuest());
        OnScene("Stage", () => stage = Build<Stage>());
        OnScene("Inning", () => inning = BuildInning());
        OnScene("Loading", () => loading = Build<Image>("Loading"));
    }

    // The quest list with the QuestPanel prefab (five reward slots).
    static Quest BuildQuest()
    {
        // BuildingAssets is set only while the prefab is built and is cleared before Quest itself
        // is built.
        StandIn.BuildingAssets = true;
        var panel = Build<QuestPanel>();
        // The array is sized before Fill. The loop then uses each entry's transform, so Fill is
        // relied on to create all five slots.
        panel.getPlayers = new GameObject[5];
        StandIn.Fill(panel);
        foreach (var slot in panel.getPlayers)
        {
            Child<PlayerImage>(slot.transform, "Image");
            Child<Text>(slot.transform, "Name");
            Child<Transform>(slot.transform, "Cleared");
        }
        StandIn.BuildingAssets = false;
        var built = Build<Quest>();
        built.prefabQuestPanel = panel.gameObject;
        return built;
    }

    // The pre-game screen: two orders 720 px apart inside MaskPanel, the order switcher and the panels.
    static Inning BuildInning()
    {
        var built = Build<Inning>();
        // The view is centred at x 360 and is 720 wide. Order 1 sits at x 360 and order 2 at 1080,
        // so after a slide to order 2, order 1 is at 360 − 720 = −360.
        built.goView.transform.position = new Vector3(360, 640, 0);
        built.goView.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 600);
        for (int o = 1; o <= 2; o++)
        {
            Child<Transform>(built, "MaskPanel/PanelOrder" + o).position = new Vector3(360 + (o - 1) * 720, 640, 0);
            for (int i = 1; i <= 4; i++)
            {
                string slot = "MaskPanel/PanelOrder" + o + "/PanelPlayer" + i;
                // The portrait carries a Button so a slot can be chosen; its RawImage colour shows
                // selection (grey or white). The Condition icon's sprite is checked by name.
                Child<RawImage>(built, slot + "/Image").gameObject.AddComponent<Button>();
                Child<Image>(built, slot + "/Condition");
                Child<PlayerConditionButton>(built, slot + "/PlayerConditionButton");
            }
            // Switcher images whose sprites, switchOn and switch1On, show which order is in view.
            Child<Image>(built, "PanelSwitcher/ButtonDeck" + o);
            Child<Image>(built, "PanelSwitcher/OrderSW" + o);
        }
        Child<Transform>(built, "stageDetailPanel");
        // Detail panels start inactive; the tests check that opening them makes them active.
        Build<ConditionDetailPanel>("ConditionDetailPanel", built.transform).gameObject.SetActive(false);

        var bonus = Build<BonusMissionDetailPanel>("BonusMissionDetailPanel", built.transform);
        bonus.bonusMissionList = new GameObject[3];
        StandIn.Fill(bonus);
        // Four reward images, then a TextDetail and an Image for each mission row and for the
        // all-clear row.
        bonus.clearItems = Enumerable.Range(0, 4).Select(i => Child<ItemImage>(bonus, "Item" + i).GetComponent<Image>()).ToArray();
        foreach (var row in bonus.bonusMissionList.Concat(new[] { bonus.clearBonusPanel }))
        {
            Child<Text>(row.transform, "TextDetail");
            Child<Image>(row.transform, "Image");
        }
        bonus.gameObject.SetActive(false);

        var boards = Build<BoardDetailPanel>("BoardDetailPanel", built.transform);
        // Each board row gets its description and TextCnt, the held count the board test reads.
        foreach (var row in new[] { boards.boardOneObj, boards.boardTwoObj, boards.boardThreeObj })
        {
            Child<Text>(row.transform, "TextDetail");
            Child<Text>(row.transform, "TextCnt");
        }
        built.strategyBoardPanel.SetActive(false);

        var pitcher = built.pitcherDetailPanel;
        foreach (var course in new[] { "course_l", "course_l_d", "course_d", "course_r_d", "course_r" })
        {
            for (int n = 1; n <= 3; n++)
            {
                // Five courses times three markers; the test checks which markers are enabled for
                // the stage's pitcher.
                Child<RawImage>(pitcher, "BreakingBallPanel/" + course + "/" + n);
            }
        }
        // Template the panel fills in; the test expects the pitcher name followed by " 100".
        Child<Text>(pitcher, "Name").text = "{NAME} {CONTROL}";
        pitcher.gameObject.SetActive(false);
        return built;
    }

    void Go(string scene)
    {
        // Clearing Loaded first means the wait succeeds only on a new load. The extra 0.2 s lets
        // the scene's start-up work finish.
        Loaded.Clear();
        RunUntil(() => SceneLoaded(scene));
        StandIn.Run(0.2f);
    }

    QuestPanel[] QuestPanels()
    {
        return quest.contents.GetComponentsInChildren<QuestPanel>();
    }

    static void Drag(float fromX, float toX, float y = 640, float toY = 640)
    {
        // Press at the start, hold while moving for one frame, release at the end. The y defaults
        // to 640, the view's centre, and the 0.5 s afterwards lets any slide finish.
        StandIn.SetMouse(new Vector2(fromX, y), true);
        StandIn.Frame();
        StandIn.SetMouse(new Vector2(toX, toY), true);
        StandIn.Frame();
        StandIn.SetMouse(new Vector2(toX, toY), false);
        StandIn.Run(0.5f);
    }

    void OpenStage(int questId, int stageNumber)
    {
        Inning.quest = QuestMaster.Instance.Get(questId);
        // Stage ids run nine per quest, so quest 2 stage 7 is (2 − 1) * 9 + 7 = 16 and quest 1
        // stage 3 is 3.
        Inning.stage = StageMaster.Instance.Get((questId - 1) * 9 + stageNumber);
        StandIn.LoadFirstScene("Inning");
        StandIn.Run(0.2f);
    }

    Transform Slot(int order, int player)
    {
        // GameObject.Find returns only active objects, so MaskPanel must be active when this is
        // called.
        return GameObject.Find("MaskPanel").transform.Find("PanelOrder" + order + "/PanelPlayer" + player);
    }

    [Fact]
    public void QuestPanelLeadsThroughStageAndInningToBatting()
    {
        StandIn.LoadFirstScene("Quest");
        RunUntil(() => QuestPanels().Length > 0);
        QuestPanels()[0].OnClick();
        Go("Stage");
        var button = stage.contents.GetComponentInChildren<Button>();
        Assert.True(button.interactable);
        button.GetComponent<StagePanel>().OnClick();
        Go("Inning");

        Assert.Equal("Inning 1", inning.stageName.text);
        inning.StartGameButton();
        RunUntil(() => SceneLoaded("Batting"));

        var batting = Assert.IsType<BattingQuest>(SystemManager.battingBase);
        // Order 1 supplies batters 1 to 4; server and client agree on the stamina after the spend.
        Assert.Equal(new[] { 1, 2, 3, 4 }, batting.GetBatters().Select(m => m.player_id));
        Assert.Equal(101, batting.GetPitcher().npc_pitcher_id);
        Assert.Equal(45, ServerUser.status.stamina_curr);
        Assert.Equal(45, UserManager.UserStatus.stamina_curr);
    }

    [Fact]
    public void QuestLevelsListOnlyUnlockedQuestsAndSwipeSwitchesLevel()
    {
        // A player at END (after the skill tutorial) is synced again, as Home does, before the list.
        Run(UserManager.Instance.UpdateTutorialState(UserStatusData.TutorialState.END));
        Run(UserManager.Instance.Sync(true));
        StandIn.LoadFirstScene("Quest");
        RunUntil(() => QuestPanels().Length > 0 && ServerUser.status.tutorial_state == (int)UserStatusData.TutorialState.COMPLETE);
        Assert.Equal(UserStatusData.TutorialState.COMPLETE, UserManager.UserStatus.tutorial_state);
        // The player past the tutorial goes on to the quest's stages.
        QuestPanels()[0].OnClick();
        RunUntil(() => stage != null && stage.contents.transform.childCount > 0, 10);
        StandIn.LoadFirstScene("Quest");
        RunUntil(() => QuestPanels().Length > 0);

        // Quest 3 (level 1) and quest 2 (level 2) need quest 1: only quest 1 is listed, and level 2 stays hidden.
        Assert.Equal(new[] { "Spring camp" }, QuestPanels().Select(p => p.questName.text));
        Assert.Equal("0/9", QuestPanels()[0].clearText.text);
        // While quest 1 is uncleared, level 1 also lists just quest 1.
        quest.Change(1);
        StandIn.Run(0.2f);
        Assert.Equal("クエストレベル 1", quest.questLevel.text);
        Assert.Single(QuestPanels());

        // Clearing quest 1 unlocks quest 3 on level 1, so two panels show, with 9/9 and 0/9
        // cleared.
        OnServer(u => u.user_quests.Add(new GameServer.QuestRow { quest_id = 1, cleared = true, user_id = u.user.user_id }));
        StandIn.LoadFirstScene("Quest");
        RunUntil(() => QuestPanels().Length == 2);
        Assert.Equal(new[] { "9/9", "0/9" }, QuestPanels().Select(p => p.clearText.text));

        // A drag to the left is the next level, to the right the previous one; a short or vertical drag does nothing.
        Drag(500, 480);
        Drag(500, 500, 640, 200);
        Assert.Equal("クエストレベル 1", quest.questLevel.text);
        Drag(500, 300);
        Assert.Equal("クエストレベル 2", quest.questLevel.text);
        Assert.Equal(new[] { "Pennant race" }, QuestPanels().Select(p => p.questName.text));
        Drag(500, 300);
        Assert.Equal("クエストレベル 2", quest.questLevel.text);
        Drag(300, 500);
        Assert.Equal("クエストレベル 1", quest.questLevel.text);
        Assert.Equal(2, QuestPanels().Length);
    }

    [Fact]
    public void StagesShowUpToProgressAndOnlyTheCurrentOneIsClickable()
    {
        // With progress 2, stages 1 and 2 are listed as done and are not clickable; only stage 3,
        // the next one, is.
        OnServer(u => u.user_quests.Add(new GameServer.QuestRow { quest_id = 1, progress = 2, user_id = u.user.user_id }));
        Stage.quest = QuestMaster.Instance.Get(1);
        StandIn.LoadFirstScene("Stage");
        RunUntil(() => stage.contents.transform.childCount > 0);
        StandIn.Run(0.2f);

        var buttons = stage.contents.GetComponentsInChildren<Button>();
        Assert.Equal(new[] { "Stage1Button_on(Clone)", "Stage2Button_on(Clone)", "Stage3Button_off(Clone)" }, buttons.Select(b => b.name));
        Assert.Equal(new[] { false, false, true }, buttons.Select(b => b.interactable));
        buttons[2].GetComponent<StagePanel>().OnClick();
        Go("Inning");
        Assert.Equal("Inning 3", inning.stageName.text);

        // Without stamina for the stage, the stamina box opens and nothing is spent.
        OnServer(u => u.status.stamina_curr = 3);
        Loaded.Clear();
        int requests = Server.Requests.Count;
        inning.StartGameButton();
        StandIn.Run(0.5f);
        Assert.Equal(new[] { "StaminaMessageBox" }, Loaded);
        Assert.Equal(0, Calls("spendUserLife", requests));
        Assert.Equal(3, ServerUser.status.stamina_curr);
    }

    [Fact]
    public void InningShowsStageSwitchesOrdersAndStartsWithTheChosenBatter()
    {
        // A stage with one bonus mission and one reward lists just that one.
        OpenStage(2, 7);
        // Rows beyond the stage's single mission are left empty.
        inning.OpenBonusMissionDetailPanel();
        var rows = inning.transform.Find("BonusMissionDetailPanel").GetComponent<BonusMissionDetailPanel>().bonusMissionList;
        Assert.Equal(new[] { "Get a hit", "", "" }, rows.Select(r => r.transform.Find("TextDetail").GetComponent<Text>().text));

        OpenStage(1, 3);
        Assert.Equal("Inning 3", inning.stageName.text);
        Assert.Equal("Get 1 hit(s)", inning.mainMission.text);
        Assert.Equal(PlayerMaster.Instance.Get(93).player_name, inning.npcPitcherName.text);
        Assert.Equal("-5", inning.stamina.text);
        // An unchosen slot is grey; order 2's fourth player shows condition icon 3.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Slot(1, 2).Find("Image").GetComponent<RawImage>().color);
        Assert.Equal("Sprite/Conditions/condition3", Slot(2, 4).Find("Condition").GetComponent<Image>().sprite.name);

        // The pitcher panel, opened from its button, shows the stage's pitcher.
        var open = Build<OpenPanelButton>();
        open.panel = inning.pitcherDetailPanel.gameObject;
        open.OnClick();
        StandIn.Run(0.2f);
        Assert.Equal(PlayerMaster.Instance.Get(93).player_name + " 100", inning.pitcherDetailPanel.transform.Find("Name").GetComponent<Text>().text);
        Assert.False(inning.pitcherDetailPanel.transform.Find("BreakingBallPanel/course_r_d/2").GetComponent<RawImage>().enabled);
        Assert.True(inning.pitcherDetailPanel.transform.Find("BreakingBallPanel/course_r/2").GetComponent<RawImage>().enabled);

        // Bonus missions of the stage, none cleared yet; the all-clear bonus is 50 megaphones.
        inning.OpenBonusMissionDetailPanel();
        var bonus = inning.transform.Find("BonusMissionDetailPanel");
        Assert.True(bonus.gameObject.activeSelf);
        Assert.Equal("Get a two-base hit", bonus.GetComponent<BonusMissionDetailPanel>().bonusMissionList[1].transform.Find("TextDetail").GetComponent<Text>().text);
        Assert.Equal("50 メガホン", bonus.GetComponent<BonusMissionDetailPanel>().clearBonusText.text);

        // The button and a flick switch orders; a reversal during a slide wins; a flick out of the view does nothing.
        var order1 = GameObject.Find("PanelOrder1").transform;
        inning.MoveOrder(-1);
        StandIn.Run(0.5f);
        Assert.Equal(-360f, order1.position.x);
        Assert.Equal("switchOn", GameObject.Find("PanelSwitcher/OrderSW2").GetComponent<Image>().sprite.name);
        Drag(200, 400, 100, 100);
        Assert.Equal(-360f, order1.position.x);
        Drag(200, 400);
        Assert.Equal(360f, order1.position.x);
        Assert.Equal("switch1On", GameObject.Find("PanelSwitcher/ButtonDeck1").GetComponent<Image>().sprite.name);
        // The reversal is issued two frames into a slide and wins, so order 1 ends back at 360.
        inning.MoveOrder(-1);
        StandIn.Frame();
        StandIn.Frame();
        inning.MoveOrder(1);
        StandIn.Run(0.5f);
        Assert.Equal(360f, order1.position.x);
        Drag(400, 200);
        Assert.Equal(-360f, order1.position.x);

        // One-batter stage: the batter is the chosen slot of the order in view (order 2 = players 5-8).
        inning.SelectPlayer(2);
        Assert.Equal(Color.white, Slot(2, 3).Find("Image").GetComponent<RawImage>().color);
        inning.StartGameButton();
        RunUntil(() => SceneLoaded("Batting"));
        Assert.Equal(new[] { 7 }, SystemManager.battingBase.GetBatters().Select(m => m.player_id));
        Assert.Equal(103, SystemManager.battingBase.GetPitcher().npc_pitcher_id);
    }

    [Fact]
    public void ConditionIsRecoveredWithADrinkOrMegaphonesAndRefusedWithout()
    {
        // Condition 20 shows icon 2; recovery raises it to 100, which shows icon 5.
        OnServer(u => u.team_members.ForEach(m => m.cond = 20));
        OpenStage(1, 1);
        var panel = inning.transform.Find("ConditionDetailPanel").GetComponent<ConditionDetailPanel>();
        Assert.Equal("Sprite/Conditions/condition2", Slot(1, 1).Find("Condition").GetComponent<Image>().sprite.name);

        // A drink: no confirmation; the member is at his best, the drink is gone, the icon follows.
        Slot(1, 1).Find("PlayerConditionButton").GetComponent<PlayerConditionButton>().CallFunc();
        Assert.True(panel.gameObject.activeSelf);
        Assert.True(panel.yesButton.interactable);
        panel.YesButton();
        RunUntil(() => OpenMessageBox() != null);
        Assert.Equal("体調を回復しました", OpenMessageBox().messageText.text);
        OpenMessageBox().ClickOKButton();
        RunUntil(() => !panel.gameObject.activeSelf);
        StandIn.Run(0.1f);
        Assert.Equal(100, ServerUser.Member(1).cond);
        // Item 2 is the drink, and the only one is spent. loading is null because no Loading
        // overlay is left; that also holds for a destroyed Unity object.
        Assert.Equal(0, ServerUser.ItemAmount(2));
        Assert.Equal("Sprite/Conditions/condition5", Slot(1, 1).Find("Condition").GetComponent<Image>().sprite.name);
        Assert.True(loading == null);

        // No drink left: YES is off. Megaphones: asked first, 100 are spent.
        Slot(1, 2).Find("PlayerConditionButton").GetComponent<PlayerConditionButton>().CallFunc();
        Assert.False(panel.yesButton.interactable);
        panel.ChangeSelect("megaphone");
        panel.YesButton();
        RunUntil(() => OpenMessageBox() != null);
        // NO leaves the condition at 20. YES then spends 100 megaphones (1000 → 900).
        OpenMessageBox().ClickNoButton();
        StandIn.Run(0.2f);
        Assert.Equal(20, ServerUser.Member(2).cond);
        panel.YesButton();
        RunUntil(() => OpenMessageBox() != null);
        OpenMessageBox().ClickYesButton();
        RunUntil(() => OpenMessageBox() != null && OpenMessageBox().messageText.text == "体調を回復しました");
        OpenMessageBox().ClickOKButton();
        RunUntil(() => !panel.gameObject.activeSelf);
        Assert.Equal(100, ServerUser.Member(2).cond);
        Assert.Equal(900, ServerUser.status.megaphone);

        // The server refuses a drink it no longer holds (used elsewhere): nothing changes and no overlay stays.
        OnServer(u => u.status.megaphone = 50, false);
        OnServer(u => u.user_items.Add(new GameServer.ItemRow { user_id = u.user.user_id, item_id = 2, amount = 1 }));
        OnServer(u => u.user_items.RemoveAll(i => i.item_id == 2), false);
        Slot(1, 3).Find("PlayerConditionButton").GetComponent<PlayerConditionButton>().CallFunc();
        Loaded.Clear();
        panel.YesButton();
        StandIn.Run(1);
        Assert.Equal(20, ServerUser.Member(3).cond);
        Assert.True(loading == null);

        // Under 100 megaphones the shop opens instead.
        panel.ChangeSelect("megaphone");
        Loaded.Clear();
        panel.YesButton();
        StandIn.Run(0.2f);
        Assert.Equal(new[] { "Shop" }, Loaded);
        Assert.Equal(20, ServerUser.Member(3).cond);
        Assert.Equal(50, ServerUser.status.megaphone);
    }

    [Fact]
    public void StrategyBoardsSetTheirRates()
    {
        OnServer(u =>
        {
            // These add two of item 4 and one of item 12, which the board counts read as 1, 2 and
            // 1.
            u.user_items.Add(new GameServer.ItemRow { user_id = u.user.user_id, item_id = 4, amount = 2 });
            u.user_items.Add(new GameServer.ItemRow { user_id = u.user.user_id, item_id = 12, amount = 1 });
        });
        OpenStage(1, 1);
        inning.OpenBoardDetailPanel();
        Assert.True(inning.strategyBoardPanel.activeSelf);
        var boards = inning.transform.Find("BoardDetailPanel").GetComponent<BoardDetailPanel>();
        Assert.Equal(new[] { "1", "2", "1" }, new[] { boards.boardOneObj, boards.boardTwoObj, boards.boardThreeObj }
            .Select(o => o.transform.Find("TextCnt").GetComponent<Text>().text));

        // Boards 11, 4 and 12 set rates of 1.5, 2 and 3, and each choice closes the panel.
        foreach (var board in new[] { new { item = 11, rate = 1.5f }, new { item = 4, rate = 2f }, new { item = 12, rate = 3f } })
        {
            inning.OpenBoardDetailPanel();
            inning.UseStrategyBoard(board.item);
            Assert.Equal(board.rate, inning.useStrategyBoard);
            Assert.Equal(board.rate + "倍", inning.useStrategyBoardText.text);
            Assert.False(inning.strategyBoardPanel.activeSelf);
        }

        // An item that is no board, or a board the user lacks, leaves the rate.
        OnServer(u => u.Item(12).amount = 0);
        inning.OpenBoardDetailPanel();
        inning.UseStrategyBoard(1);
        inning.UseStrategyBoard(12);
        Assert.Equal(3f, inning.useStrategyBoard);
        Assert.True(inning.strategyBoardPanel.activeSelf);

        // The chosen rate goes with the batting game.
        inning.StartGameButton();
        RunUntil(() => SceneLoaded("Batting"));
        // BattingQuest keeps the rate in a non-public field, which is read here through
        // reflection.
        Assert.Equal(3f, typeof(BattingQuest).GetField("useStrategyBoard", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SystemManager.battingBase));
    }
}

/*
 * Drives the promotion flow and the skill-learning flow through their scenes, and checks both what
 * the screens show and what the server rows become. The constructor registers a builder for each
 * scene, so the scene's component and the children it looks up by path exist on load, and then
 * logs in. The fields hold the components from those builders and are replaced every time a scene
 * is built again. The Set helpers change server rows before a screen opens. OpenPromotion and
 * OpenSkills then load the screen and pump frames until its asynchronous fill is done. The KAKUSEI
 * and SKILL tutorial states are covered too: there the cost is waived and the state moves on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Promotion (Kakusei) and learning skills, with their tutorial steps.</summary>
public class PromotionAndSkillTests : Harness
{
    /// <summary>
    /// Set by the scene builders below; each is replaced whenever its scene is built again, so a
    /// test always reads the screen loaded last.
    /// </summary>
    MemberDetail detail;
    KakuseiPreparation prep;
    KakuseiEnsyutsu reveal;
    GameObject resultPanel;
    SkillPlayerDetail skills;
    SkillItemList itemList;
    SkillSuccess success;

    public PromotionAndSkillTests()
    {
        OnScene("MemberDetail", () =>
        {
            detail = Build<MemberDetail>();
            detail.kakuseImage.gameObject.AddComponent<Button>();
        });
        OnScene("KakuseiPreparation", () =>
        {
            prep = Build<KakuseiPreparation>();
            // The tests later read prep.PlayerNames, prep.HaveTicket and the others as GameObjects
            // carrying a Text, through Text(GameObject).
            foreach (var name in new[] { "PlayerNames", "Levels", "CheckTexts", "HaveTicket" })
            {
                Child<Text>(prep, name);
            }
            Child<PlayerImage>(prep, "PlayerImages");
            // The Image is needed because the rank-5 case checks the button's sprite.
            prep.kakuseiButton.gameObject.AddComponent<Image>();
        });
        OnScene("KakuseiEnsyutsu", () =>
        {
            reveal = Build<KakuseiEnsyutsu>();
            // Fill gives the second PlayerImage field the scene's first one.
            reveal.PlayerCardImageOld = Child<PlayerImage>(reveal, "Old");
        });
        OnScene("Home", () =>
        {
            // The promoted card is shown on Home in the SKILL tutorial step.
            var tutorial = Build<TutorialPanel>();
            tutorial.tutorialState = UserStatusData.TutorialState.SKILL;
            // The panel starts inactive so the tutorial test can wait for Home to switch it on;
            // the KakuseiResult under it holds the PlayerImage that the promoted card is read
            // from.
            resultPanel = new GameObject("ResultPanel");
            resultPanel.SetActive(false);
            Child<PlayerImage>(Build<KakuseiResult>("KakuseiResult", resultPanel.transform), "PlayerImages");
            tutorial.panels = new[] { resultPanel };
        });
        OnScene("SkillPlayerDetail", () =>
        {
            itemList = Build<SkillItemList>();
            // Each list gets eight slots; the learning test expects exactly six basic slots active
            // and no special ones, so the screen has to switch the rest off.
            itemList.basicItemList = Enumerable.Range(0, 8).Select(i => ItemSlot("Basic" + i)).ToArray();
            itemList.specialItemList = Enumerable.Range(0, 8).Select(i => ItemSlot("Special" + i)).ToArray();
            skills = Build<SkillPlayerDetail>();
            Child<Transform>(skills, "PlayerSkill/SkillPlate/SkillContents");
            skills.skillDetailPanel.AddComponent<SkillView>();
            // This is a template the screen fills in; the learning test expects it to read
            // "Contact up, level 1".
            Child<Text>(skills.skillDetailPanel.transform, "Detail").text = "{DETAIL}";
            skills.skillDetailPanel.SetActive(false);
            skills.prefab = Prefab<SkillPanel>(panel =>
            {
                StandIn.Fill(panel);
                // Filled in by the panel, for example to "Contact up Lv.1" or "Contact up Lv.2".
                Child<Text>(panel, "Name").text = "{NAME} Lv.{LEVEL}";
                foreach (var item in new[] { "item1", "item2", "item3" })
                {
                    // Each of the three cost slots needs its image (its alpha dims when the item
                    // is short) plus its required and held counts.
                    Child<ItemImage>(panel, item);
                    Child<Text>(panel, item + "/RequiredText");
                    Child<Text>(panel, item + "/HaveText");
                }
                // ButtonGet carries an Image because the tests compare its sprite with
                // skillLevelupSprite and skillNoGetSprite.
                Child<Image>(panel, "ButtonGet");
            });
        });
        OnScene("SkillSuccess", () => success = Build<SkillSuccess>());
        Login();
    }

    GameObject ItemSlot(string name)
    {
        // The Text is created under the named child first and the ItemView is then added to that
        // same child; the template becomes, for example, "Base running x3".
        Child<Text>(itemList, name + "/Text").text = "{NAME} x{AMOUNT}";
        return Child<ItemView>(itemList, name).gameObject;
    }

    /// <summary>
    /// Rank 1 with 70 exp is what the promotion tests use for a member at its level cap.
    /// </summary>
    static void SetMember(int playerId, int rank, int exp)
    {
        OnServer(u =>
        {
            var member = u.Member(playerId);
            member.rank = rank;
            member.exp = exp;
        });
    }

    /// <summary>
    /// With sync false only the server row changes and the client keeps its old amount, which is
    /// how items spent elsewhere after a screen opened are modelled.
    /// </summary>
    static void SetItem(int itemId, int amount, bool sync = true)
    {
        OnServer(u => u.Item(itemId).amount = amount, sync);
    }

    static void SetSkill(int playerId, int skillId, int level)
    {
        OnServer(u => u.member_skills.Add(new GameServer.MemberSkillRow { user_id = UserManager.User.user_id, player_id = playerId, skill_id = skillId, skill_level = level }));
    }

    static int SkillLevel()
    {
        // Single throws unless player 1 has exactly one skill row, so this is only called before a
        // second skill is added.
        return ServerUser.member_skills.Single(s => s.player_id == 1).skill_level;
    }

    static string Text(GameObject o)
    {
        return o.GetComponent<Text>().text;
    }

    static string Text(Component parent, string path)
    {
        return parent.transform.Find(path).GetComponent<Text>().text;
    }

    // The member detail's promotion button, as a member card leaves the player id for it.
    void OpenPromotion(int playerId)
    {
        // The static id is read by the scene on load. One Frame lets MemberDetail start, and
        // clearing Loaded makes the wait below see only the load caused by the click.
        MemberDetail.playerId = playerId;
        StandIn.LoadFirstScene("MemberDetail");
        StandIn.Frame();
        Loaded.Clear();
        detail.OnClick();
        // The wait also needs a non-empty ticket count, because the preparation screen fills its
        // texts after the scene itself has loaded.
        RunUntil(() => Loaded.Contains("KakuseiPreparation") && Text(prep.HaveTicket) != "");
    }

    SkillPanel[] OpenSkills(int playerId, int panels)
    {
        SkillPlayerDetail.playerId = playerId;
        StandIn.LoadFirstScene("SkillPlayerDetail");
        // Panels and the card are filled asynchronously; the caller passes the expected panel
        // count, which drops to 1 once a skill has no next level.
        RunUntil(() => skills.GetComponentsInChildren<SkillPanel>().Length == panels && skills.Card.playerId != 0);
        return skills.GetComponentsInChildren<SkillPanel>();
    }

    [Fact]
    public void PromotingAMemberAtItsLevelCapSpendsTicketsAndShowsTheNewCard()
    {
        // Tickets are item 26. With 30 held and a cost of 25, promotion leaves rank 2 and 5
        // tickets (30 − 25).
        SetMember(1, 1, 70);
        OpenPromotion(1);
        Assert.Equal("Akira Aoki", Text(prep.PlayerNames));
        Assert.Equal("30", Text(prep.HaveTicket));
        Assert.Equal("5 → 10", Text(prep.Levels));
        Assert.Equal("25", Text(prep.CheckTexts));
        Assert.True(prep.kakuseiButton.interactable);

        prep.OnClick();
        RunUntil(() => Loaded.Contains("KakuseiEnsyutsu"));
        Assert.Equal(new[] { 2, 5 }, new[] { ServerUser.Member(1).rank, ServerUser.ItemAmount(26) });
        // One Frame lets the reveal screen set up its cards: the new one at rank 2, the old one at
        // rank 1.
        StandIn.Frame();
        Assert.Equal(2, reveal.PlayerCardImageNew.rank);
        Assert.Equal(1, reveal.PlayerCardImageOld.rank);

        var screenshot = Application.persistentDataPath + "/screenshot.png";
        // Sharing is asynchronous, so the test waits until SocialConnector has received the
        // screenshot path before it checks the message.
        reveal.ShareSNS("twitter");
        RunUntil(() => SocialConnector.LastImagePath == screenshot);
        Assert.Contains("Akira Aoki 選手を超変革しました", SocialConnector.LastText);

        // OnNext goes Home and leaves the promoted id in KakuseiResult.playerId for the result
        // card.
        reveal.OnNext();
        RunUntil(() => Loaded.Contains("Home"));
        Assert.Equal(1, KakuseiResult.playerId);
    }

    [Fact]
    public void PromotionNeedsTheLevelCapEnoughTicketsARankBelowFiveAndTheServersYes()
    {
        // Member 1 as it is after login is below its cap, so the button is off.
        OpenPromotion(1);
        Assert.False(prep.kakuseiButton.interactable);

        SetMember(1, 1, 70);
        // 24 tickets is one short of the cost of 25.
        SetItem(26, 24);
        OpenPromotion(1);
        Assert.Equal("24", Text(prep.HaveTicket));
        Assert.False(prep.kakuseiButton.interactable);

        // Rank 5 is the top: the screen shows the max sprite, a dash for the levels, and no cost.
        SetMember(2, 5, 1000);
        OpenPromotion(2);
        Assert.Same(prep.kakuseiMaxSprite, prep.kakuseiButton.GetComponent<Image>().sprite);
        Assert.Equal("－", Text(prep.Levels));
        Assert.False(prep.CheckTexts.activeSelf);
        Assert.False(prep.kakuseiButton.interactable);

        // Tickets spent elsewhere after the screen opened: the server refuses and the screen goes back.
        SetItem(26, 25);
        OpenPromotion(1);
        Assert.True(prep.kakuseiButton.interactable);
        // The client still believes it holds 25 tickets. The server refuses, the screen returns to
        // MemberDetail, and the rank stays 1.
        SetItem(26, 0, false);
        prep.OnClick();
        RunUntil(() => Loaded.Contains("MemberDetail"));
        Assert.Equal(1, ServerUser.Member(1).rank);
    }

    [Fact]
    public void TutorialPromotionIsFreeBelowTheCapAndHomeShowsTheNewCard()
    {
        // In the KAKUSEI state a member below its cap can be promoted for free: the cost reads 0,
        // the tickets stay at 30, and the state moves on to SKILL.
        Run(UserManager.Instance.UpdateTutorialState(UserStatusData.TutorialState.KAKUSEI));
        OpenPromotion(1);
        Assert.Equal("0", Text(prep.CheckTexts));
        Assert.True(prep.kakuseiButton.interactable);

        prep.OnClick();
        RunUntil(() => Loaded.Contains("KakuseiEnsyutsu"));
        Assert.Equal(new[] { 2, 30 }, new[] { ServerUser.Member(1).rank, ServerUser.ItemAmount(26) });
        Assert.Equal(UserStatusData.TutorialState.SKILL, UserManager.UserStatus.tutorial_state);

        StandIn.Frame();
        reveal.OnNext();
        // Home switches the result panel on only in the SKILL step, so the test waits for both the
        // scene and the panel.
        RunUntil(() => Loaded.Contains("Home") && resultPanel.activeSelf);
        var card = resultPanel.GetComponentInChildren<PlayerImage>();
        Assert.Equal(1, card.playerId);
        Assert.Equal(2, card.rank);
    }

    [Fact]
    public void LearningASkillSpendsItsItemsAndShowsSuccess()
    {
        // Player 1 starts with two skill panels. The ticket count is 30 and six basic item kinds
        // are held.
        var panels = OpenSkills(1, 2);
        Assert.Equal("30", skills.UserHaveTickets.text);
        Assert.Equal(6, itemList.basicItemList.Count(o => o.activeSelf));
        Assert.Equal("Base running x3", Text(itemList.basicItemList[3].GetComponent<ItemView>(), "Text"));
        Assert.DoesNotContain(itemList.specialItemList, o => o.activeSelf);

        var panel = panels.Single(p => p.skillId == 1);
        Assert.Equal("Contact up Lv.1", Text(panel, "Name"));
        // Level 1 needs one of the first item, of which 3 are held; the second slot is hidden
        // because this level needs only one item.
        Assert.Equal("1", Text(panel, "item1/RequiredText"));
        Assert.Equal("3", Text(panel, "item1/HaveText"));
        Assert.False(panel.item2.activeSelf);
        Assert.True(panel.ButtonGet.interactable);
        panel.OnDetailButton();
        Assert.True(skills.skillDetailPanel.activeSelf);
        Assert.Equal("Contact up, level 1", Text(skills.skillDetailPanel.transform, "Detail"));

        panel.OnClick();
        RunUntil(() => Loaded.Contains("SkillSuccess"));
        // Learning spends one of item 13 (3 → 2) and sets the server's skill level to 1.
        Assert.Equal(new[] { 1, 2 }, new[] { SkillLevel(), ServerUser.ItemAmount(13) });
        // The client's skill cache is updated as well, without a reload.
        Assert.Equal(1, MemberSkillManager.Instance.GetMemberSkills(1).Single().skill_level);
        // One Frame lets SkillSuccess fill in the learned member's card.
        StandIn.Frame();
        Assert.Equal(1, success.playerImage.playerId);
    }

    [Fact]
    public void SkillCostsGateTheButtonAndTheServerRefusesShortTickets()
    {
        // The next level of a learned skill; its items are held but its 5 tickets are not.
        SetSkill(1, 1, 1);
        // Level 2 needs 5 tickets, so 2 is short. The button stays on with the level-up look
        // because only the items gate it here, and the server refuses with a message.
        SetItem(26, 2);
        var panel = OpenSkills(1, 2).Single(p => p.skillId == 1);
        Assert.Equal("Contact up Lv.2", Text(panel, "Name"));
        Assert.True(panel.ButtonGet.interactable);
        Assert.Same(panel.skillLevelupSprite, panel.ButtonGet.GetComponent<Image>().sprite);
        panel.OnClick();
        RunUntil(() => OpenMessageBox() != null);
        Assert.Equal("スキル取得条件に達していません。", OpenMessageBox().messageText.text);
        OpenMessageBox().ClickOKButton();
        StandIn.Frame();
        Assert.DoesNotContain("SkillSuccess", Loaded);
        // After the refusal the level stays 1 and item 13 stays 3.
        Assert.Equal(new[] { 1, 3 }, new[] { SkillLevel(), ServerUser.ItemAmount(13) });

        // One item short: that item is dimmed and the button is off, with the no-get look as tickets are short too.
        SetItem(14, 1);
        // With item 14 at 1 the second slot dims to alpha 0.5 and the first stays at 1.
        panel = OpenSkills(1, 2).Single(p => p.skillId == 1);
        Assert.False(panel.ButtonGet.interactable);
        Assert.Equal(0.5f, panel.item2.GetComponent<Image>().color.a);
        Assert.Equal(1f, panel.item1.GetComponent<Image>().color.a);
        Assert.Same(panel.skillNoGetSprite, panel.ButtonGet.GetComponent<Image>().sprite);

        // A skill at its last level has no next step to list.
        SetSkill(1, 2, 3);
        Assert.DoesNotContain(OpenSkills(1, 1), p => p.skillId == 2);
        // The list updated in place shows its rows once.
        skills.UpdateSkill();
        StandIn.Frame();
        Assert.Single(skills.GetComponentsInChildren<SkillPanel>());
    }

    [Fact]
    public void TutorialSkillIsFreeWithShortItemsAndEndsTheTutorial()
    {
        Run(UserManager.Instance.UpdateTutorialState(UserStatusData.TutorialState.SKILL));
        // In the SKILL state the button is on even with none of item 13. Learning spends nothing,
        // and the tutorial ends on both the server and the client.
        SetItem(13, 0);
        var panel = OpenSkills(1, 2).Single(p => p.skillId == 1);
        Assert.True(panel.ButtonGet.interactable);

        panel.OnClick();
        RunUntil(() => Loaded.Contains("SkillSuccess"));
        Assert.Equal(new[] { 1, 0, 1000 }, new[] { SkillLevel(), ServerUser.ItemAmount(13), ServerUser.status.tutorial_state });
        Assert.Equal(UserStatusData.TutorialState.END, UserManager.UserStatus.tutorial_state);

        // With the tutorial at its end the skill screen sends the player Home.
        SkillPlayerDetail.playerId = 1;
        StandIn.LoadFirstScene("SkillPlayerDetail");
        RunUntil(() => Loaded.Contains("Home"));
    }
}

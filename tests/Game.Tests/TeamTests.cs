/*
 * Tests team editing, the member lists and member detail. Each class's constructor registers
 * OnScene builders that create the child objects the screens look up by path, then logs in;
 * TeamTests also loads EditTeam and waits until every card holds a player. Helpers read back what
 * the screen shows (Slots, Shown, Name) and what the server stores (ServerOrder), so asserts can
 * check both. Clicking a card opens EditTeamSelect, and a confirm, decline or cancel there decides
 * whether the order changes and whether EditTeam is loaded again.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Team edit: the two batting orders, switching them, and changing a member in a slot.</summary>
public class TeamTests : Harness
{
    /// <summary>
    /// Reassigned by the OnScene builder each time EditTeam loads, so it always refers to the
    /// current scene's component; select works the same way for EditTeamSelect.
    /// </summary>
    EditTeams editTeams;
    EditTeamSelect select;

    public TeamTests()
    {
        OnScene("EditTeam", () =>
        {
            editTeams = Build<EditTeams>();
            editTeams.teamMemberList = Enumerable.Range(0, 2).Select(t =>
            {
                // Two lists, Team0 and Team1, each with four panels holding an OrderNumber text
                // and a MemberCard, at the paths Card looks up.
                var list = Child<Transform>(editTeams.teamOrderList.transform, "Team" + t);
                for (var j = 1; j <= 4; j++)
                {
                    Child<Text>(list, "EditPlayerPanel" + j + "/OrderNumber");
                    Named<MemberCardButton>(list, "EditPlayerPanel" + j + "/MemberCard");
                }
                return list.gameObject;
            }).ToArray();
            editTeams.teamSelectButtons = new[] { Child<Button>(editTeams, "Tab0"), Child<Button>(editTeams, "Tab1") };
        });
        OnScene("EditTeamSelect", () =>
        {
            select = Build<EditTeamSelect>();
            // The prefab's Name text carries the same {NAME} placeholder that Named uses.
            select.memberCardPrefab = Prefab<MemberCardButton>(c => Child<Text>(c, "Name").text = "{NAME}");
            select.changePlayerConfirmPanel.SetActive(false);
            // Fill gives every PlayerView field the scene's first one, the selected card.
            select.fromPlayerView = Named<PlayerView>(select.changePlayerConfirmPanel.transform, "From");
            select.toPlayerView = Named<PlayerView>(select.changePlayerConfirmPanel.transform, "To");
        });
        Login();
        StandIn.LoadFirstScene("EditTeam");
        // Slot 4 of team 1 is the last card, so once it has a player both teams are filled.
        RunUntil(() => Card(1, 4).playerId != 0);
    }

    MemberCardButton Card(int team, int slot)
    {
        // team is 0 or 1 and slot 1 to 4, matching the paths built in the constructor.
        return editTeams.teamMemberList[team].transform.Find("EditPlayerPanel" + slot + "/MemberCard").GetComponent<MemberCardButton>();
    }

    int[] Slots(int team)
    {
        // Player ids in batting order, slot 1 first.
        return Enumerable.Range(1, 4).Select(j => Card(team, j).playerId).ToArray();
    }

    // A view at the path with a "Name" text that shows the player's name.
    static T Named<T>(Component parent, string path) where T : Component
    {
        Child<Text>(parent, path + "/Name").text = "{NAME}";
        return Child<T>(parent, path);
    }

    static string Name(Component view)
    {
        return view.transform.Find("Name").GetComponent<Text>().text;
    }

    /// <summary>
    /// order_number 1 holds team 0's order and 2 holds team 1's, as the asserts use them.
    /// </summary>
    static int[] ServerOrder(int number)
    {
        var o = ServerUser.team_orders.Find(r => r.order_number == number);
        return new[] { o.player_id1, o.player_id2, o.player_id3, o.player_id4 };
    }

    /// <summary>
    /// Clears Loaded, clicks the card and waits for EditTeamSelect listing seven cards: the eight
    /// team players minus the one in the clicked slot.
    /// </summary>
    MemberCardButton[] OpenSelect(int team, int slot)
    {
        Loaded.Clear();
        Card(team, slot).OnClick();
        RunUntil(() => Loaded.Contains("EditTeamSelect") && select.contents.transform.childCount == 7);
        return select.contents.GetComponentsInChildren<MemberCardButton>();
    }

    /// <summary>
    /// Press at the start point, move while held, then release, with a frame after each, making one
    /// swipe.
    /// </summary>
    static void Drag(float fromX, float fromY, float toX, float toY)
    {
        StandIn.SetMouse(new Vector2(fromX, fromY), true);
        StandIn.Frame();
        StandIn.SetMouse(new Vector2(toX, toY), true);
        StandIn.Frame();
        StandIn.SetMouse(new Vector2(toX, toY), false);
        StandIn.Frame();
    }

    [Fact]
    public void ChangingAMemberSavesTheOrderAndReturnsToEditTeam()
    {
        Assert.Equal(new[] { 1, 2, 3, 4 }, Slots(0));
        Assert.Equal(new[] { 5, 6, 7, 8 }, Slots(1));
        // Panel 3's order number reads 3.
        Assert.Equal("3", editTeams.teamMemberList[0].transform.Find("EditPlayerPanel3/OrderNumber").GetComponent<Text>().text);
        Assert.Equal("Akira Aoki", Name(Card(0, 1)));

        var candidates = OpenSelect(0, 1);
        // The select screen starts from the clicked card, player 1.
        Assert.Equal(1, select.selectedMemberCard.playerId);
        Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 8 }, candidates.Select(c => c.playerId).OrderBy(id => id));

        // Player 3 already bats third, so the two slots swap.
        candidates.First(c => c.playerId == 3).ChangeOrder();
        Assert.True(select.changePlayerConfirmPanel.activeSelf);
        Assert.Equal("Akira Aoki", Name(select.fromPlayerView));
        Assert.Equal("Chika Chiba", Name(select.toPlayerView));

        Loaded.Clear();
        select.ChangeYesButton();
        RunUntil(() => Loaded.Contains("EditTeam") && Card(0, 1).playerId != 0);
        // Slots 1 and 3 swap: 1, 2, 3, 4 becomes 3, 2, 1, 4 on the server and on screen alike.
        Assert.Equal(new[] { 3, 2, 1, 4 }, ServerOrder(1));
        Assert.Equal(new[] { 3, 2, 1, 4 }, Slots(0));
    }

    [Fact]
    public void TabsAndSwipesSwitchTeamsAndNoOrCancelChangeNothing()
    {
        var tabs = editTeams.teamSelectButtons;
        // played is read as the names of the animations in the order they were started.
        var played = editTeams.selectAnimation.played;
        Assert.False(tabs[0].interactable);
        editTeams.ChangeTeamNumber(1);
        // Moving to team 1 starts ChangePanelLeft and swaps which tab is non-interactable.
        Assert.Equal("ChangePanelLeft", played.Last());
        Assert.True(tabs[0].interactable);
        Assert.False(tabs[1].interactable);

        // A 400-pixel drag to the right goes back to team 0.
        Drag(200, 600, 600, 600);
        Assert.Equal("ChangePanelRight", played.Last());
        Assert.Equal(0, EditTeams.selectedTeamNumber);
        // Too short a drag, or a straight vertical one, is no team change.
        Drag(600, 600, 570, 600);
        Drag(400, 300, 400, 900);
        // Still two animations, so neither the 30-pixel drag nor the vertical one started one.
        Assert.Equal(2, played.Count);
        // A 400-pixel drag to the left returns to team 1.
        Drag(600, 600, 200, 600);
        Assert.Equal(1, EditTeams.selectedTeamNumber);

        var candidates = OpenSelect(1, 2);
        candidates.First(c => c.playerId == 1).ChangeOrder();
        // Cancel only hides the confirm panel; EditTeam is not loaded.
        select.ChangeCancelButton();
        Assert.False(select.changePlayerConfirmPanel.activeSelf);
        Assert.DoesNotContain("EditTeam", Loaded);

        candidates.First(c => c.playerId == 2).ChangeOrder();
        // No leads back to EditTeam with order 2 left as it was.
        select.ChangeNoButton();
        RunUntil(() => Loaded.Contains("EditTeam") && Card(1, 4).playerId != 0);
        Assert.Equal(new[] { 5, 6, 7, 8 }, ServerOrder(2));
        Assert.Equal(new[] { 5, 6, 7, 8 }, Slots(1));
        // Team 1 stays on show after the return.
        Assert.Equal(-720, editTeams.teamOrderList.transform.localPosition.x);
        Assert.False(editTeams.teamSelectButtons[1].interactable);
    }
}

/// <summary>The member lists and the member detail screen.</summary>
public class MemberListTests : Harness
{
    /// <summary>
    /// Held as MonoBehaviour since two list classes share this setup; the tests cast it to the one
    /// they load.
    /// </summary>
    MonoBehaviour list;
    GameObject contents;
    Text sortLabel;
    MemberDetail detail;

    public MemberListTests()
    {
        OnScene("TeamMembers", () => ListScene(Build<TeamMembersList>()));
        OnScene("AllPlayers", () => ListScene(Build<AllplayerAndMemberList>()));
        OnScene("MemberDetail", () =>
        {
            detail = Build<MemberDetail>();
            detail.skillPrefab = Prefab<SkillButton>(b => Child<Text>(b, "Name").text = "{NAME} Lv.{LEVEL}");
            Child<Text>(detail.skillDetailPanel, "Name").text = "{DETAIL}";
            detail.skillDetailPanel.gameObject.SetActive(false);
            detail.kakuseImage.gameObject.AddComponent<Button>();
        });
        Login();
    }

    /// <summary>
    /// Fetches contents and sets prefab by field name through reflection, so both list classes work
    /// with one helper as long as each has public fields with these names.
    /// </summary>
    void ListScene(MonoBehaviour list)
    {
        this.list = list;
        var fields = list.GetType();
        contents = (GameObject)fields.GetField("contents").GetValue(list);
        fields.GetField("prefab").SetValue(list, Prefab<TeamMemberButton>(b =>
        {
            Child<PlayerImage>(b, "RawImage");
            Child<Text>(b, "Panel/ParamText");
        }));
        // The sort button's label names the current order; WaitLabel polls it until the expected
        // order is shown.
        sortLabel = Child<Text>(list, "SortButton/Index");
    }

    void WaitLabel(string label)
    {
        RunUntil(() => sortLabel.text == label);
    }

    TeamMemberButton[] Cards()
    {
        return contents.GetComponentsInChildren<TeamMemberButton>();
    }

    int[] Shown()
    {
        return Cards().Select(c => c.transform.Find("RawImage").GetComponent<PlayerImage>().playerId).ToArray();
    }

    static void AssertSorted(int[] values, bool descending)
    {
        // Compares against a sort of the same values, so ties pass in any order.
        Assert.Equal(descending ? values.OrderByDescending(v => v) : values.OrderBy(v => v), values);
    }

    static int Value(int playerId, Func<TeamMemberData, int> member, Func<PlayerData, int> player)
    {
        var m = TeamMemberManager.Instance.Get(playerId);
        // The owned member's value when the user has the player, otherwise the master data's
        // value.
        return m != null ? member(m) : player(PlayerMaster.Instance.Get(playerId));
    }

    [Fact]
    public void TeamMembersListSortsHighestFirstAndOpensPromotion()
    {
        StandIn.LoadFirstScene("TeamMembers");
        var list = (TeamMembersList)this.list;
        // The first label is the order at load; three presses follow, and the last returns to the
        // first order.
        var orders = new[] { "巧打力", "長打力", "走力", "巧打力" };
        Func<TeamMemberData, int>[] keys = { m => m.technique, m => m.power, m => m.run, m => m.technique };
        for (var i = 0; i < orders.Length; i++)
        {
            if (i > 0)
            {
                list.SortTeamMember();
            }
            WaitLabel(orders[i]);
            Assert.Equal(8, Shown().Length);
            // Each order shows all eight members, highest value first.
            AssertSorted(Shown().Select(id => keys[i](TeamMemberManager.Instance.Get(id))).ToArray(), true);
        }
        // In a tutorial the list sorts by the card's rank whatever the chosen order.
        Run(UserManager.Instance.UpdateTutorialState(UserStatusData.TutorialState.KAKUSEI));
        list.SortTeamMember();
        // The label still moves on to the next order, but the cards follow rank.
        WaitLabel("長打力");
        AssertSorted(Shown().Select(id => PlayerMaster.Instance.Get(id).player_rank).ToArray(), true);

        var first = Shown()[0];
        Cards()[0].OnClick();
        RunUntil(() => Loaded.Contains("KakuseiPreparation"));
        Assert.Equal(first, KakuseiPreparation.playerId);
    }

    [Fact]
    public void AllPlayersListCyclesItsSortOrdersAndOpensMemberDetail()
    {
        StandIn.LoadFirstScene("AllPlayers");
        var list = (AllplayerAndMemberList)this.list;
        WaitLabel("選手名");
        var names = Shown().Select(id => PlayerMaster.Instance.Get(id).player_name).ToArray();
        // All 21 players are shown, owned or not, by name.
        Assert.Equal(21, names.Length);
        Assert.Equal(names.OrderBy(n => n), names);
        // Players the user does not own are greyed.
        Func<bool, float> shade = owned => Cards().First(c => (c.GetTeamMember() != null) == owned).transform.Find("RawImage").GetComponent<RawImage>().color.r;
        // Red 0.4 on a card the user does not own, 1 on an owned one.
        Assert.Equal(0.4f, shade(false));
        Assert.Equal(1f, shade(true));

        list.SortPlayer();
        WaitLabel("背番号");
        var backNumbers = Shown().Select(id => PlayerMaster.Instance.Get(id).back_number).ToArray();
        Assert.Equal(backNumbers.OrderBy(n => n), backNumbers);

        // These orders ascend; the last is by player id, and one more press brings back ordering
        // by name.
        var orders = new[] { "レアリティ", "巧打力", "長打力", "走力", "並び替え" };
        Func<int, int>[] keys =
        {
            id => Value(id, m => m.rank, p => p.player_rank),
            id => Value(id, m => m.technique, p => p.technique_init),
            id => Value(id, m => m.power, p => p.power_init),
            id => Value(id, m => m.run, p => p.run_init),
            id => id,
        };
        for (var i = 0; i < orders.Length; i++)
        {
            list.SortPlayer();
            WaitLabel(orders[i]);
            AssertSorted(Shown().Select(keys[i]).ToArray(), false);
        }
        list.SortPlayer();
        WaitLabel("選手名");

        // An owned card, player 3, opens MemberDetail for that player.
        Cards().First(c => c.GetTeamMember() != null && c.GetTeamMember().player_id == 3).OnClick();
        RunUntil(() => Loaded.Contains("MemberDetail"));
        Assert.Equal(3, MemberDetail.playerId);
    }

    [Fact]
    public void MemberDetailListsSkillsAndLeadsToSkillsAndPromotion()
    {
        // Before the scene loads, player 1 gets skill 1 at level 2 and player 2 is put at rank 5
        // on the server.
        OnServer(u =>
        {
            u.member_skills.Add(new GameServer.MemberSkillRow { user_id = u.user.user_id, player_id = 1, skill_id = 1, skill_level = 2 });
            u.team_members.Find(m => m.player_id == 2).rank = 5;
        });

        // A member at the top rank cannot be promoted.
        MemberDetail.playerId = 2;
        StandIn.LoadFirstScene("MemberDetail");
        StandIn.Frame();
        Assert.Same(detail.kakuseMaxSprite, detail.kakuseImage.sprite);
        Assert.False(detail.kakuseImage.GetComponent<Button>().interactable);
        // Player 2 has no skills, so no skill buttons are created.
        Assert.Equal(0, detail.skillContents.transform.childCount);

        MemberDetail.playerId = 1;
        StandIn.LoadFirstScene("MemberDetail");
        StandIn.Frame();
        Assert.True(detail.kakuseImage.GetComponent<Button>().interactable);
        var skill = detail.skillContents.GetComponentInChildren<SkillButton>();
        // The prefab's {NAME} and {LEVEL} are filled with the skill's name and level 2.
        Assert.Equal("Contact up Lv.2", skill.transform.Find("Name").GetComponent<Text>().text);
        skill.OnClick();
        Assert.True(detail.skillDetailPanel.gameObject.activeSelf);
        Assert.Equal("Contact up, level 2", detail.skillDetailPanel.transform.Find("Name").GetComponent<Text>().text);
        // The detail panel leads to SkillPlayerDetail for player 1.
        detail.skillDetailPanel.OnClick();
        RunUntil(() => Loaded.Contains("SkillPlayerDetail"));
        Assert.Equal(1, SkillPlayerDetail.playerId);

        StandIn.LoadFirstScene("MemberDetail");
        StandIn.Frame();
        // The promotion button leads to KakuseiPreparation for player 1.
        detail.OnClick();
        RunUntil(() => Loaded.Contains("KakuseiPreparation"));
        Assert.Equal(1, KakuseiPreparation.playerId);
    }
}

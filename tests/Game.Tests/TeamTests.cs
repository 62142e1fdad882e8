using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Team edit: the two batting orders, switching them, and changing a member in a slot.</summary>
public class TeamTests : Harness
{
    EditTeams editTeams;
    EditTeamSelect select;

    public TeamTests()
    {
        OnScene("EditTeam", () =>
        {
            editTeams = Build<EditTeams>();
            editTeams.teamMemberList = Enumerable.Range(0, 2).Select(t =>
            {
                var list = Child<Transform>(editTeams.teamOrderList.transform, "Team" + t);
                for (var j = 1; j <= 4; j++)
                {
                    Child<Text>(list, "EditPlayerPanel" + j + "/OrderNumber");
                    Child<Text>(list, "EditPlayerPanel" + j + "/MemberCard/Name").text = "{NAME}";
                    Child<MemberCardButton>(list, "EditPlayerPanel" + j + "/MemberCard");
                }
                return list.gameObject;
            }).ToArray();
            editTeams.teamSelectButtons = new[] { Child<Button>(editTeams, "Tab0"), Child<Button>(editTeams, "Tab1") };
        });
        OnScene("EditTeamSelect", () =>
        {
            select = Build<EditTeamSelect>();
            select.memberCardPrefab = Prefabs.Make<MemberCardButton>(c => Child<Text>(c, "Name").text = "{NAME}");
            select.changePlayerConfirmPanel.SetActive(false);
            // Fill gives every PlayerView field the scene's first one, the selected card.
            select.fromPlayerView = Child<PlayerView>(select.changePlayerConfirmPanel.transform, "From");
            select.toPlayerView = Child<PlayerView>(select.changePlayerConfirmPanel.transform, "To");
            Child<Text>(select.fromPlayerView, "Name").text = "{NAME}";
            Child<Text>(select.toPlayerView, "Name").text = "{NAME}";
        });
        Login();
        StandIn.LoadFirstScene("EditTeam");
        RunUntil(() => Card(1, 4).playerId != 0);
    }

    MemberCardButton Card(int team, int slot)
    {
        return editTeams.teamMemberList[team].transform.Find("EditPlayerPanel" + slot + "/MemberCard").GetComponent<MemberCardButton>();
    }

    int[] Slots(int team)
    {
        return Enumerable.Range(1, 4).Select(j => Card(team, j).playerId).ToArray();
    }

    static string Name(Component view)
    {
        return view.transform.Find("Name").GetComponent<Text>().text;
    }

    static int[] ServerOrder(int number)
    {
        lock (Server.State)
        {
            var o = ServerUser.team_orders.Find(r => r.order_number == number);
            return new[] { o.player_id1, o.player_id2, o.player_id3, o.player_id4 };
        }
    }

    MemberCardButton[] OpenSelect(int team, int slot)
    {
        Loaded.Clear();
        Card(team, slot).OnClick();
        RunUntil(() => Loaded.Contains("EditTeamSelect") && select.contents.transform.childCount == 7);
        return select.contents.GetComponentsInChildren<MemberCardButton>();
    }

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
        Assert.Equal("3", editTeams.teamMemberList[0].transform.Find("EditPlayerPanel3/OrderNumber").GetComponent<Text>().text);
        Assert.Equal("Akira Aoki", Name(Card(0, 1)));

        var candidates = OpenSelect(0, 1);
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
        Assert.Equal(new[] { 3, 2, 1, 4 }, ServerOrder(1));
        Assert.Equal(new[] { 3, 2, 1, 4 }, Slots(0));
    }

    [Fact]
    public void TabsAndSwipesSwitchTeamsAndNoOrCancelChangeNothing()
    {
        var tabs = editTeams.teamSelectButtons;
        var played = editTeams.selectAnimation.played;
        Assert.False(tabs[0].interactable);
        editTeams.ChangeTeamNumber(1);
        Assert.Equal("ChangePanelLeft", played.Last());
        Assert.True(tabs[0].interactable);
        Assert.False(tabs[1].interactable);

        Drag(200, 600, 600, 600);
        Assert.Equal("ChangePanelRight", played.Last());
        Assert.Equal(0, EditTeams.selectedTeamNumber);
        // Too short a drag, or a straight vertical one, is no team change.
        Drag(600, 600, 570, 600);
        Drag(400, 300, 400, 900);
        Assert.Equal(2, played.Count);
        Drag(600, 600, 200, 600);
        Assert.Equal(1, EditTeams.selectedTeamNumber);

        var candidates = OpenSelect(1, 2);
        candidates.First(c => c.playerId == 1).ChangeOrder();
        select.ChangeCancelButton();
        Assert.False(select.changePlayerConfirmPanel.activeSelf);
        Assert.DoesNotContain("EditTeam", Loaded);

        candidates.First(c => c.playerId == 2).ChangeOrder();
        select.ChangeNoButton();
        RunUntil(() => Loaded.Contains("EditTeam") && Card(1, 4).playerId != 0);
        Assert.Equal(new[] { 5, 6, 7, 8 }, ServerOrder(2));
        Assert.Equal(new[] { 5, 6, 7, 8 }, Slots(1));
        // Team 1 stays on show after the return.
        Assert.Equal(-720, editTeams.teamOrderList.transform.localPosition.x);
        Assert.False(editTeams.teamSelectButtons[1].interactable);
    }
}

/// <summary>Prefabs that the scenes' scripts instantiate.</summary>
static class Prefabs
{
    public static GameObject Make<T>(Action<T> setup) where T : Component
    {
        StandIn.BuildingAssets = true;
        try
        {
            var component = new GameObject(typeof(T).Name).AddComponent<T>();
            setup(component);
            return component.gameObject;
        }
        finally
        {
            StandIn.BuildingAssets = false;
        }
    }
}

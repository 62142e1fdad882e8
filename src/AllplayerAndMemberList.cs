/*
 * Builds the scrolling list of player cards for every player whose position is declared before
 * PITCHER, sorted by one key, and steps to the next key each time SortPlayer is called. Initialize
 * waits for master and user data to sync, overlays the Loading scene and clears the old cards. It
 * then picks a key, ranking a player found in TeamMemberManager by its team-member stats instead
 * of its master starting values, and creates one card per player. Finally it relabels the sort
 * button, removes the overlay and only then starts loading card images. nextSortOrder is the one
 * piece of state carried from one run to the next.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.ObjectModel;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AllplayerAndMemberList : MonoBehaviour
{
    /// <summary>
    /// Indexed by PlayerData.Order cast to int, so this list must follow the enum order; entry 0 is
    /// the label for NONE.
    /// </summary>
    private ReadOnlyCollection<string> SortTypeNameList = Array.AsReadOnly<string>(new string[]
    {
        "並び替え",
        "選手名",
        "背番号",
        "レアリティ",
        "巧打力",
        "長打力",
        "走力",
    });

    /// <summary>
    /// Written at the end of every Initialize and read by SortPlayer. After the first load with
    /// PLAYER_NAME (index 1) it holds BACK_NUMBER; after RUN (index 6) the check 6 + 1 &gt;= 7
    /// sends it back to NONE.
    /// </summary>
    private PlayerData.Order nextSortOrder;

    public GameObject contents;
    public GameObject prefab;

    private void Start()
    {
        StartCoroutine(LoadAllPlayers());
    }

    private IEnumerator LoadAllPlayers()
    {
        yield return Initialize(PlayerData.Order.PLAYER_NAME);
    }

    public void SortPlayer()
    {
            // Rebuilds the list with the key stored by the last run, never reversed, so repeated
            // presses cycle through every label in SortTypeNameList.
            StartCoroutine(Initialize(nextSortOrder));
    }

    /// <summary>
    /// ソートして表示
    /// </summary>
    private IEnumerator Initialize(PlayerData.Order order = PlayerData.Order.PLAYER_NAME, bool reverse = false)
    {
        if (!MasterManager.Instance.IsSyncComplete())
        {
            yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
        }
        if (!UserManager.Instance.IsSyncComplete())
        {
            yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
        }
        // Loaded additively so this scene stays alive under the overlay; it is unloaded near the
        // end, once the cards and label are in place.
        SceneManager.LoadScene("Loading", LoadSceneMode.Additive);

        // An additive load finishes on the next frame, so this yield lets the overlay appear
        // before the rebuild starts.
        yield return null;

        foreach (Transform n in contents.transform)
        {
            Destroy(n.gameObject);
        }

        // Destroy only takes effect at the end of the frame, so waiting a frame keeps the old
        // cards from sitting beside the new ones.
        yield return null;

        // Falls back to player_id for any order that no branch below matches.
        Func<PlayerData, object> orderBy = p => p.player_id;
        if (order == PlayerData.Order.PLAYER_NAME)
        {
            orderBy = p => p.player_name;
        }
        else if (order == PlayerData.Order.BACK_NUMBER)
        {
            orderBy = p => p.back_number;
        }
        else if (order == PlayerData.Order.PLAYER_RANK)
        {
            // A player present in TeamMemberManager is ranked by its current team-member value,
            // any other player by its master value.
            orderBy = p => TeamMemberManager.Instance.Exist(p.player_id) ? TeamMemberManager.Instance.Get(p.player_id).rank : p.player_rank;
        }
        else if (order == PlayerData.Order.TECHNIQUE)
        {
            orderBy = p => TeamMemberManager.Instance.Exist(p.player_id) ? TeamMemberManager.Instance.Get(p.player_id).technique : p.technique_init;
        }
        else if (order == PlayerData.Order.POWER)
        {
            orderBy = p => TeamMemberManager.Instance.Exist(p.player_id) ? TeamMemberManager.Instance.Get(p.player_id).power : p.power_init;
        }
        else if (order == PlayerData.Order.RUN)
        {
            orderBy = p => TeamMemberManager.Instance.Exist(p.player_id) ? TeamMemberManager.Instance.Get(p.player_id).run : p.run_init;
        }
        else if (order == PlayerData.Order.NONE)
        {
            orderBy = p => p.player_id;
        }

        // Steps to the next order and wraps to NONE past the last label, RUN.
        nextSortOrder = (int)order + 1 >= SortTypeNameList.Count ? PlayerData.Order.NONE : order + 1;
        // Only positions declared before PITCHER in the enum pass. OrderBy is lazy and stable:
        // nothing runs until ToArray below, and players with equal keys keep the table's order.
        System.Collections.Generic.IEnumerable<PlayerData> lstData = DataTableBase<PlayerMaster, PlayerData>.Instance.GetTable().Values.Where(v => v.position < PlayerData.Position.PITCHER).OrderBy(orderBy);

        if (reverse)
        {
            lstData = lstData.Reverse();
        }

        PlayerData[] lstPlayers = lstData.ToArray();

        var buttons = new System.Collections.Generic.List<TeamMemberButton>();
        foreach (PlayerData player in lstPlayers)
        {
            GameObject card = Instantiate(prefab, contents.transform.position, contents.transform.rotation) as GameObject;
            card.transform.SetParent(contents.transform, false);
            TeamMemberButton teamMemberButton = card.GetComponent<TeamMemberButton>();
            // A player present in TeamMemberManager is shown with its team-member data, matching
            // the values used for sorting.
            if (TeamMemberManager.Instance.Exist(player.player_id))
            {
                teamMemberButton.SetPlayer(TeamMemberManager.Instance.Get(player.player_id).Player, "MemberDetail");
            }
            else
            {
                teamMemberButton.SetPlayer(player, "MemberDetail");
            }
            buttons.Add(teamMemberButton);
        }

        yield return null;

        // The label shows the order just applied, not the next one the button will switch to.
        SortButtonTextChange(order);

        SceneManager.UnloadScene("Loading");

        // Image loading starts only after every card exists and the overlay has been removed.
        foreach (var button in buttons)
        {
            button.LoadImage();
        }
    }

    /// <summary>
    /// ボタンの文字を変更
    /// </summary>
    public void SortButtonTextChange(PlayerData.Order order)
    {
        // Needs an active object named SortButton with a child Index holding a Text; otherwise the
        // lookup returns null and the chain below throws.
        GameObject sortButton = GameObject.Find("SortButton");
        Transform index = sortButton.transform.FindChild("Index");
        index.GetComponent<Text>().text = SortTypeNameList[(int)order];
    }
}

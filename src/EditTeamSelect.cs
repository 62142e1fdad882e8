/*
 * Lets the user replace the player in one batting slot of one team. The static teamIndex and
 * orderIndex are filled by a member card's OnClick before this scene opens. Initialize waits for
 * data sync, shows the slot's current player and lists every other team member as a card linked
 * back here. A linked card calls ChangePlayerConfirm, which fills the before-and-after views and
 * opens the confirm panel; the Yes button then saves the new order and returns to EditTeam.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// チーム編集のプレイヤーの選択画面を表している
/// </summary>
public class EditTeamSelect : MonoBehaviour
{
    /// <summary>
    /// Static so they can be set before this scene loads; they keep their last values between
    /// visits.
    /// </summary>
    public static int teamIndex = 0;
    public static int orderIndex = 0;

    public MemberCardButton selectedMemberCard;

    public GameObject contents;
    public GameObject memberCardPrefab;

    public GameObject changePlayerConfirmPanel;
    public PlayerView fromPlayerView;
    public PlayerView toPlayerView;

    /// <summary>
    /// oldPlayerId is set by Initialize and newPlayerId by ChangePlayerConfirm, so ChangeDoing
    /// saves the intended player only after a card has gone through the confirm step.
    /// </summary>
    public int oldPlayerId;
    public int newPlayerId;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Start()
    {
        StartCoroutine(Initialize());
    }
    /// <summary>
    /// 初期化
    /// </summary>
    public IEnumerator Initialize()
    {
        if (!MasterManager.Instance.IsSyncComplete())
        {
            yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
        }
        if (!UserManager.Instance.IsSyncComplete())
        {
            yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
        }
        oldPlayerId = TeamOrderManager.Instance.Get(teamIndex, orderIndex);
        selectedMemberCard.Initialize(teamIndex, orderIndex, oldPlayerId);

        foreach (TeamMemberData teamMember in TeamMemberManager.Instance.ToArray())
        {
            // The current occupant is left out so it cannot be picked as its own replacement.
            if (teamMember.player_id == oldPlayerId)
            {
                continue;
            }

            GameObject panel = Instantiate(memberCardPrefab, contents.transform.position, contents.transform.rotation) as GameObject;
            panel.transform.SetParent(contents.transform, false);
            MemberCardButton memberCardButton = panel.GetComponent<MemberCardButton>();
            memberCardButton.Initialize(teamIndex, orderIndex, teamMember.player_id);
            // Only these cards get the link; selectedMemberCard stays unlinked, so its ChangeOrder
            // does nothing.
            memberCardButton.SetEditTeamSelect(this);
        }
    }

    public void ChangePlayerConfirm(int newPlayerId)
    {
        this.newPlayerId = newPlayerId;
        fromPlayerView.Initialize(oldPlayerId);
        toPlayerView.Initialize(newPlayerId);

        EventManager.Instance.NextPanel(changePlayerConfirmPanel, isMaster:true);
    }

    public void ChangeYesButton()
    {
        AudioManager.Instance.PlayOK();
        SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
        StartCoroutine(ChangeDoing());
    }

    public IEnumerator ChangeDoing()
    {
        // The order is changed in memory first, and the save is awaited so the overlay stays up
        // and the scene change waits until saving ends.
        TeamOrderManager.Instance.Get(teamIndex).SetOrder(orderIndex, newPlayerId);
        yield return TeamOrderManager.Instance.Get(teamIndex).SaveTeamOrder();
        SceneManager.UnloadScene("Loading");
        
        // Two history entries are dropped before moving to EditTeam, whereas the No button drops
        // one and then goes back.
        EventManager.Instance.PopHistory();
        EventManager.Instance.PopHistory();
        EventManager.Instance.NextScene("EditTeam");
    }

    public void ChangeNoButton()
    {
        AudioManager.Instance.PlayCancel();
        EventManager.Instance.PopHistory();
        EventManager.Instance.Back();
    }

    public void ChangeCancelButton()
    {
        AudioManager.Instance.PlayCancel();
        EventManager.Instance.Back();
    }
}

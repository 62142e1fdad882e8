/*
 * Shows the batting orders of the teams side by side and switches the displayed team with the
 * select buttons or a horizontal swipe. Initialize waits for data sync, places the list for the
 * stored team, and fills each team's panels with order numbers and member cards.
 * selectedTeamNumber is static, so the team chosen before leaving is shown again on return.
 * ChangeTeamNumber plays the slide animation, and SetTeamNumber locks the button of the team on
 * screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class EditTeams : MonoBehaviour
{
    public GameObject teamOrderList;
    public GameObject[] teamMemberList;
    public GestureManager gestureManager;
    public Animation selectAnimation;
    public Button[] teamSelectButtons;

    /// <summary>
    /// Kept across scene loads; ChangeTeamNumber treats -1 as no team shown and skips the
    /// animation.
    /// </summary>
    public static int selectedTeamNumber = 0;

    private void Start()
    {
        StartCoroutine(Initialize());
        gestureManager.Swipe += OnSwipe;
    }

    /// <summary>
    /// コルーチンで初期化する
    /// </summary>
    private IEnumerator Initialize()
    {
        if (!MasterManager.Instance.IsSyncComplete())
        {
            yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
        }
        if (!UserManager.Instance.IsSyncComplete())
        {
            yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
        }

        if (EditTeams.selectedTeamNumber == 1)
        {
            // Team 1 is reached by moving the list 720 units left directly, with no animation,
            // because the stored team is restored on entry.
            teamOrderList.transform.localPosition = new Vector3(-720, 0, 0);
        }

        SetTeamNumber(selectedTeamNumber);
        
        // チームメンバーのカードを設定する
        for (int i = 0; i < teamMemberList.Length; i++)
        {
            GameObject teamMembers = teamMemberList[i];
            // Team i's order comes from TeamOrderManager, one player id per batting slot.
            int[] playerIds = TeamOrderManager.Instance.Get(i).GetOrder();

            // j is 1-based for panel names and shown numbers, and j - 1 is the slot index: j = 1
            // fills EditPlayerPanel1 with text 1 for slot 0. Each team needs at least as many
            // panels as order entries, or Find returns null and the chain throws.
            for (int j = 1; j <= playerIds.Length; j++)
            {
                int playerId = playerIds[j - 1];

                GameObject teamMember = teamMembers.transform.Find("EditPlayerPanel" + j).gameObject;
                teamMember.transform.Find("OrderNumber").GetComponent<Text>().text = j.ToString();

                MemberCardButton memberCardButton = teamMember.transform.Find("MemberCard").GetComponent<MemberCardButton>();
                memberCardButton.Initialize(i, j - 1, playerId);
            }
        }
    }

    /// <summary>
    /// チーム編集で表示するチームを設定する
    /// </summary>
    public void SetTeamNumber(int teamNumber)
    {
        selectedTeamNumber = teamNumber;

        //ボタンの非表示を制御
        for (int i = 0; i < teamSelectButtons.Length; i++)
        {
            if (i==teamNumber)
            {
                teamSelectButtons[i].GetComponent<Button>().interactable = false;
            }
            else
            {
                teamSelectButtons[i].GetComponent<Button>().interactable = true;
            }
        }


    }

    /// <summary>
    /// 表示するチーム番号を変更する
    /// </summary>
    public void ChangeTeamNumber(int teamNumber)
    {
        // The slide animation is skipped when selectedTeamNumber is -1 or the team is already shown.
        if (EditTeams.selectedTeamNumber != -1 && EditTeams.selectedTeamNumber != teamNumber)
        {
            // Team 0 slides right and team 1 slides left; any other number gets no animation but
            // is still set.
            if (teamNumber == 0)
            {
                selectAnimation.Play("ChangePanelRight");
            }
            else if (teamNumber == 1)
            {
                selectAnimation.Play("ChangePanelLeft");
            }
        }
        SetTeamNumber(teamNumber);
    }

    public void OnSwipe(object sender, GestureManager.SwipeEventArgs args)
    {
        // A leftward swipe (negative x) shows team 1 and a rightward one shows team 0; a swipe
        // with zero x does nothing.
        if (args.direction.x < 0)
        {
            ChangeTeamNumber(1);
        }
        else if (args.direction.x > 0)
        {
            ChangeTeamNumber(0);
        }
    }
}

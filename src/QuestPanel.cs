/*
 * Draws one quest entry: its name, progress out of 9, reward players and clear icon. Clicking it
 * stores the quest in Stage.quest and moves to the Stage scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class QuestPanel : MonoBehaviour {

    public Text questName;
    public Text clearText;
    public GameObject[] getPlayers;
    // 達成アイコン
    public Image clearImage;
    public Image completeImage;

    QuestData quest;

    public void Initialize(QuestData quest)
    {
        this.quest = quest;
        UserQuestData userQuest = DataTableBase<UserQuestManager, UserQuestData>.Instance.Get(this.quest.quest_id);
        questName.text = quest.quest_name;
        int cleared = 0;
        if(userQuest != null)
        {
            // A cleared quest shows 9 and anything else shows its progress, so progress 4 reads
            // "4/9". With no user record it stays 0.
            cleared = userQuest.cleared ? 9 : userQuest.progress;
        }
        clearText.text = cleared + "/9";
        bool isTeam = true;
        int[] ids = quest.GetPlayerIds();
        // Slot i of getPlayers follows position i of ids, so getPlayers must be at least as long
        // as ids. Zero ids are skipped.
        for (int i = 0; i < ids.Length; i++)
        {
            if (ids[i] == 0)
            {
                continue;
            }
            // Once any shown player is missing from the team, isTeam stays false and the last slot
            // is not drawn. For example, with ids [10, 20, 30] and 10 not owned, 20 is shown and
            // 30 is not.
            if (i == ids.Length - 1 && isTeam == false)
            {
                break;
            }
            getPlayers[i].SetActive(true);
            PlayerData player = DataTableBase<PlayerMaster, PlayerData>.Instance.Get(ids[i]);
            PlayerImage playerImage = getPlayers[i].transform.Find("Image").GetComponent<PlayerImage>();
            playerImage.LoadByPlayer(player);
            Text playerName = getPlayers[i].transform.Find("Name").GetComponent<Text>();
            playerName.text = player.player_name;
            GameObject clearedIcon = getPlayers[i].transform.Find("Cleared").gameObject;
            if (DataTableBase<TeamMemberManager, TeamMemberData>.Instance.Exist(player.player_id))
            {
                clearedIcon.SetActive(true);
                // Runs once per owned reward player, but SetIcon only changes colors at 9.
                this.SetIcon(cleared);
            }
            else
            {
                isTeam = false;
            }
        }
    }

    public void OnClick()
    {
        AudioManager.Instance.PlayOK();
        Stage.quest = quest;
        EventManager.Instance.NextScene("Stage", LoadSceneMode.Single, true);
    }

    /// <summary>
    /// At 9, the complete image is greyed to half brightness and the clear image is shown in full
    /// color. Any other value leaves both colors unchanged.
    /// </summary>
    public void SetIcon(int clear)
    {
        Color normalColor = new Color(1f, 1f, 1f, 1f);
        Color maskColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        if (clear == 9)
        {
            completeImage.GetComponent<Image>().color = maskColor;
            clearImage.GetComponent<Image>().color = normalColor;
        }
    }

}

/*
 * Shows the quest panels for one quest level, and horizontal swipes move between levels. Start
 * loads level 1, subscribes to swipes, and moves a tutorial state of END on to COMPLETE. Change
 * checks that the target level exists in the quest master before Initialize rebuilds the list.
 * Initialize keeps only quests whose prerequisites are cleared.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Quest : MonoBehaviour
{
    public Text questLevel;
    public GameObject contents;
    public Button normalQuest;
    public Button specialQuest;
    public GameObject prefabQuestPanel;
    public GestureManager gestureManager;
    private int  level;
    private QuestData[] quests;

	// Use this for initialization
	void Start () {
        StartCoroutine(Initialize(1));
        gestureManager.Swipe += OnSwipe;

        if(UserManager.UserStatus.tutorial_state == UserStatusData.TutorialState.END)
        {
            GameManager.Instance.StartCoroutine(UserManager.Instance.UpdateTutorialState(UserStatusData.TutorialState.COMPLETE));
        }
    }

    public void OnSwipe(object sender, GestureManager.SwipeEventArgs args)
    {
        // A left swipe goes to the next level and a right swipe to the previous one. A purely
        // vertical swipe, with x equal to 0, does nothing.
        if (args.direction.x < 0)
        {
            Change(1);
        }
        else if (args.direction.x > 0)
        {
            Change(-1);
        }
    }

    /// <summary>
    /// Checks only that some master quest has the new level, not whether its prerequisites are
    /// cleared. From level 2, a left swipe asks for level 3 and does nothing if no quest has level
    /// 3.
    /// </summary>
    public void Change(int orient)
    {
        int newLevel = level + orient;
        bool isContain = false;
        foreach (QuestData quest in DataTableBase<QuestMaster, QuestData>.Instance.ToArray())
        {
            if (quest.level == newLevel)
            {
                isContain = true;
                break;
            }
        }
        if (isContain && level != newLevel)
        {
            StartCoroutine(Initialize(newLevel));
        }
    }

    private IEnumerator Initialize(int level)
    {
        if (!MasterManager.Instance.IsSyncComplete())
        {
            yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
        }
        // Keeps quests of this level whose prerequisite ids all count as cleared in the user's
        // quest data.
        quests = DataTableBase<QuestMaster, QuestData>.Instance.GetTable().Values
            .Where((v) => v.level == level)
            .Where((v) => DataTableBase<UserQuestManager, UserQuestData>.Instance.IsClearedQuest(v.GetPrequestIds()))
            .ToArray();
        // Returns before clearing, so an empty result keeps the previous level, panels and title
        // on screen.
        if (quests.Length <= 0)
        {
            yield break;
        }
        // The level is updated only after a non-empty result, so a later swipe steps from the
        // level actually on screen.
        this.level = level;
        foreach (Transform n in contents.transform)
        {
            Destroy(n.gameObject);
        }
        QuestData firstQuest = quests[0];
        // Every quest here has the requested level, so the first one is enough for the title.
        questLevel.text = "クエストレベル " + firstQuest.level;
        foreach (QuestData quest in quests)
        {
            GameObject panel = Instantiate(prefabQuestPanel, contents.transform.position, contents.transform.rotation) as GameObject;
            panel.transform.SetParent(contents.transform, false);
            QuestPanel questPanel = panel.GetComponent<QuestPanel>();
            questPanel.Initialize(quest);
        }
    }
}

/*
 * Lists the stage buttons for Stage.quest after the master and user data have synced, falling back
 * to quest 51 when none was set. Stages up to the user's progress are shown: earlier ones use the
 * "on" prefab and are locked, and the current one uses the "off" prefab and is clickable. Each
 * StagePanel receives the quest and its stage for the click.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class Stage : MonoBehaviour
{
    public Text questName;
    public GameObject contents;
    /// <summary>
    /// Static, so the value set by QuestPanel.OnClick survives the scene load into this scene.
    /// </summary>
    public static QuestData quest = null;

	// Use this for initialization
	void Start () {
        StartCoroutine(Initialize());
	}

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
        if (quest == null)
        {
            quest = DataTableBase<QuestMaster, QuestData>.Instance.Get(51);
        }
        UserQuestData userQuest = DataTableBase<UserQuestManager, UserQuestData>.Instance.Get(quest.quest_id);
        questName.text = quest.quest_name;
        StageData[] stages = DataTableBase<StageMaster, StageData>.Instance.GetByQuestId(quest.quest_id);
        int progress = 0;
        if (userQuest != null)
        {
            progress = userQuest.progress;
        }
        // With 5 stages and progress 2, stages 0 and 1 are shown locked, stage 2 is clickable, and
        // 3 and 4 are not drawn. If progress reaches stages.Length, every stage is shown and none
        // is clickable.
        for (int j = 0; j < stages.Length && j <= progress; j++)
        {
            StageData stage = stages[j];
            GameObject prefab = null;
            if (j == progress)
            {
                // Prefab names are 1-based, so j = 0 loads Stage1Button_off. A prefab must exist
                // for every shown index.
                prefab = Resources.Load("Prefabs/Stages/Stage" + (j + 1) + "Button_off") as GameObject;
            }
            else
            {
                prefab = Resources.Load("Prefabs/Stages/Stage" + (j + 1) + "Button_on") as GameObject;
            }
            GameObject panel = Instantiate(prefab, contents.transform.position, contents.transform.rotation) as GameObject;
            panel.transform.SetParent(contents.transform, false);
            StagePanel stagePanel = panel.GetComponent<StagePanel>();
            stagePanel.Initialize(quest, stage);
            Button button = panel.GetComponent<Button>();
            if (j == progress)
            {
                button.interactable = true;
            }
            else
            {
                button.interactable = false;
            }
        }
    }
}

/*
 * Holds the quest and stage for one stage button; a click copies both into Inning's static fields
 * and loads the Inning scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class StagePanel : MonoBehaviour {
    QuestData quest;
    StageData stage;

    public void Initialize(QuestData quest, StageData stage)
    {
        this.quest = quest;
        this.stage = stage;
    }

    public void OnClick()
    {
        AudioManager.Instance.PlayOK();
        Inning.quest = quest;
        Inning.stage = stage;
        EventManager.Instance.NextScene("Inning", LoadSceneMode.Single, true);
    }
}

/*
 * Runs a scripted batting tutorial driven by event_idx. A tap at step 0 shows the first prompt and
 * moves to step 1. At steps 1 to 3 each hit in Result shows the next message and advances, so
 * three hits reach step 4. A tap at step 4 shows the closing line and moves to step 5, which
 * IsGameOver treats as the end. GameOver then saves tutorial progress and goes Home only once the
 * server has recorded the new state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BattingTutorial : BattingBase
{
    public int event_idx;
    GameObject tutorialPanel;
    Text tutorialPanelText;

    public override void Start(SystemManager systemManager)
    {
        this.UpdateTimeDetailPanel(systemManager);
        SceneManager.UnloadScene("Loading");
        event_idx = 0;
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        tutorialPanel = canvas.transform.FindChild("TutorialPanel").gameObject;
        tutorialPanelText = tutorialPanel.transform.FindChild("Text").GetComponent<Text>();
        tutorialPanel.SetActive(true);
    }

    /// <summary>
    /// Returns true for steps 0 to 3 and false from step 4 on. Only steps 0 and 4 change the text
    /// or the step.
    /// </summary>
    public override bool Tapped(SystemManager systemManager)
    {
        if (event_idx == 0)
        {
            tutorialPanelText.text = "じゃ、実際にやってみよか！\nタイミングを合わせてタップや！";
            event_idx = event_idx + 1;
            return true;
        }
        else if (event_idx == 1) 
        {
            return true;
        }
        else if (event_idx == 2)
        {
            return true;
        }
        else if (event_idx == 3)
        {
            return true;
        }
        else if (event_idx == 4)
        {
            tutorialPanelText.text = "バッティングは以上！";
            event_idx = event_idx + 1;
            return false;
        }
        return false;
    }

    /// <summary>
    /// 結果の処理
    /// </summary>
    public override void Result(SystemManager systemManager)
    {
        BattingResultManager result = systemManager.GetResult();
        // All five hit kinds count the same. At step 4 or 5 a hit changes nothing.
        if (result.battingResult == BattingResultManager.Status.HIT
            || result.battingResult == BattingResultManager.Status.INFIELD_HIT
            || result.battingResult == BattingResultManager.Status.TWO_BASE_HIT
            || result.battingResult == BattingResultManager.Status.THREE_BASE_HIT
            || result.battingResult == BattingResultManager.Status.HOMERUN)
        {
            if (this.event_idx == 1)
            {
                tutorialPanelText.text = "やるやないか！\nもう一本打ってみようか！";
                event_idx = event_idx + 1;
            }
            else if (this.event_idx == 2)
            {
                tutorialPanelText.text = "ラスト一本！\n感覚を覚えてや！";
                event_idx = event_idx + 1;
            }
            else if (this.event_idx == 3)
            {
                tutorialPanelText.text = "クエストをクリアすると経験値が貯まって\nレベルアップするぞ！ \n自分で能力値を振り分けて\n好みの選手に育てよう";
                event_idx = event_idx + 1;
            }
            else if (this.event_idx == 6)
            {
                tutorialPanelText.text = "スワイプ方向に打球が飛んだやろ？\n安打を狙いたいときはミートバッティングや！";
                event_idx = event_idx + 1;
            }
        }
        else if (this.event_idx == 1 || this.event_idx == 6)
        {
            tutorialPanelText.text = "大丈夫大丈夫！\n落ち着いてもう1回やってみよか！";
        }
    }

    public override bool IsGameOver(SystemManager systemManager)
    {
        // Only step 5 ends the game, which is reached by the tap at step 4.
        return event_idx == 5;
    }

    public override IEnumerator GameOver(SystemManager systemManager)
    {
        yield return UserManager.Instance.Sync(false);
        // If the state did not become KAKUSEI after the update, the coroutine stops here and the
        // player stays in the scene without saving.
        yield return systemManager.StartCoroutine(UserManager.Instance.UpdateTutorialState(UserStatusData.TutorialState.KAKUSEI));
        if (UserManager.UserStatus.tutorial_state != UserStatusData.TutorialState.KAKUSEI)
        {
            yield break;
        }
        UserManager.Instance.Save();
        AudioManager.Instance.PlayBGM("menu_BGM_20150525", 3.0f);
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// Shows the same tutorial label in the main mission slot and in all three bonus panels.
    /// </summary>
    public void UpdateTimeDetailPanel(SystemManager systemManager)
    {
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        Text mainMission = canvas.transform.FindChild("TimeDetailPanel/TextMainMission").GetComponent<Text>();
        mainMission.text = "チュートリアルミッション";
        for (int i = 0; i < 3; i++)
        {
            Text bonusText = canvas.transform.FindChild("TimeDetailPanel/PanelBonus" + (i + 1) + "/TextDetail").GetComponent<Text>();
            bonusText.text = "チュートリアルミッション"; 
        }
    }
    /// <summary>
    /// Always true here, whatever the tutorial step.
    /// </summary>
    public override bool IsNoCount()
    {
        return true;
    }
}

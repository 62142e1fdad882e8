using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Moves between scenes and panels. Each move made with history leaves one entry saying how to
/// undo it: the scene left behind, or the additive scene or panel opened. Back undoes the latest.
/// </summary>
public class EventManager
{
    private class History
    {
        public string sceneName;
        public LoadSceneMode mode;
        public GameObject panel;
    }

    private static EventManager instance = new EventManager();

    private Stack<History> histories = new Stack<History>();

    public static EventManager Instance
    {
        get
        {
            return instance;
        }
    }

    public void NextScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single, bool isMaster = false)
    {
        if (isMaster)
        {
            string back = mode == LoadSceneMode.Single ? Application.loadedLevelName : sceneName;
            histories.Push(new History { sceneName = back, mode = mode });
        }
        SceneManager.LoadScene(sceneName, mode);
    }

    // adjustPosition brings a panel laid out aside to the centre of its parent.
    public void NextPanel(GameObject panel, bool adjustPosition = true, bool isMaster = true)
    {
        if (adjustPosition)
        {
            panel.transform.localPosition = Vector3.zero;
        }
        if (isMaster)
        {
            histories.Push(new History { panel = panel });
        }
        panel.SetActive(true);
    }

    public void Back()
    {
        if (histories.Count == 0)
        {
            return;
        }
        History history = histories.Pop();
        if (history.panel != null)
        {
            history.panel.SetActive(false);
        }
        else if (history.mode == LoadSceneMode.Additive)
        {
            SceneManager.UnloadScene(history.sceneName);
        }
        else if (history.sceneName != null)
        {
            SceneManager.LoadScene(history.sceneName);
        }
    }

    // Forgets the latest entry without undoing it.
    public void PopHistory()
    {
        if (histories.Count > 0)
        {
            histories.Pop();
        }
    }
}

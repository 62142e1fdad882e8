using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Moves between scenes and panels. Moves made with history are recorded: the scenes visited
/// (from the one where the history began), and the additive scenes and panels opened. Back undoes
/// the latest: it closes a panel or an additive scene, or returns to the scene before this one.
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

    public void NextScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single, bool isMaster = true)
    {
        if (isMaster)
        {
            // A scene loaded alone closes the additive scenes and panels opened over the last one.
            while (mode == LoadSceneMode.Single && histories.Count > 0 && (histories.Peek().sceneName == null || histories.Peek().mode == LoadSceneMode.Additive))
            {
                histories.Pop();
            }
            if (histories.Count == 0 && mode == LoadSceneMode.Single)
            {
                histories.Push(new History { sceneName = Application.loadedLevelName });
            }
            // The same scene twice in a row is recorded once.
            if (histories.Count == 0 || histories.Peek().sceneName != sceneName)
            {
                histories.Push(new History { sceneName = sceneName, mode = mode });
            }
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
        DropClosedPanels();
        if (histories.Count == 0)
        {
            return;
        }
        History history = histories.Peek();
        if (history.panel != null)
        {
            histories.Pop();
            history.panel.SetActive(false);
        }
        else if (history.mode == LoadSceneMode.Additive)
        {
            histories.Pop();
            SceneManager.UnloadScene(history.sceneName);
        }
        else
        {
            // The latest scene recorded is this one, unless the player left it without history.
            if (history.sceneName == Application.loadedLevelName)
            {
                histories.Pop();
                DropClosedPanels();
                if (histories.Count == 0)
                {
                    return;
                }
                history = histories.Peek();
            }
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

    // Panels of a scene that has gone are closed already.
    private void DropClosedPanels()
    {
        while (histories.Count > 0 && histories.Peek().sceneName == null && histories.Peek().panel == null)
        {
            histories.Pop();
        }
    }
}

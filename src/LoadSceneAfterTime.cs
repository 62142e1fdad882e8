using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ロゴの表示
/// </summary>
public class LoadSceneAfterTime : MonoBehaviour {

    float startTime;
    public float waitTime = 2.5f; // ロゴを表示する秒数
    public string nextScene = string.Empty;

    void Start()
    {
        this.startTime = Time.time;
    }

    // Update is called once per frame
    void Update () {
        // Uses scaled Time.time, so the wait stretches with Time.timeScale and never ends while it
        // is 0.
        if (Time.time - this.startTime >= this.waitTime) SceneManager.LoadScene(this.nextScene);
    }
}

// Stand-in for the reward-video ad plug-in (AdfurikunMovieRewardUtility): no ad is shown. It gets a
// video ready a second after it starts, then plays it for a few seconds, telling the object set by
// setMovieRewardSrcObject each status through its MovieRewardCallback message, as the plug-in does.
using System.Collections;
using UnityEngine;

public class AdfurikunMovieRewardUtility : MonoBehaviour
{
    public enum ADF_MovieStatus
    {
        PREPARED,
        PLAYING,
        PLAYED,
        ERROR,
        FAIL,
    }

    public const float PrepareSeconds = 1;
    public const float MovieSeconds = 3;

    GameObject target;
    bool prepared;

    void Start()
    {
        StartCoroutine(Prepare());
    }

    IEnumerator Prepare()
    {
        yield return new WaitForSeconds(PrepareSeconds);
        prepared = true;
        Send(ADF_MovieStatus.PREPARED);
    }

    IEnumerator Play()
    {
        Send(ADF_MovieStatus.PLAYING);
        yield return new WaitForSeconds(MovieSeconds);
        Send(ADF_MovieStatus.PLAYED);
        StartCoroutine(Prepare());
    }

    void Send(ADF_MovieStatus status)
    {
        if (target != null)
        {
            target.SendMessage("MovieRewardCallback", new ArrayList { (int)status, "stand-in", string.Empty });
        }
    }

    public void setMovieRewardSrcObject(GameObject movieRewardSrcObject) { target = movieRewardSrcObject; }

    public bool isPreparedMovieReward() { return prepared; }

    public void playMovieReward()
    {
        if (prepared)
        {
            prepared = false;
            StartCoroutine(Play());
        }
    }
}

/*
 * Fills a pitcher info panel once master and user data have synced. Initialize waits for both
 * syncs, starts SetImages through SetCourses, and then calls Initialize(pitcherId) from
 * PitcherView. SetImages sets the control and power ranks and trims each course bar to the NPC
 * pitcher's value for that course.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pitcher 情報パネル処理
/// </summary>
public class PitcherDetailPanel : PitcherView
{
    public RankImage ControlRank;
    public RankImage PowerRank;

	// Use this for initialization
	public void Start () {
        StartCoroutine(Initialize());
	}

    /// <summary>
    /// 情報を取得、パネルを初期化
    /// </summary>
    /// <returns></returns>
    public IEnumerator Initialize()
    {
        if (!MasterManager.Instance.IsSyncComplete())
        {
            yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
        }
        if (!UserManager.Instance.IsSyncComplete())
        {
            yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
        }
        SetCourses();
        Initialize(pitcherId);
    }

    /// <summary>
    /// 設定
    /// </summary>
    public void SetCourses()
    {
        // The coroutine is started on GameManager's instance, not on this panel.
        GameManager.Instance.StartCoroutine(SetImages());
    }

    private IEnumerator SetImages()
    {
        // A pitcherId with no NPC pitcher entry leaves ranks and course images untouched.
        if (!DataTableBase<NpcPitcherMaster, NpcPitcherData>.Instance.Exist(pitcherId))
        {
            yield break;
        }
        NpcPitcherData npcPitcher = DataTableBase<NpcPitcherMaster, NpcPitcherData>.Instance.Get(pitcherId);
        ControlRank.Initialize(npcPitcher.control);
        PowerRank.Initialize(npcPitcher.power);
        var courses = npcPitcher.GetCourses();
        // Maps the five course panels to entries of GetCourses; index 0 is not read here.
        var courseValues = new Dictionary<string, int>
        {
            { "course_l", courses[2] },
            { "course_l_d", courses[4] },
            { "course_d", courses[5] },
            { "course_r_d", courses[3] },
            { "course_r", courses[1] }
        };
        foreach (string key in courseValues.Keys)
        {
            RawImage[] courseRawImages = gameObject.transform.Find("BreakingBallPanel/" + key).GetComponentsInChildren<RawImage>();
            foreach (RawImage courseImage in courseRawImages)
            {
                // Images must be named by integers, or int.Parse throws. With a course value of 3,
                // images "4" and "5" are hidden and "1" to "3" stay visible.
                if (int.Parse(courseImage.name) > courseValues[key])
                {
                    courseImage.enabled = false;
                }
            }
        }
    }

}

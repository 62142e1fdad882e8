/*
 * Runs every master table's sync one after another as a coroutine. It records in one status field,
 * on a single shared instance, whether all of them have finished. Sync moves the status to RUNNING
 * and, after the last table, to SYNC_COMPLETE. A caller that arrives while a sync is running only
 * waits for it. WaitSyncComplete starts a sync only when none has ever run, then polls each frame
 * until the status is SYNC_COMPLETE.
 */
using System.Collections;

/// <summary>
/// Syncs every master table, each with its own cache (see MasterDataBase).
/// </summary>
public class MasterManager
{
    public enum Status
    {
        NONE,
        RUNNING,
        SYNC_COMPLETE,
    }

    /// <summary>
    /// Created when the type initialises, so Instance always returns this same object and every
    /// caller shares one status.
    /// </summary>
    private static MasterManager instance = new MasterManager();

    private Status status = Status.NONE;

    public static MasterManager Instance
    {
        get
        {
            return instance;
        }
    }

    public IEnumerator Sync(bool force = false)
    {
        // A sync already running is waited for instead of started again.
        if (status == Status.RUNNING)
        {
            while (status == Status.RUNNING)
            {
                yield return null;
            }
            // A waiter ends as soon as the status leaves RUNNING without starting its own pass, so
            // a force request made during a running sync is not applied.
            yield break;
        }
        status = Status.RUNNING;

        // Each table's Sync is yielded in turn, so a runner that waits on nested enumerators
        // finishes one table before it starts the next. Every table gets false as its first
        // argument, and only force is passed through.
        yield return PlayerMaster.Instance.Sync(false, force);
        yield return QuestMaster.Instance.Sync(false, force);
        yield return StageMaster.Instance.Sync(false, force);
        yield return StageMissionMaster.Instance.Sync(false, force);
        yield return NpcPitcherMaster.Instance.Sync(false, force);
        yield return ItemMaster.Instance.Sync(false, force);
        yield return PresentMaster.Instance.Sync(false, force);
        yield return GrowthPatternMaster.Instance.Sync(false, force);
        yield return LevelcapPatternMaster.Instance.Sync(false, force);
        yield return PlayerConditionMaster.Instance.Sync(false, force);
        yield return SkillMaster.Instance.Sync(false, force);
        yield return SkillEffectMaster.Instance.Sync(false, force);
        yield return PlayerSkillMaster.Instance.Sync(false, force);
        yield return SkillConditionMaster.Instance.Sync(false, force);
        yield return MissionTargetMaster.Instance.Sync(false, force);
        yield return RankBattleMissionMaster.Instance.Sync(false, force);
        yield return RankBattleNPCMaster.Instance.Sync(false, force);
        yield return RankBattlePlayerMaster.Instance.Sync(false, force);
        yield return TipMaster.Instance.Sync(false, force);

        // This is only reached after every table above has finished; until then, IsSyncComplete is
        // false and waiters keep polling.
        status = Status.SYNC_COMPLETE;
    }

    public bool IsSyncComplete()
    {
        return status == Status.SYNC_COMPLETE;
    }

    public IEnumerator WaitSyncComplete()
    {
        if (status == Status.NONE)
        {
            yield return Sync();
        }
        // This also covers a sync started elsewhere (status RUNNING) and one that completed
        // earlier, in which case the loop exits at once.
        while (status != Status.SYNC_COMPLETE)
        {
            yield return null;
        }
    }
}

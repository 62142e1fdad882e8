/*
 * Holds the stats and skills of whichever batter is up, and places the batter model in the box.
 * SetBatterAbility first records in playerHitTable whether the outgoing batter is now on a base.
 * It then draws the next batter from SystemManager.battingBase, loads that batter's base stats and
 * skills, picks a batting side and calls BatterBox. Power, Technique and Run add skill bonuses
 * plus the condition Correction, while Steal and Cond add only skill bonuses. These values are
 * recomputed on every read, so skill conditions are judged on the current bases, count and pitch.
 */
using System.Collections.Generic;
using UnityEngine;

public class BatterInfo : MonoBehaviour
{
	private const int HEALTH_CORRECTION = 5;

	[SerializeField]
	private PitcherInfo pitcherInfo;

	public PlayerData player;

	private int power;

	private int technique;

	private int run;

	private int cond;

	private int steal;

	private MemberSkillData[] memberSkills;

	/// <summary>
	/// Keyed by player_id and kept across batters: true once the player was found on base at a
	/// batter change, false if seen but not on base. Conditions 7 and 13 read it.
	/// </summary>
	private Dictionary<int, bool> playerHitTable = new Dictionary<int, bool>();

	public PlayerData.Dominant dominantBat;

	/// <summary>
	/// Post-incremented on each SetBatterAbility call; BattingBase.GetBatter wraps it by the lineup
	/// length.
	/// </summary>
	private int batterCount;

	private bool isOnBase;

	public RuntimeAnimatorController rightBatterAnimatorController;

	public RuntimeAnimatorController leftBatterAnimatorController;

	public Animator batterAnim;

	public GameObject rightBatterBat;

	public GameObject leftBatterBat;

	private SystemManager systemManager;

	public bool IsSkillCondition(int skillConditionId)
	{
		// Until SetBatterAbility has stored systemManager, every condition reads false.
		if (systemManager != null)
		{
			BatterInfo[] runner = systemManager.runner;
			PitcherInfo pitcherInfo = systemManager.pitcherInfo;
			switch (skillConditionId)
			{
			case 0:
				return true;
			case 1:
				return runner[1] == null && runner[2] == null && runner[3] == null;
			case 2:
				return runner[2] != null || runner[3] != null;
			case 3:
				return runner[1] != null && runner[2] != null && runner[3] != null;
			case 4:
				// Cases 4 and 15 read the serialized pitcherInfo field, while cases 11 and 12 read
				// the local one taken from systemManager.
				return this.pitcherInfo.npcPitcher.Player.dominant_arm == PlayerData.Dominant.RIGHT;
			case 5:
				return systemManager.GetStrikeCount() == 0;
			case 6:
				return systemManager.GetStrikeCount() == 0 && systemManager.GetBallCount() == 0;
			case 7:
				// A player not yet in the table gives false here and in case 13.
				return playerHitTable.ContainsKey(player.player_id) && playerHitTable[player.player_id];
			case 8:
				return systemManager.GetStrikeCount() >= 2;
			case 9:
				return !systemManager.CheckStrikeZone();
			case 10:
				return isOnBase;
			case 11:
				return pitcherInfo.pitchingBallType == 0;
			case 12:
				return pitcherInfo.pitchingBallType != 0;
			case 13:
				return playerHitTable.ContainsKey(player.player_id) && !playerHitTable[player.player_id];
			case 14:
				return systemManager.GetOutCount() == 0;
			case 15:
				return this.pitcherInfo.npcPitcher.Player.dominant_arm == PlayerData.Dominant.LEFT;
			}
		}
		return false;
	}

	public int Power => power + GetSkillCorrectValue(SkillEffectData.Target.POWER) + Correction;

	public int Technique => technique + GetSkillCorrectValue(SkillEffectData.Target.TECHNIQUE) + Correction;

	public int Run => run + GetSkillCorrectValue(SkillEffectData.Target.RUN) + Correction;

	public int Steal => steal + GetSkillCorrectValue(SkillEffectData.Target.STEAL_BASE_RUN);

	public int Cond => cond + GetSkillCorrectValue(SkillEffectData.Target.CONDITION);

	/// <summary>
	/// Maps the condition rank looked up for Cond to a flat bonus. The four listed ranks give -40,
	/// -20, +10 and +20, and any other rank or no match gives 0. For example, base power 50 with a
	/// skill bonus of 5 and the third rank gives Power 65.
	/// </summary>
	public int Correction
	{
		get
		{
			int result = 0;
			PlayerConditionData condition = PlayerConditionMaster.Instance.GetByCondition(Cond);
			if (condition != null)
			{
				if (condition.display_rank == "絶不調")
				{
					result = -40;
				}
				else if (condition.display_rank == "不調")
				{
					result = -20;
				}
				else if (condition.display_rank == "好調")
				{
					result = 10;
				}
				else if (condition.display_rank == "絶好調")
				{
					result = 20;
				}
			}
			return result;
		}
	}

	public int GetSkillCorrectValue(SkillEffectData.Target target)
	{
		int total = 0;
		// memberSkills is filled by SetBatterAbility, so that call comes first. A skill with no
		// data at its level, or whose condition is unmet, adds nothing.
		foreach (MemberSkillData memberSkillData in memberSkills)
		{
			SkillData skillData = SkillMaster.Instance.GetSkillData(memberSkillData.skill_id, memberSkillData.skill_level);
			if (skillData != null && IsSkillCondition(skillData.skill_condition))
			{
				total += SkillEffectMaster.Instance.GetValue(memberSkillData.skill_id, memberSkillData.skill_level, target);
			}
		}
		return total;
	}

	public void SetBatterAbility(SystemManager systemManager)
	{
		this.systemManager = systemManager;
		isOnBase = false;
		// At this point player still holds the previous batter, so the runner check records
		// whether that batter reached base.
		if (player != null)
		{
			BatterInfo[] runner = this.systemManager.runner;
			// Compares runner slots 1 to 4 by player_id. For example, if the last batter now
			// occupies runner[1], isOnBase and that batter's table entry become true.
			if ((runner[1] != null && runner[1].player.player_id == player.player_id) || (runner[2] != null && runner[2].player.player_id == player.player_id) || (runner[3] != null && runner[3].player.player_id == player.player_id) || (runner[4] != null && runner[4].player.player_id == player.player_id))
			{
				isOnBase = true;
				playerHitTable[player.player_id] = true;
			}
			else if (!playerHitTable.ContainsKey(player.player_id))
			{
				playerHitTable[player.player_id] = false;
			}
		}
		TeamMemberData batter = SystemManager.battingBase.GetBatter(batterCount++);
		player = batter.Player;
		power = batter.power;
		technique = batter.technique;
		run = batter.run;
		cond = batter.cond;
		steal = 0;
		memberSkills = MemberSkillManager.Instance.GetMemberSkills(batter.player_id);
		// A switch hitter bats opposite the pitcher's arm: against a RIGHT arm the hitter bats
		// LEFT, otherwise RIGHT.
		if (player.dominant_bat == PlayerData.Dominant.BOTH)
		{
			dominantBat = (pitcherInfo.player.dominant_arm == PlayerData.Dominant.RIGHT) ? PlayerData.Dominant.LEFT : PlayerData.Dominant.RIGHT;
		}
		else
		{
			dominantBat = player.dominant_bat;
		}
		BatterBox();
	}

	private void BatterBox()
	{
		// The two branches mirror each other: the matching bat is shown at 0.8 height, the
		// animator is swapped, and the model is placed at x 0.75 facing 270 or x -0.75 facing 90
		// at home base depth.
		if (dominantBat == PlayerData.Dominant.LEFT)
		{
			rightBatterBat.SetActive(false);
			leftBatterBat.SetActive(true);
			leftBatterBat.transform.localScale = new Vector3(1f, 0.8f, 1f);
			batterAnim.runtimeAnimatorController = leftBatterAnimatorController;
			base.transform.position = new Vector3(0.75f, 0f, BallManager.HOMEBASE_POSZ);
			base.transform.eulerAngles = new Vector3(0f, 270f, 0f);
		}
		else
		{
			rightBatterBat.SetActive(true);
			leftBatterBat.SetActive(false);
			rightBatterBat.transform.localScale = new Vector3(1f, 0.8f, 1f);
			batterAnim.runtimeAnimatorController = rightBatterAnimatorController;
			base.transform.position = new Vector3(-0.75f, 0f, BallManager.HOMEBASE_POSZ);
			base.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		}
	}

	public BatterInfo Clone()
	{
		// MemberwiseClone is shallow, so the copy shares memberSkills, playerHitTable and
		// component references; only player gets its own Clone.
		BatterInfo obj = (BatterInfo)MemberwiseClone();
		obj.player = player.Clone();
		return obj;
	}
}

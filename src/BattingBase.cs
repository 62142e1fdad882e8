/*
 * Base batting mode whose virtual hooks take the SystemManager and by default do nothing; Tapped
 * returns true, and GetRunner, IsNoCount and IsSituationContinuity return zero or false. It holds
 * the lineup and the NPC pitcher, returns generated dummy data when either is missing, and ends
 * the game at three outs.
 */
using System.Collections;

public class BattingBase
{
	protected int batterCount;

	protected TeamMemberData[] batters;

	protected NpcPitcherData pitcher;

	public virtual void Start(SystemManager systemManager)
	{
	}

	public virtual void Update(SystemManager systemManager)
	{
	}

	public virtual bool Tapped(SystemManager systemManager)
	{
		return true;
	}

	public virtual void Result(SystemManager systemManager)
	{
	}

	public virtual IEnumerator GameOver(SystemManager systemManager)
	{
		yield return null;
	}

	public virtual bool IsGameOver(SystemManager systemManager)
	{
		return systemManager.GetOutCount() >= 3;
	}

	public virtual TeamMemberData GetBatter(int batterCount)
	{
		if (batters == null || batters.Length == 0)
		{
			return TeamMemberData.GenerateDummyData();
		}
		// The index wraps by the lineup length and is stored; with nine batters, a count of 10
		// gives batters[1].
		this.batterCount = batterCount % batters.Length;
		return batters[this.batterCount];
	}

	public virtual TeamMemberData[] GetBatters()
	{
		return batters;
	}

	public virtual void SetBatters(TeamMemberData[] batters)
	{
		this.batters = batters;
	}

	public virtual NpcPitcherData GetPitcher()
	{
		if (pitcher == null)
		{
			return NpcPitcherData.GenerateDummyData();
		}
		return pitcher;
	}

	public virtual void SetPitcher(NpcPitcherData pitcher)
	{
		this.pitcher = pitcher;
	}

	public virtual int GetRunner()
	{
		return 0;
	}

	public virtual bool IsNoCount()
	{
		return false;
	}

	public virtual bool IsSituationContinuity()
	{
		return false;
	}
}

/*
 * Holds one owned player's stats and progress, and derives level, experience thresholds and growth
 * points from the player's master record and growth pattern. Player looks up the master record on
 * every access and falls back to a dummy player when the id is missing, so the derived getters
 * never get null from it. SortPlayers copies a dictionary's values into a list and sorts it with a
 * static comparer chosen by Order.
 */
using System;
using System.Collections.Generic;
using LitJson;

// メンバーデータ
[Serializable]
public class TeamMemberData : DataBase
{
	// 並び替えの種類
	public enum Order
	{
		/// <summary>
		/// FIRST_OF_ENUM_ORDER equals PLAYER_NAME (1), so PLAYER_ID (0) falls before the start of
		/// that range.
		/// </summary>
		FIRST_OF_ENUM_ORDER = PLAYER_NAME,

		PLAYER_ID = 0,
		PLAYER_NAME,
		BACK_NUMBER,
		TECHNIQUE,
		POWER,
		RUN,

		LAST_OF_ENUM_ORDER = RUN,
	};

	public int user_id;			// ユーザーID
	public int player_id;		// プレイヤーID
	public int rank;			// レアリティ
	public int technique;		// 技術
	public int power;			// 力
	public int run;				// 走力
	public int cond;			// 調子
	public int exp;				// 経験値
	public int status;			// 状態
	public string created;		// データ作成時刻
	public string modified;		// データ更新時刻
	public DateTime dt_update;	// データ更新時刻（DateTime型）

	// プライマリキー
	public override int GetPrimaryKey()
	{
		return player_id;
	}

	public override bool IsValid()
	{
		return this.status != 0;
	}

	public PlayerData Player
	{
		get
		{
			PlayerData player = PlayerMaster.Instance.Get(player_id);
			if (player == null)
			{
				return PlayerData.GenerateDummyData();
			}
			return player;
		}
	}

	public int GetLevel()
	{
		return GrowthPatternMaster.Instance.GetLevel(this.Player.growth_pattern, this.exp);
	}

	public int GetMaxLevel()
	{
		LevelcapPatternData levelcapPattern =
			LevelcapPatternMaster.Instance.Get(this.Player.levelcap_pattern, this.rank);
		return levelcapPattern.max_level;
	}

	public int GetCurrentLevelExp()
	{
		return GrowthPatternMaster.Instance.GetExp(this.Player.growth_pattern, this.GetLevel());
	}

	public int GetNextLevelExp()
	{
		return GrowthPatternMaster.Instance.GetExp(this.Player.growth_pattern, this.GetLevel() + 1);
	}

	public int GetUsedGrowthPoint()
	{
		int usedPointSum = this.technique + this.power + this.run;
		// Spent growth points are the current stats minus the player's initial ones; 160+150+155
		// against initial values of 150 each gives 15.
		usedPointSum -= this.Player.technique_init + this.Player.power_init + this.Player.run_init;
		return usedPointSum;
	}

	public int GetGrowthPoint()
	{
		return GrowthPatternMaster.Instance.GetGrowthPoint(this.Player.growth_pattern, this.GetLevel());
	}

	// 指定した並び替えの種類により配列をソート
	public static List<TeamMemberData> SortPlayers(
		Dictionary<int, TeamMemberData> srcPlayers, Order sortType)
	{
		List<TeamMemberData> sortedPlayers = new List<TeamMemberData>();
		// Only the dictionary values are kept; the keys are dropped.
		foreach (KeyValuePair<int, TeamMemberData> entry in srcPlayers)
		{
			sortedPlayers.Add(entry.Value);
		}

		switch (sortType)
		{
		case Order.PLAYER_NAME:
			sortedPlayers.Sort(CompareByName);
			break;
		case Order.BACK_NUMBER:
			sortedPlayers.Sort(CompareByBackNumber);
			break;
		case Order.TECHNIQUE:
			sortedPlayers.Sort(CompareByTechnique);
			break;
		case Order.POWER:
			sortedPlayers.Sort(CompareByPower);
			break;
		case Order.RUN:
			sortedPlayers.Sort(CompareByRun);
			break;
		// PLAYER_ID and any other value fall back to sorting by name.
		default:
			sortedPlayers.Sort(CompareByName);
			break;
		}

		return sortedPlayers;
	}

	public static int CompareByName(TeamMemberData a, TeamMemberData b)
	{
		return a.Player.player_name.CompareTo(b.Player.player_name);
	}

	public static int CompareByNameDesc(TeamMemberData a, TeamMemberData b)
	{
		return -CompareByName(a, b);
	}

	/// <summary>
	/// Despite the plain name, higher technique sorts first; the Desc variant reverses this to
	/// ascending order.
	/// </summary>
	public static int CompareByTechnique(TeamMemberData a, TeamMemberData b)
	{
		if (a.technique == b.technique)
		{
			return 0;
		}
		return a.technique > b.technique ? -1 : 1;
	}

	public static int CompareByTechniqueDesc(TeamMemberData a, TeamMemberData b)
	{
		return -CompareByTechnique(a, b);
	}

	public static int CompareByPower(TeamMemberData a, TeamMemberData b)
	{
		// Higher power sorts first, as with technique.
		if (a.power == b.power)
		{
			return 0;
		}
		return a.power > b.power ? -1 : 1;
	}

	public static int CompareByPowerDesc(TeamMemberData a, TeamMemberData b)
	{
		return -CompareByPower(a, b);
	}

	public static int CompareByRun(TeamMemberData a, TeamMemberData b)
	{
		if (a.run == b.run)
		{
			return 0;
		}
		// Same descending order as the other stat comparers, written with the operands swapped.
		return b.run < a.run ? -1 : 1;
	}

	public static int CompareByRunDesc(TeamMemberData a, TeamMemberData b)
	{
		return -CompareByRun(a, b);
	}

	public static int CompareByBackNumber(TeamMemberData a, TeamMemberData b)
	{
		return a.Player.back_number.CompareTo(b.Player.back_number);
	}

	public static int CompareByBackNumberDesc(TeamMemberData a, TeamMemberData b)
	{
		return b.Player.back_number.CompareTo(a.Player.back_number);
	}

	/// <summary>
	/// AR用にダミーのチームメンバーデータを生成する
	/// </summary>
	public static TeamMemberData GenerateDummyData()
	{
		// status stays 0, so IsValid returns false for this dummy.
		var teamMember = new TeamMemberData();
		teamMember.user_id = 0;
		teamMember.player_id = 0;
		teamMember.technique = 150;
		teamMember.power = 150;
		teamMember.run = 150;
		teamMember.cond = 100;
		return teamMember;
	}
}

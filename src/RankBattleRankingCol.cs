/*
 * Fills one ranking row with the rank number, user name and score plus mission unit, and shows a
 * medal icon for the top three ranks.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankBattleRankingCol : MonoBehaviour {
	public GameObject goldIcon;
	public GameObject silverIcon;
	public GameObject bronzeIcon;
	public Text rankText;
	public Text nameText;
	public Text scoreText;

	public enum Type {
		TOTAL,
		BEST,
	}
	/// <summary>
	/// rank is the 1-based row position supplied by the caller.
	/// </summary>
	public void Initialize( int rank, Type type, UserRankBattleRecordData userRecord ) {
		rankText.text = rank.ToString();
		nameText.text = userRecord.user_name;

		string missionTypeUnit = string.Empty;
		RankBattleData rankBattle = GameManager.Instance.rankBattle;

		if( rankBattle != null ) {
			RankBattleMissionData mission = rankBattle.GetMission();
			if( mission != null ) {
				missionTypeUnit = mission.GetMissionTypeUnit();
			}
		}

		if( type == RankBattleRankingCol.Type.TOTAL ) {
			// The unit is appended with no space between it and the score.
			scoreText.text = userRecord.play_record_total.ToString() + missionTypeUnit;
		} else if( type == RankBattleRankingCol.Type.BEST ) {
			scoreText.text = userRecord.play_record_best.ToString() + missionTypeUnit;
		} else {
			// An unrecognized type returns before the icons are reset, leaving them as the prefab
			// set them.
			return;
		}

		// All icons are hidden first and then at most one is shown: rank 2 shows only silver, and
		// rank 4 or lower shows none.
		goldIcon.SetActive( false );
		silverIcon.SetActive( false );
		bronzeIcon.SetActive( false );

		if( rank == 1 ) {
			goldIcon.SetActive( true );
		} else if( rank == 2 ) {
			silverIcon.SetActive( true );
		} else if( rank == 3 ) {
			bronzeIcon.SetActive( true );
		}
	}
}

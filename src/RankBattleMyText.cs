/*
 * Shows the user's own rank battle result for the total or best record, as points with the mission
 * unit or as a rank, chosen by type and display.
 */
using UnityEngine;
using UnityEngine.UI;

class RankBattleMyText : TextBase {
	public enum Type {
		TOTAL,
		BEST,
	}
	public enum Display {
		POINT,
		RANK,
	}
	public Type type;
	public Display display;
	override protected string Text {
		get {
			RankBattleData rankBattle = GameManager.Instance.rankBattle;
			// With no active rank battle or no user record the label is empty.
			if( rankBattle != null ) {
				UserRankBattleRecordData userRecord = rankBattle.user_record;
				string missionTypeUnit = string.Empty;

				RankBattleMissionData mission = rankBattle.GetMission();
				// Without a mission the unit stays empty, so points show as, say, "120 " with a
				// trailing space.
				if( mission != null ) {
					missionTypeUnit = mission.GetMissionTypeUnit();
				}

				if( userRecord != null ) {
					if( display == Display.POINT ) {
						if( type == Type.TOTAL ) {
							return userRecord.play_record_total.ToString() + " " + missionTypeUnit;
						} else if( type == Type.BEST ) {
							return userRecord.play_record_best.ToString() + " " + missionTypeUnit;
						}
					} else if( display == Display.RANK ) {
						if( type == Type.TOTAL ) {
							// A ranking of 0 means no rank yet and shows a dash; a ranking of 3
							// shows "3 位".
							if( userRecord.total_ranking == 0 ) {
								return "－";
							} else {
								return userRecord.total_ranking.ToString() + " 位";
							}
						} else if( type == Type.BEST ) {
							if( userRecord.best_ranking == 0 ) {
								return "－";
							} else {
								return userRecord.best_ranking.ToString() + " 位";
							}
						}
					}
				}
			}
			return string.Empty;
		}
	}
}

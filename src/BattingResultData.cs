/*
 * Holds one shared static instance with the result of a batting session, which the result screens
 * read: mode, present ids, quest progress, per-member experience and score.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System;

public class BattingResultData {
	public enum Type {
		QUEST,
		RANK_BATTLE,
	}

	private static BattingResultData instance = new BattingResultData();

	public BattingResultData() {}

	public static BattingResultData Instance {
		get {
			return instance;
		}
	}

	public Type type;

 	public int present_id;
	public int bonus_present_id;
	public UserQuestData user_quest;

	public int[] get_exps;
	public TeamMemberData[] team_members;

	public int score;
}

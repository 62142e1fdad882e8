/*
 * Renders a player card: builds a template from PlayerMaster data plus, when the user owns the
 * player, the TeamMemberData stats, level, experience and skills, runs the template engine on the
 * view, then initializes each child widget in turn. Owned players show current values; others fall
 * back to initial stats and blank progress fields. Start does this for a nonzero inspector
 * playerId, and PitcherView passes extra keys through extTemplate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerView : ViewBase {
	public int playerId;

	void Start() {
		if( playerId != 0 ) {
			Initialize( playerId );
		}
	}

	public void Initialize( int playerId, Dictionary<string, string> extTemplate = null ) {
		// An unknown id leaves both playerId and the view unchanged.
		if( !PlayerMaster.Instance.Exist( playerId ) ) {
			return;
		}

		this.playerId = playerId;
		PlayerData player = PlayerMaster.Instance.Get( playerId );
		TeamMemberData teamMember = TeamMemberManager.Instance.Get( playerId );

		Dictionary<string, string> template = new Dictionary<string, string>();
		
		template["PLAYER_ID"] = player.player_id.ToString();
		template["NAME"] = player.player_name;
		template["BACK_NUMBER"] = player.back_number;
		template["HEIGHT"] = player.height.ToString();
		template["WEIGHT"] = player.weight.ToString();
		template["DOMINANT_ARM"] = player.GetDominantArm();
		template["DOMINANT_BAT"] = player.GetDominantBat();
		template["BALLISTIC"] = player.GetBallisticText();
		template["YEAR"] = player.year.ToString();

		try {
			// Only a birthday string matching this exact pattern, with a zero time part and the
			// literal T and Z, is reformatted as year, month and day; any other string, or null,
			// throws and is caught, leaving BIRTHDAY empty.
			template["BIRTHDAY"] = System.DateTime.ParseExact( player.birthday, "yyyy-MM-ddT00:00:00.000Z", null ).ToString("yyyy年MM月dd日");
		} catch( System.Exception ) {
			template["BIRTHDAY"] = string.Empty;
		}
		template["AGE"] = player.age.ToString();
		template["HOMETOWN"] = player.hometown;

		if( teamMember != null ) {
			template["TECHNIQUE"] = teamMember.technique.ToString();
			template["POWER"] = teamMember.power.ToString();
			template["RUN"] = teamMember.run.ToString();
			template["RANK"] = teamMember.rank.ToString();
			// At the maximum level the level text is wrapped in a Unity rich-text yellow color
			// tag.
			if( teamMember.GetLevel() == teamMember.GetMaxLevel() ) {
				template["LEVEL"] = "<color=yellow>Lv." + teamMember.GetLevel().ToString() + "</color>";
			} else {
				template["LEVEL"] = "Lv." + teamMember.GetLevel().ToString();
			}
			template["MAX_LEVEL"] = "Lv." + teamMember.GetMaxLevel().ToString();
			template["EXP"] = teamMember.exp.ToString();
			int currentLevelExp = teamMember.GetCurrentLevelExp();
			int nextLevelExp = teamMember.GetNextLevelExp();
			template["CURRENT_LEVEL_EXP"] = currentLevelExp.ToString();
			template["NEXT_LEVEL_EXP"] = nextLevelExp.ToString();
			// These give progress within the current level and its span: exp 150 with thresholds
			// 100 and 300 yields 50 and 200.
			template["CURRENT_BASE_EXP"] = ( teamMember.exp - currentLevelExp ).ToString();
			template["CURRENT_BASE_NEXT_EXP"] = ( nextLevelExp - currentLevelExp ).ToString();

			// スキル表示
			string skillString = string.Empty;
			MemberSkillData[] memberSkills = MemberSkillManager.Instance.GetMemberSkills( teamMember.player_id );
			// Each skill adds a line "name Lv.n" ending in a newline, so the last line also ends
			// in one; no skills gives an empty string.
			for( int i = 0; i < memberSkills.Length; i++ ) {
				SkillData skill = SkillMaster.Instance.GetSkillData( memberSkills[i].skill_id, memberSkills[i].skill_level );
				skillString += skill.skill_name + " Lv." + skill.skill_level + "\n";
			}
			template["SKILL"] = skillString;
		} else {
			template["TECHNIQUE"] = player.technique_init.ToString();
			template["POWER"] = player.power_init.ToString();
			template["RUN"] = player.run_init.ToString();
			template["RANK"] = string.Empty;
			template["LEVEL"] = string.Empty;
			template["MAX_LEVEL"] = string.Empty;
			template["EXP"] = string.Empty;
			template["CURRENT_LEVEL_EXP"] = string.Empty;
			template["NEXT_LEVEL_EXP"] = string.Empty;
			template["CURRENT_BASE_EXP"] = string.Empty;
			template["CURRENT_BASE_NEXT_EXP"] = string.Empty;
			template["SKILL"] = string.Empty;
		}

		// Caller entries are copied last, so they override any key set above.
		if( extTemplate != null ) {
			foreach( KeyValuePair<string, string> pair in extTemplate ) {
				template[pair.Key] = pair.Value;
			}
		}

		templateEngine.Run( gameObject, template );

		// ExpSlider
		ExpSlider[] expSliders = gameObject.transform.GetComponentsInChildren<ExpSlider>();
		// Each slider takes the player id and looks up the team member itself, so an unowned
		// player shows 0 on a 0 to 100 range.
		foreach( ExpSlider expSlider in expSliders ) {
			expSlider.Initialize( player.player_id );
		}

		// RankImage
		int rank = player.player_rank;
		// The owned rank takes precedence over the master player_rank.
		if( teamMember != null ) {
			rank = teamMember.rank;
		}
		PlayerRankImage[] playerRankImages = gameObject.transform.GetComponentsInChildren<PlayerRankImage>();
		foreach( PlayerRankImage playerRankImage in playerRankImages ) {
			playerRankImage.Initialize( rank );
		}

		// BallisticImage
		BallisticImage[] ballisticImages = gameObject.transform.GetComponentsInChildren<BallisticImage>();
		foreach( BallisticImage ballisticImage in ballisticImages ) {
			ballisticImage.Initialize( player.ballistic );
		}

		// The stat images use the same source as the TECHNIQUE, POWER and RUN entries: owned
		// values, or initial ones otherwise.
		if( teamMember != null ) {
			// TechniqueImage
			TechniqueImage[] techniqueImages = gameObject.transform.GetComponentsInChildren<TechniqueImage>();
			foreach( TechniqueImage techniqueImage in techniqueImages ) {
				techniqueImage.Initialize( teamMember.technique );
			}

			// PowerImage
			PowerImage[] powerImages = gameObject.transform.GetComponentsInChildren<PowerImage>();
			foreach( PowerImage powerImage in powerImages ) {
				powerImage.Initialize( teamMember.power );
			}

			// RunImage
			RunImage[] runImages = gameObject.transform.GetComponentsInChildren<RunImage>();
			foreach( RunImage runImage in runImages ) {
				runImage.Initialize( teamMember.run );
			}
		} else {
			// TechniqueImage
			TechniqueImage[] techniqueImages = gameObject.transform.GetComponentsInChildren<TechniqueImage>();
			foreach( TechniqueImage techniqueImage in techniqueImages ) {
				techniqueImage.Initialize( player.technique_init );
			}

			// PowerImage
			PowerImage[] powerImages = gameObject.transform.GetComponentsInChildren<PowerImage>();
			foreach( PowerImage powerImage in powerImages ) {
				powerImage.Initialize( player.power_init );
			}

			// RunImage
			RunImage[] runImages = gameObject.transform.GetComponentsInChildren<RunImage>();
			foreach( RunImage runImage in runImages ) {
				runImage.Initialize( player.run_init );
			}
		}

		// PlayerImage
		PlayerImage[] playerImages = gameObject.transform.GetComponentsInChildren<PlayerImage>();
		// The player image is loaded from the master record whether or not the player is owned.
		foreach( PlayerImage playerImage in playerImages ) {
			playerImage.LoadByPlayer( player );
		}
	}
}

/*
 * Shows an NPC pitcher on a player card: the pitcher's power, control and per-pitch selection,
 * speed, name and course values become template entries, which then go as extTemplate to
 * PlayerView.Initialize with the pitcher's player_id. The player keys are filled there first and
 * these entries are layered over them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PitcherView : PlayerView {
	public int pitcherId;

	void Start() {
		if( pitcherId != 0 ) {
			Initialize( pitcherId );
		}
	}

	public void Initialize( int pitcherId, Dictionary<string, string> extTemplate = null ) {
		// An unknown pitcher id returns before any field or the template engine is touched.
		if( !NpcPitcherMaster.Instance.Exist( pitcherId ) ) {
			return;
		}

		templateEngine.Reset();
		NpcPitcherData pitcher = NpcPitcherMaster.Instance.Get( pitcherId );
		this.pitcherId = pitcherId;
		// The base call below sets playerId again with this same value.
		this.playerId = pitcher.player_id;

		Dictionary<string, string> template = new Dictionary<string, string>();

		// POWER here shares its key with the player's POWER, so the pitcher value replaces the
		// team member or initial power on the card.
		template["NPC_PITCHER_ID"] = pitcher.npc_pitcher_id.ToString();
		template["POWER"] = pitcher.power.ToString();
		template["CONTROL"] = pitcher.control.ToString();
		template["SELECT_STRAIGHT"] = pitcher.select_straight.ToString();
		template["SELECT_CHANGE_UP"] = pitcher.select_change_up.ToString();
		template["SELECT_L"] = pitcher.select_l.ToString();
		template["SELECT_L_D"] = pitcher.select_l_d.ToString();
		template["SELECT_D"] = pitcher.select_d.ToString();
		template["SELECT_R_D"] = pitcher.select_r_d.ToString();
		template["SELECT_R"] = pitcher.select_r.ToString();
		template["SPEED"] = pitcher.speed.ToString();
		template["SPEED_CHANGE_UP"] = pitcher.speed_change_up.ToString();
		template["SPEED_L"] = pitcher.speed_l.ToString();
		template["SPEED_L_D"] = pitcher.speed_l_d.ToString();
		template["SPEED_D"] = pitcher.speed_d.ToString();
		template["SPEED_R_D"] = pitcher.speed_r_d.ToString();
		template["SPEED_R"] = pitcher.speed_r.ToString();
		template["NAME_CHANGE_UP"] = pitcher.name_change_up;
		template["NAME_L"] = pitcher.name_l;
		template["NAME_L_D"] = pitcher.name_l_d;
		template["NAME_D"] = pitcher.name_d;
		template["NAME_R_D"] = pitcher.name_r_d;
		template["NAME_R"] = pitcher.name_r;
		template["COURSE_L"] = pitcher.course_l.ToString();
		template["COURSE_L_D"] = pitcher.course_l_d.ToString();
		template["COURSE_D"] = pitcher.course_d.ToString();
		template["COURSE_R_D"] = pitcher.course_r_d.ToString();
		template["COURSE_R"] = pitcher.course_r.ToString();

		// Caller entries override the pitcher keys, and the merged set then overrides player keys
		// of the same name inside the base call.
		if( extTemplate != null ) {
			foreach( KeyValuePair<string, string> pair in extTemplate ) {
				template[pair.Key] = pair.Value;
			}
		}

		base.Initialize( playerId, template );
	}
}

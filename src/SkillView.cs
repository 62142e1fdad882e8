using System.Collections.Generic;

/// <summary>
/// Shows one skill level (NAME, DETAIL, LEVEL) in its child texts.
/// </summary>
public class SkillView : ViewBase {
	public int skillId;
	public int skillLevel;

	public void Initialize( int skillId, int skillLevel ) {
		this.skillId = skillId;
		this.skillLevel = skillLevel;
		SkillData skill = SkillMaster.Instance.GetSkillData( skillId, skillLevel );
		if( skill == null ) {
			return;
		}

		Dictionary<string, string> template = new Dictionary<string, string>();
		template["NAME"] = skill.skill_name;
		template["DETAIL"] = skill.skill_detail;
		template["LEVEL"] = skill.skill_level.ToString();
		templateEngine.Run( gameObject, template );
	}
}

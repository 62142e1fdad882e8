/*
 * Shows the detail panel for the NPC pitcher matched to the current rank battle and to the
 * player's total plays in it.
 */
using UnityEngine;

public class RankBattleNpcPitcherButton : ButtonBase
{
    public PitcherDetailPanel pitcherDetailPanel;

	public override void OnClick()
	{
		// The cancel sound plays even when there is no rank battle data.
		AudioManager.Instance.PlayCancel();
        RankBattleData data = GameManager.Instance.rankBattle;
        if(data != null)
        {
            // Without a play record the lookup uses zero plays.
            int playCount = 0;
            UserRankBattleRecordData userRecord = data.user_record;
            if(userRecord != null)
            {
                playCount = userRecord.play_record_total;
            }
            NpcPitcherData npcPitcherData = RankBattleNPCMaster.Instance.GetNpcPitcher(data.rank_battle_id, playCount);
            // No band covers the total: there is no opponent to show.
            if(npcPitcherData == null)
            {
                return;
            }
            pitcherDetailPanel.Initialize(npcPitcherData.npc_pitcher_id, null);
            pitcherDetailPanel.gameObject.SetActive(true);
        }
	}
}

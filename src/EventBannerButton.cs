/*
 * Opens the rank battle entry point from a banner: an info scene when the event is not available,
 * otherwise the ranking or ladder top screen, chosen by battle type.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EventBannerButton : ButtonBase
{
	public override void OnClick()
	{
        RankBattleData data = GameManager.Instance.rankBattle;
        // With no rank battle data the click does nothing, not even a sound; a negative available
        // value plays the sound but opens nothing.
        if(data != null)
        {
            AudioManager.Instance.PlayOK();
            if(data.available == 0) {
                EventManager.Instance.NextScene("EventInfo", LoadSceneMode.Additive, false);
            } else if (data.available >= 1) {
                if (data.rank_battle_type == RankBattleData.Type.RANKING)
                {
                    EventManager.Instance.NextScene("Top_ranking", LoadSceneMode.Single, true);
                }
                else
                {
                    EventManager.Instance.NextScene("Top_ladder", LoadSceneMode.Single, true);
                }
            }
        }
	}
}

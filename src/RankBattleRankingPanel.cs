/*
 * On start, waits for user sync, requests GetRankBattleRanking for the current rank battle and
 * this panel's type, then instantiates one row per returned record under this transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;

public class RankBattleRankingPanel : MonoBehaviour {
	public GameObject colPrefab;
	public RankBattleRankingCol.Type type;

	void Start() {
		StartCoroutine( Load() );
	}

	IEnumerator Load() {
		if( !UserManager.Instance.IsSyncComplete() ) {
			yield return StartCoroutine( UserManager.Instance.WaitSyncComplete() );
		}
		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		param["rank_battle_id"] = GameManager.Instance.rankBattle.rank_battle_id;
		// TOTAL sends "total"; any other type sends "best".
		param["type"] = type == RankBattleRankingCol.Type.TOTAL ? "total" : "best";
		yield return WebAPI.Instance.RequestApi( "GetRankBattleRanking", param );
		UserRankBattleRecordData[] rankings = WebAPI.Instance.GetObject<UserRankBattleRecordData[]>();

		// A null response adds no rows.
		if( rankings != null ) {
			for( int i = 0; i < rankings.Length; i++ ) {
				GameObject gameObject = Instantiate( colPrefab );
				RankBattleRankingCol col = gameObject.GetComponent<RankBattleRankingCol>();
				// Rank is array index plus one, so the response order sets the ranking.
				col.Initialize( i + 1, type, rankings[i] );
				col.transform.SetParent( transform, false );
			}
		}
	}
}

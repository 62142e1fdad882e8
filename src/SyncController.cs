/*
 * On Start, runs a chain of steps, each switched by its flag and awaited in turn: version check,
 * event check, user data sync, master data sync and maintenance check, with force passed to both
 * syncs. The maintenance check is skipped in debug builds. When the server returns maintenance
 * data, its title and body go to MaintenanceController's statics and the Maintenance scene is
 * loaded additively.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class SyncController : MonoBehaviour {
	public bool force;
	public bool checkVersion		= true;
	public bool checkEvent			= true;
	public bool userData			= true;
	public bool masterData			= true;
	public bool checkMaintenance	= true;

	// Use this for initialization
	private void Start() {
		StartCoroutine( Sync() );
	}

	private IEnumerator Sync() {
		if ( checkVersion ) {
			yield return GameManager.Instance.CheckVersion();
		}
		if ( checkEvent ) {
			yield return GameManager.Instance.CheckEvent();
		}
		if ( userData ) {
			yield return UserManager.Instance.Sync( this.force );
		}
		if ( masterData ) {
			yield return MasterManager.Instance.Sync( this.force );
		}
		if ( checkMaintenance && !Debug.isDebugBuild ) {
			yield return WebAPI.Instance.RequestApi( "GetMaintenance" );
			MaintenanceData maintenanceData = WebAPI.Instance.GetObject< MaintenanceData >();
			// メンテ中
			if ( maintenanceData != null ) {
				MaintenanceController.title = maintenanceData.title;
				MaintenanceController.body = maintenanceData.body;
				SceneManager.LoadScene( "Maintenance", LoadSceneMode.Additive );
				yield break;
			}
		}
	}
}

/*
 * Runs the ad-bonus lottery: Start opens kujiWindow once the stored ad_present_date has passed,
 * and Click starts DoKuji, which calls AdGetPresent behind an additive loading scene, shows the
 * won item and syncs presents, then closes the window and unloads the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class KujiPanel : MonoBehaviour {
	public GameObject kujiWindow;
	public GameObject resultWindow;
	public ItemImage itemImage;

	void Start() {
		if( UserManager.UserStatus.IsValid() && UserManager.UserStatus.ad_present_date != null ) {
			DateTime nextTime = DateTime.Parse( UserManager.UserStatus.ad_present_date );
			// The parsed time is compared with the device's local clock.
			if( DateTime.Now > nextTime ) {
				kujiWindow.SetActive( true );
			}
		}
	}

	public void Click() {
		StartCoroutine( DoKuji() );
	}

	public IEnumerator DoKuji() {
		SceneManager.LoadScene( "LoadingAdBonus", LoadSceneMode.Additive );
		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		yield return WebAPI.Instance.RequestApi( "AdGetPresent", param );
		PresentData present = WebAPI.Instance.GetObject<PresentData>();

		// A fixed two-second pause keeps the loading scene on screen after the response.
		yield return new WaitForSeconds( 2f );

		// With no present the result window stays hidden, but the window still closes and the
		// scene unloads.
		if( present != null ) {
			itemImage.Initialize( present.present_type_id );
			yield return UserPresentManager.Instance.Sync();
			resultWindow.SetActive( true );
		}
		kujiWindow.SetActive( false );
		SceneManager.UnloadScene( "LoadingAdBonus" );
	}
}

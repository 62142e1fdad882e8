/*
 * After the tutorial is complete and while ad_present_date is unset, opens the dialog on start
 * half the time: Range(0, 100) yields 0 to 99 and 0 to 49 pass.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MovieRewardPanel : MonoBehaviour {
	public GameObject dialog;

	void Start() {
		if( UserManager.UserStatus.IsValid() && UserManager.UserStatus.tutorial_state == UserStatusData.TutorialState.COMPLETE && UserManager.UserStatus.ad_present_date == null ) {
			int rand = UnityEngine.Random.Range( 0, 100 );
			if( rand < 50 ) {
				dialog.SetActive( true );
			}
		}
	}
}

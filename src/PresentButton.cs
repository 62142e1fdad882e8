/*
 * A scene button preset to open Present, which Start enables only when unreceived presents exist
 * or the stored ad present time has passed.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PresentButton : LoadSceneButton
{
	PresentButton()
	{
		sceneName = "Present";
		mode = LoadSceneMode.Single;
		history = true;
	}

	public void Start() {
		if(UserPresentManager.Instance.Exist(UserPresentData.Status.NOT_RECEIVED)){
			GetComponent<Button>().interactable = true;
		}else if(UserManager.UserStatus.IsValid() && UserManager.UserStatus.ad_present_date != null) {
			// DateTime.Parse throws if the stored text is not a readable date.
			var setDate = DateTime.Parse(UserManager.UserStatus.ad_present_date);
			if(DateTime.Now > setDate) {
				GetComponent<Button>().interactable = true;
			}
		}
	}

	public override void OnClick()
	{
		base.OnClick();
	}
}

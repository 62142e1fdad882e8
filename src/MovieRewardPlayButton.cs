/*
 * Plays a rewarded video ad on click, showing a Loading scene until the ad is ready, then reports
 * the finished view to the server and shows when the next reward comes. OnClick registers this
 * object with the ad utility and calls Play; the utility's status callbacks then drive the retry
 * and the finish flow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class MovieRewardPlayButton : ButtonBase
{
	public GameObject playPanel;
	public GameObject finishPanel;
	public Text finishText;

	private AdfurikunMovieRewardUtility adfurikunMovieRewardUtility;
	private bool play;

	private void Start(){
		adfurikunMovieRewardUtility = GameObject.Find("AdfurikunMovieRewardUtility").GetComponent<AdfurikunMovieRewardUtility>();
	}

	public override void OnClick(){
		adfurikunMovieRewardUtility.setMovieRewardSrcObject(gameObject);
		Play();
	}

	private void Play(){
		if (adfurikunMovieRewardUtility.isPreparedMovieReward()) {
			adfurikunMovieRewardUtility.playMovieReward();
			SceneManager.UnloadScene("Loading");

		} else {
			// Remembered so that the PREPARED callback retries Play once.
			play = true;
			SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
		}
	}

	private void MovieRewardCallback(ArrayList vars){
		int status = (int)vars[0];
		string movie_reward_id = (string)vars[1];
		string appriciateCustomID = (string)vars[2];

		switch ((AdfurikunMovieRewardUtility.ADF_MovieStatus)status) {
		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARED:
			if(play){
				play = false;
				Play();
			}
			break;

		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAYING:
			finishPanel.SetActive(true);
			break;

		case AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAYED:
			// Runs under GameManager so the coroutine does not depend on this button's object
			// staying active.
			GameManager.Instance.StartCoroutine(FinishPlaying());
			break;

		case AdfurikunMovieRewardUtility.ADF_MovieStatus.ERROR:
			break;

		case AdfurikunMovieRewardUtility.ADF_MovieStatus.FAIL:
			break;
		}
	}

	private IEnumerator FinishPlaying(){
		int count = PlayerPrefs.GetInt("ad_count", 0);
		string beforeDate = PlayerPrefs.GetString("ad_date", null);
		if (beforeDate != null){
			// A new day resets the daily view count before this view is added.
			if(beforeDate != DateTime.Now.ToShortDateString()) {
				count = 0;
			}
		}
		count++;
		PlayerPrefs.SetInt("ad_count", count);
		PlayerPrefs.SetString("ad_date", DateTime.Now.ToShortDateString());

		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		param["count"] = count;

		yield return WebAPI.Instance.RequestApi("AdFinishedPlaying", param, false);

		yield return UserManager.Instance.Sync(false);

		if(count <= 2){
			finishText.text = "抽選券獲得まで2時間";
		}else{
			// Hours until the next 8 o'clock, e.g. at 10:00 (24 - 10 + 8) % 24 = 22.
			var hour = (24 - DateTime.Now.Hour + 8) % 24;
			finishText.text = "抽選券獲得まで" + hour + "時間";
		}

		playPanel.SetActive(false);
		finishPanel.SetActive(true);
	}

}

/*
 * Drives the opening tutorial screens. The stored tutorial state decides which plate is on screen,
 * the next button moves it forward by one, and registration creates the account and the starting
 * team. Every state change goes through ToNextTutorial. It writes the state locally, or through
 * the server first when the stored state is TEAM_MEMBER. Reaching BATTING builds a batting drill
 * from the synced team order and hands it to the Batting scene through SystemManager.battingBase.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class Tutorial : MonoBehaviour
{
	public GameObject alertPanel;

	public PlayerImage leaderPlayerImage;
	/// <summary>
	/// The plate for a state sits at index state value minus one; ToNextTutorial brings it into
	/// view and moves the previous plate down off screen.
	/// </summary>
	public GameObject[] tutorialPlate = new GameObject[3];
	/// <summary>
	/// Entry fills these four slots, and its loop stops at four names so the index stays in range.
	/// </summary>
	public PlayerImage[] teamMembersImage = new PlayerImage[4];
	
	void Start()
	{
		if (UserManager.UserStatus.tutorial_state == UserStatusData.TutorialState.COMPLETE)
		{
			SceneManager.LoadScene("Home");
			return;
		}
		// Any stored state above LAST restarts the tutorial from START.
		if (UserManager.UserStatus.tutorial_state > UserStatusData.TutorialState.LAST)
		{
			UserManager.UserStatus.tutorial_state = UserStatusData.TutorialState.START;
		}

		StartCoroutine(ToNextTutorial(UserManager.UserStatus.tutorial_state));
	}

	public void NextButton()
	{
		// The state advances by its integer value, so the enum order defines the tutorial
		// sequence.
		var state = (int) UserManager.UserStatus.tutorial_state + 1;
		StartCoroutine(ToNextTutorial((UserStatusData.TutorialState) state));
	}

	public void RegisterButton()
	{
		string userName = transform.FindChild("TutorialPlate1/NameInputField/Text").GetComponent<Text>().text;
		if (userName == string.Empty)
		{
			alertPanel.transform.FindChild("HandWindow/TextArea/Text").GetComponent<Text>().text = "選手名を入力してください";
			alertPanel.SetActive(true);
			return;
		}
		// Disabled so a second tap cannot start another Entry while one runs; Entry turns it back
		// on if the server reports failure.
		tutorialPlate[0].transform.FindChild("OkButton").GetComponent<Button>().interactable = false;
		StartCoroutine(Entry(userName));
	}

	public IEnumerator GoBatting()
	{
		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
		var npcPitcher = NpcPitcherMaster.Instance.Get(106);
		// The drill is built only after both syncs finish, since the batters are looked up from
		// the team order.
		yield return TeamMemberManager.Instance.Sync();
		yield return TeamOrderManager.Instance.Sync();

		List<TeamMemberData> batters = new List<TeamMemberData>();
		// The batters are the players in slots one to four of the team order at index 0.
		batters.Add(TeamMemberManager.Instance.Get(TeamOrderManager.Instance.Get(0).player_id1));
		batters.Add(TeamMemberManager.Instance.Get(TeamOrderManager.Instance.Get(0).player_id2));
		batters.Add(TeamMemberManager.Instance.Get(TeamOrderManager.Instance.Get(0).player_id3));
		batters.Add(TeamMemberManager.Instance.Get(TeamOrderManager.Instance.Get(0).player_id4));
		
		var batTutorial = new BattingTutorial();
		batTutorial.SetBatters(batters.ToArray());
		batTutorial.SetPitcher(npcPitcher);

		SystemManager.battingBase = batTutorial;
		// Loading in single mode also replaces the additive Loading scene.
		SceneManager.LoadScene("Batting");
	}

	private IEnumerator Entry(string userName)
	{
		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
		var webApi = WebAPI.Instance;
		// An account is created only when no valid user exists, so a retry after a failed
		// createInitialMember reuses it.
		if (!UserManager.User.IsValid())
		{
			yield return UserManager.Instance.Entry(userName);
		}

		JsonData param = new JsonData();
		param["user_id"] = UserManager.User.user_id;
		param["access_key"] = UserManager.User.access_key;
		param["user_name"] = UserManager.User.user_name;
		yield return StartCoroutine(webApi.RequestApi("createInitialMember", param, false));
		
		// On failure the coroutine stops here and the OK button takes a retry.
		if (webApi.GetResult() == "false")
		{
			SceneManager.UnloadScene("Loading");
			tutorialPlate[0].transform.FindChild("OkButton").GetComponent<Button>().interactable = true;
			yield break;
		}
		UserManager.Instance.Save();

		yield return TeamMemberManager.Instance.Sync();
		yield return TeamOrderManager.Instance.Sync();
		TeamOrderData to = TeamOrderManager.Instance.Get(0);

		string serif = string.Empty;
		GameObject serifObj = transform.FindChild("TutorialPlate3/TextPlate/Text").gameObject;
		serifObj.GetComponent<Text>().text = string.Empty;
		int i = 0;
		foreach (var teamMember in TeamMemberManager.Instance.ToArray())
		{
			// Only members whose player year is 2016 are shown, up to four.
			if(teamMember.Player.year != 2016)
			{
				continue;
			}
			teamMembersImage[i].LoadByPlayer(teamMember.Player, 0);
			string excMk = "！ ";
			// A line break follows every second name, so for A, B, C, D the text becomes A！ B！, a
			// newline, C！ D！, a newline.
			string lnBk = (i % 2) == 1? "\n": string.Empty;
			serif += teamMember.Player.player_name + excMk + lnBk;
			++i;
			if (i >= 4)
			{
				break;
			}
		}
		foreach (Transform mem in tutorialPlate[2].transform)
		{
			if (mem.gameObject.name != "TextPlate")
			{
				// Every child of the third plate except the text box is set to opaque white.
				mem.GetComponent<RawImage>().color = new Vector4(1f, 1f, 1f, 1.0f);
			}
		}
		serifObj.GetComponent<Text>().text = serif + "\n俺が特別に考案した、\nバッティングトレーニングだ！\n日本一になるには練習あるのみだ！";
		tutorialPlate[2].transform.FindChild("TextPlate").gameObject.SetActive(true);
		leaderPlayerImage.LoadByPlayerId(TeamOrderManager.Instance.Get(0, 0), 0);

		// The Loading scene stays over the screen until the state change completes.
		yield return StartCoroutine(ToNextTutorial(UserStatusData.TutorialState.TEAM_MEMBER));
		SceneManager.UnloadScene("Loading");
	}

	private IEnumerator ToNextTutorial(UserStatusData.TutorialState tutorialState)
	{
		// From TEAM_MEMBER the new state is sent to the server, and the screen moves on only if
		// the stored state afterwards matches the request. Any other state is set locally with no
		// request.
		if (UserManager.UserStatus.tutorial_state == UserStatusData.TutorialState.TEAM_MEMBER)
		{
			yield return StartCoroutine(UserManager.Instance.UpdateTutorialState(tutorialState));
			if (UserManager.UserStatus.tutorial_state != tutorialState)
			{
				yield break;
			}
			UserManager.Instance.Save();
		}
		else
		{
			UserManager.UserStatus.tutorial_state = tutorialState;
		}
		// A state with value 2 gives count 1, which hides plate 0 and shows plate 1; values below
		// 2 or above 3 move nothing.
		int count = (int) tutorialState - 1;
		if (0 < count && count < tutorialPlate.Length)
		{	
			tutorialPlate[count - 1].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -1280, 0);
			tutorialPlate[count].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);		
		}

		if (tutorialState == UserStatusData.TutorialState.START)
		{
			// A user who already registered gets the name filled in and locked, so a restart
			// cannot change it.
			if (UserManager.User != null && UserManager.User.IsValid() && UserManager.User.user_name != string.Empty)
			{
				transform.FindChild("TutorialPlate1/NameInputField").GetComponent<InputField>().text = UserManager.User.user_name;
				transform.FindChild("TutorialPlate1/NameInputField").GetComponent<InputField>().interactable = false;
			}
		}

		if (tutorialState == UserStatusData.TutorialState.BATTING)
		{
			StartCoroutine(GoBatting());
		}

		yield break;
	}

	public void CloseAlertPanel()
	{
		alertPanel.SetActive(false);
	}

}

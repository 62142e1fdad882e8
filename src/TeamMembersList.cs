/*
 * Lists the user's team members as button cards sorted by technique, power or run, and each press
 * of the sort button moves to the next key. Initialize waits for master and user sync and covers
 * the screen with the loading scene. It then clears old cards, sorts a copy of the member table
 * and creates one card per member. Finally it updates the sort label and starts the image loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;

using System;
using System.Linq;

public class TeamMembersList : MonoBehaviour {

	/// <summary>
	/// Index into both SortTypeOrderList and SortTypeNameList, kept in the range 0 to 2 by
	/// wrapping.
	/// </summary>
	private int orderIndex;

	private TeamMemberData.Order[] SortTypeOrderList = new TeamMemberData.Order[] {
		TeamMemberData.Order.TECHNIQUE,
		TeamMemberData.Order.POWER,
		TeamMemberData.Order.RUN
	};
	private readonly System.Collections.ObjectModel.ReadOnlyCollection<string> SortTypeNameList = Array.AsReadOnly(new[] {"巧打力", "長打力", "走力"});

	public GameObject contents;
	public GameObject prefab;
	public string sceneSelect = "KakuseiPreparation";

	void Start () {
		StartCoroutine(Initialize());
	}

	public void SortTeamMember() {
		// Initialize runs only up to its first yield here and reads orderIndex after it, so the
		// list is built with the index advanced below. Example: starting from 0 (technique), one
		// press sorts and labels by power.
		StartCoroutine(Initialize());
		this.orderIndex++;
		
		if (this.orderIndex >= this.SortTypeOrderList.Length) {
			this.orderIndex = 0;
		}
	}

	private IEnumerator Initialize(bool reverse = true) {
		if (!MasterManager.Instance.IsSyncComplete()) {
			yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
		}
		if (!UserManager.Instance.IsSyncComplete()) {
			yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
		}

		SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
		// One frame passes so the loading scene appears; Destroy takes effect at the end of the
		// frame, hence the second wait before new cards are added.
		yield return null;

		foreach (Transform child in contents.transform) {
			Destroy(child.gameObject);
		}
		yield return null;

		var order = SortTypeOrderList[this.orderIndex];
		
		Func<TeamMemberData, object> orderBy = m => m.player_id;
		// While tutorial_state is nonzero, the chosen key is overridden and members sort by player
		// rank.
		if (UserManager.UserStatus.tutorial_state != 0) {
			orderBy = m => m.Player.player_rank;
		}
		else if (order == TeamMemberData.Order.PLAYER_NAME) {
			orderBy = m => m.Player.player_name;
		}
		else if (order == TeamMemberData.Order.BACK_NUMBER) {
			orderBy = m => m.Player.back_number;
		}
		else if (order == TeamMemberData.Order.TECHNIQUE){
			orderBy = m => m.technique;
		}
		else if (order == TeamMemberData.Order.POWER) {
			orderBy = m => m.power;
		}
		else if (order == TeamMemberData.Order.RUN) {
			orderBy = m => m.run;
		}


		IEnumerable<TeamMemberData> linq = DataTableBase<TeamMemberManager, TeamMemberData>.Instance.ToArray().OrderBy(orderBy);
		// reverse defaults to true, so the list runs from the highest value to the lowest.
		if (reverse) {
			linq = linq.Reverse();
		}
		TeamMemberData[] teamMembers = linq.ToArray();
		
		List<TeamMemberButton> teamMemberButtons = new List<TeamMemberButton>();

		foreach (TeamMemberData teamMember in teamMembers) {
			GameObject card = Instantiate(prefab, contents.transform.position, contents.transform.rotation) as GameObject;
			card.transform.SetParent(contents.transform, false);
			
			TeamMemberButton teamMemberButton = card.GetComponent<TeamMemberButton>();
			teamMemberButton.SetPlayer(teamMember.Player, this.sceneSelect);
			teamMemberButtons.Add(teamMemberButton);
		}

		SortButtonTextChange(order);

		// 画像データのロード
		foreach (TeamMemberButton teamMemberButton in teamMemberButtons) {
			teamMemberButton.LoadImage();
		}

		SceneManager.UnloadScene("Loading");
	}

	public void SortButtonTextChange(TeamMemberData.Order order) {

		GameObject SortButton = GameObject.Find("SortButton");
		Transform SortButtonText = SortButton.transform.FindChild("Index");

		// The label is found by object name and shows the name paired with the current index.
		SortButtonText.GetComponent<Text>().text = this.SortTypeNameList[this.orderIndex];

	}
}

/*
 * Fills three strategy-board rows with each board's detail text from the item master table and
 * with held counts supplied by the caller. InitBoards stores the three counts and then calls
 * SetBoards, so SetBoards shows the counts that were last stored, or 0 before any InitBoards call.
 * Each row object needs children named TextDetail and TextCnt that carry Text components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BoardDetailPanel : MonoBehaviour {

	public GameObject boardOneObj;
	public GameObject boardTwoObj;
	public GameObject boardThreeObj;

	private int boardOneAmount;
	private int boardTwoAmount;
	private int boardThreeAmount;

	/// <summary>
	/// These master item ids select the detail text; the matching counts do not come from here but
	/// through InitBoards.
	/// </summary>
	private int boardOne = (int)ItemData.ItemID.STRATEGY_BOARD_1_5;
	private int boardTwo = (int)ItemData.ItemID.STRATEGY_BOARD_2;
	private int boardThree = (int)ItemData.ItemID.STRATEGY_BOARD_3;

	public void SetBoards() {
		ItemData boardOneData = DataTableBase<ItemMaster, ItemData>.Instance.Get(boardOne);
		ItemData boardTwoData = DataTableBase<ItemMaster, ItemData>.Instance.Get(boardTwo);
		ItemData boardThreeData = DataTableBase<ItemMaster, ItemData>.Instance.Get(boardThree);

		boardOneObj.transform.Find("TextDetail").GetComponent<Text>().text = boardOneData.item_detail;
		boardTwoObj.transform.Find("TextDetail").GetComponent<Text>().text = boardTwoData.item_detail;
		boardThreeObj.transform.Find("TextDetail").GetComponent<Text>().text = boardThreeData.item_detail;

		boardOneObj.transform.Find("TextCnt").GetComponent<Text>().text = boardOneAmount.ToString();
		boardTwoObj.transform.Find("TextCnt").GetComponent<Text>().text = boardTwoAmount.ToString();
		boardThreeObj.transform.Find("TextCnt").GetComponent<Text>().text = boardThreeAmount.ToString();
	}

	/// <summary>
	/// The counts are assigned before SetBoards runs because SetBoards reads the fields, not these
	/// parameters.
	/// </summary>
	public void InitBoards(int boardOneAmount, int boardTwoAmount, int boardThreeAmount) {
		this.boardOneAmount = boardOneAmount;
		this.boardTwoAmount = boardTwoAmount;
		this.boardThreeAmount = boardThreeAmount;
		SetBoards();
	}

	/// <summary>
	/// Reads the user's held amount for the item, waits one frame, writes it into the row's TextCnt
	/// and yields that same string.
	/// </summary>
	IEnumerator SetTextCnt(GameObject obj, ItemData data) {
		int amount = DataTableBase<UserItemManager, UserItemData>.Instance.Get((int)data.item_id).amount;
		yield return null;
		string amountStr = amount.ToString();
		obj.transform.Find("TextCnt").GetComponent<Text>().text = amountStr;
		yield return amountStr;
	}
}

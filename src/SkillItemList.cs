/*
 * Fills sixteen item slots once the master and user syncs finish. The first eight user items go
 * into the basic slots, the rest go into the special slots, and any unused slots are hidden.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class SkillItemList : MonoBehaviour
{

	public GameObject[] basicItemList;
	public GameObject[] specialItemList;

	private void Start ()
	{
		StartCoroutine(Initialize());
	}

	public IEnumerator Initialize()
	{

		// Wait MasterManager
		if (!MasterManager.Instance.IsSyncComplete())
		{
			yield return StartCoroutine(MasterManager.Instance.WaitSyncComplete());
		}

		// Wait UserManager
		if (!UserManager.Instance.IsSyncComplete())
		{
			yield return StartCoroutine(UserManager.Instance.WaitSyncComplete());
		}

		// Items without master data are left out, so they take no slot.
		var userItems = UserItemManager.Instance.ToArray().Where(m => m.Item != null).ToArray();

        int count = 0;

		foreach( var userItem in userItems ) {


            Debug.Log((int)userItem.item_id);

            // With 10 items, basic slots 0 to 7 and special slots 0 and 1 are filled, and the loop
            // below hides special slots 2 to 7.
            if (count < 8) {
                basicItemList[count].transform.GetComponent<ItemView>().Initialize((int)userItem.item_id);
            } else {
                specialItemList[count - 8].transform.GetComponent<ItemView>().Initialize((int)userItem.item_id);
            }

            count++;
        }

        while (count < 16) {
            if (count < 8) {
                basicItemList[count].SetActive(false);
            } else {
                specialItemList[count - 8].SetActive(false);
            }
            count++;
        }
	}
}

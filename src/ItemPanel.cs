/*
 * On start, fills itemContents with one ItemView panel per item the user holds, each instantiated
 * from the prefab and parented without keeping world position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPanel : MonoBehaviour {
	public GameObject itemContents;
	public GameObject itemPanelPrefab; //Prefab（設計図）データの取得

	void Start() {
		UserItemData[] userItems = UserItemManager.Instance.ToArray();
		foreach( UserItemData userItem in userItems ) {
			// Items missing from ItemMaster and the MEGAPHONE100 item get no panel.
			if( !ItemMaster.Instance.Exist( ( int )userItem.item_id ) || userItem.item_id == ItemData.ItemID.MEGAPHONE100 ) {
				continue;
			}

			//itemPanelPrefabを元にしてpanelを生成
			GameObject panel = Instantiate( itemPanelPrefab ); //設計図から実態化

			//生成したpanelをitemContentsの子供にセット
			panel.transform.SetParent( itemContents.transform, false );
			ItemView itemView = panel.GetComponent<ItemView>();
			itemView.Initialize( ( int )userItem.item_id );
		}
	}
}

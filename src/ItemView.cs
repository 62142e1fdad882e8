/*
 * Fills a view's template with an item's name and owned amount, then hands the item to every child
 * ItemImage; Start does this for a nonzero itemId set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemView : ViewBase {
	public int itemId;

	void Start() {
		if( itemId != 0 ) {
			Initialize( itemId );
		}
	}

	public void Initialize( int itemId, Dictionary<string, string> extTemplate = null ) {
		// An unknown id returns early, leaving itemId and the view as they were.
		if( !ItemMaster.Instance.Exist( itemId ) ) {
			return;
		}

		this.itemId = itemId;
		ItemData item = ItemMaster.Instance.Get( itemId );
		UserItemData userItem = UserItemManager.Instance.Get( itemId );

		Dictionary<string, string> template = new Dictionary<string, string>();
		template["NAME"] = item.item_name;
		// When the user holds none of the item, the amount shows as "0".
		if( userItem != null ) {
			template["AMOUNT"] = userItem.amount.ToString();
		} else {
			template["AMOUNT"] = "0";
		}

		// Caller entries are copied last, so they replace NAME or AMOUNT or add new keys.
		if( extTemplate != null ) {
			foreach( KeyValuePair<string, string> pair in extTemplate ) {
				template[pair.Key] = pair.Value;
			}
		}

		templateEngine.Run( gameObject, template );

		ItemImage[] itemImages = gameObject.transform.GetComponentsInChildren<ItemImage>();
		foreach( ItemImage itemImage in itemImages ) {
			itemImage.Initialize( item );
		}
	}
}

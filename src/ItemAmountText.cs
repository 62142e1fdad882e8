/*
 * Displays how many of one item the user owns, re-read from UserItemManager on each Reload; NONE
 * shows an empty label.
 */
using UnityEngine;
using UnityEngine.UI;

class ItemAmountText : TextBase {
	public ItemData.ItemID itemId = ItemData.ItemID.NONE;

	override protected string Text {
		get {
			if( itemId != ItemData.ItemID.NONE ) {
				return UserItemManager.Instance.GetAmount( itemId ).ToString();
			}
			return string.Empty;
		}
	}

	public void Initialize( ItemData.ItemID itemId ) {
		this.itemId = itemId;
		Reload();
	}
}

/*
 * Shows an item sprite under Sprite/Common/item named by item_img, taken from item or from the
 * item master entry for itemId.
 */
using UnityEngine;

public class ItemImage : ImageBase {
	public ItemData item;
	public int itemId;

	protected override string Filename {
		get {
			if ( item == null && itemId != 0 ) {
				item = DataTableBase< ItemMaster, ItemData >.Instance.Get( itemId );
			}
			if ( item != null ) {
				return "Sprite/Common/item/" + item.item_img;
			}
			return string.Empty;
		}
	}
	
	public void Initialize( int itemId ) {
		this.itemId = itemId;
		// Clearing item makes Filename look up the new itemId instead of reusing the old entry.
		this.item = null;
		this.Reload();
	}	
	
	public void Initialize( ItemData item ) {
		this.item = item;
		this.itemId = ( int )item.item_id;
		this.Reload();
	}
}

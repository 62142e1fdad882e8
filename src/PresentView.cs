/*
 * Fills a present entry from PresentMaster: CAPTION always, and NAME, AMOUNT and UNIT by present
 * type, as a player name with suffix, an item name with amount and child ItemImages, or a fixed
 * megaphone label with amount. Other types keep those keys empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PresentView : ViewBase {
	public int presentId;

	void Start() {
		if( presentId != 0 ) {
			Initialize( presentId );
		}
	}

	public void Initialize( int presentId, Dictionary<string, string> extTemplate = null ) {
		if( !PresentMaster.Instance.Exist( presentId ) ) {
			return;
		}

		this.presentId = presentId;
		PresentData present = PresentMaster.Instance.Get( presentId );

		Dictionary<string, string> template = new Dictionary<string, string>();
		// The empty defaults make sure every key exists for the template even when the type is
		// unrecognized or a lookup fails.
		template["CAPTION"] = present.present_group_caption;
		template["NAME"] = string.Empty;
		template["AMOUNT"] = string.Empty;
		template["UNIT"] = string.Empty;

		if( present.present_type == PresentData.Type.PLAYER ) {
			int playerId = present.present_type_id;
            PlayerData player = PlayerMaster.Instance.Get( playerId );
			if( player != null ) {
				template["NAME"] = player.player_name + " 選手";
			}
			template["AMOUNT"] = string.Empty;
		} else if( present.present_type == PresentData.Type.ITEM ) {
			int itemId = present.present_type_id;
			ItemData item = ItemMaster.Instance.Get( itemId );
			// A missing item record leaves NAME, AMOUNT and UNIT empty and skips the item images.
			if( item != null ) {
				template["NAME"] = item.item_name;
				template["AMOUNT"] = present.present_amount.ToString();
				template["UNIT"] = "個";

				ItemImage[] itemImages = gameObject.transform.GetComponentsInChildren<ItemImage>();
				foreach( ItemImage itemImage in itemImages ) {
					itemImage.Initialize( item );
				}
			}
		} else if( present.present_type == PresentData.Type.MEGAPHONE ) {
			template["NAME"] = "メガホン";
			template["AMOUNT"] = present.present_amount.ToString();
			template["UNIT"] = "個";
		}
		// PRESENT is copied before caller entries are merged, so overriding NAME through
		// extTemplate does not change PRESENT.
		template["PRESENT"] = template["NAME"];

		if( extTemplate != null ) {
			foreach( KeyValuePair<string, string> pair in extTemplate ) {
				template[pair.Key] = pair.Value;
			}
		}

		templateEngine.Run( gameObject, template );
	}
}

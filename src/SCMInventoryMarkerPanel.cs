/*
 * Stores the inventory reference, then runs the base panel setup for the owning player.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class SCMInventoryMarkerPanel : SCMMarkerPanel {

	protected SCMInventory guiInventory;
	
	public virtual void init (SCMInventory inventory, PlayerController _ownerPlayer) {
	
		guiInventory = inventory;

		this.initializePanel(_ownerPlayer);
		
	}
	
}

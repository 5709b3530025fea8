/*
 * Runs one named inventory container's slot grid. With a pad, the marked slot reacts to the Equip
 * Item and Drop Item buttons: it sends pickItem or dropItem to the slot's item, or, while a move
 * source is pending on the shared inventory, asks the owner's character to swap the two slots.
 * Marking or hovering an item also opens the shared item inspector. Use the three-argument init,
 * which runs the base grid setup and then binds each child slot to the container.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class SCMInventoryPanel : SCMInventoryMarkerPanel {

	public string containerName;
	
	protected GameUnit containerOwnerGameUnit;

	protected override void onMarked(GameObject go){
		if(go == null){
			return;
		}
		
		GuiInventorySlot guiInventorySlot = go.GetComponent<GuiInventorySlot>();


		if(ownerPlayerController.inputPlayer.GetButtonDown("Equip Item")){
			
			// With no pending move source, or when the marked object is not a slot, the button
			// acts on the item itself. Otherwise it finishes the move into this container's marked
			// slot.
			if(guiInventory.moveSrcContainer == null || guiInventorySlot == null){

				GuiGameUnit guiGameUnit = go.GetComponentInChildren<GuiGameUnit>();
				
				
				if(guiGameUnit != null){
					
					guiGameUnit.SendMessage("pickItem", SendMessageOptions.DontRequireReceiver);
					
				}else{
				
					go.SendMessage("pickItem", SendMessageOptions.DontRequireReceiver);
				
				}
			
			}else{
				
				CharacterController character = containerOwnerGameUnit.connector.GetComponent<CharacterController>();
				
				// Only a successful swap clears the pending source, so a refused swap leaves the
				// move open for another try.
				if(character.swapInventoryItems(guiInventory.moveSrcContainer, guiInventory.moveSrcSlot, containerName, guiInventorySlot.slot)){

					guiInventory.moveSrcContainer = null;	
					guiInventory.updateSelection();
				
				}
			
			}
		
		}else if(ownerPlayerController.inputPlayer.GetButtonDown("Drop Item")){

			// This is the same split as for Equip. While a move is pending, Drop also finishes the
			// swap instead of dropping the item.
			if(guiInventory.moveSrcContainer == null || guiInventorySlot == null){

				GuiGameUnit guiGameUnit = go.GetComponentInChildren<GuiGameUnit>();
				
				
				if(guiGameUnit != null){
					
					guiGameUnit.SendMessage("dropItem", SendMessageOptions.DontRequireReceiver);
					
				}else{
				
					go.SendMessage("dropItem", SendMessageOptions.DontRequireReceiver);
				
				}
			
			}else{
				
				CharacterController character = containerOwnerGameUnit.connector.GetComponent<CharacterController>();
				
				if(character.swapInventoryItems(guiInventory.moveSrcContainer, guiInventory.moveSrcSlot, containerName, guiInventorySlot.slot)){
					
					guiInventory.moveSrcContainer = null;	
					guiInventory.updateSelection();
					
				}
			
			}
		
		}
		
		// This runs every frame the cell stays marked and refreshes the inspector, unless a move
		// is pending.
		if(guiInventory.moveSrcContainer == null || guiInventorySlot == null){
	
			GuiGameUnit guiGameUnit = go.GetComponentInChildren<GuiGameUnit>();
			
			
			if(guiGameUnit != null){
				
				this.selected(guiGameUnit);
				
			}
		
		}
	}
	
	
	protected override void onHover(GameObject go){
		if(go == null){
			return;
		}
		
		GuiGameUnit guiGameUnit = go.GetComponent<GuiGameUnit>();
 	

		if(guiGameUnit != null){
			
			this.selected(guiGameUnit); 
			
		}
	}
	
	public override void updateSelectionMarker(){
		// The translucent source marker shows only on the panel whose containerName matches the
		// pending source. It is placed over slots[moveSrcSlot].
		if(guiInventory.moveSrcContainer == null || guiInventory.moveSrcContainer != containerName){
			
			moveSrcMarker.color = Color.clear;
		
		}else{
		
			moveSrcMarker.color = new Color(1f, 1f, 1f, 0.5f);
			
			moveSrcMarker.transform.position = slots[guiInventory.moveSrcSlot].transform.position;
			
		
		}
	
	}

	/// <summary>
	/// This form only logs an error, because binding the slots needs the container owner.
	/// </summary>
	public override void init(SCMInventory inventory, PlayerController _ownerPlayer){

		Debug.LogError("USE OTHER INIT FUNCTION!");
	
	}
	
	public void init(SCMInventory inventory, GameUnit _containerOwnerGameUnit, PlayerController _ownerPlayer){
		
		base.init(inventory, _ownerPlayer);
		
		// With a null owner, or a containerName absent from the owner's inventory, the grid is set
		// up but no slot is bound.
		if(_containerOwnerGameUnit == null){
			return;
		}
		
		containerOwnerGameUnit = _containerOwnerGameUnit;

		if(!containerOwnerGameUnit.rpgUnit.inventory.containers.ContainsKey(containerName)){
			return;
		}
		
		InventorySlotContainer container = containerOwnerGameUnit.rpgUnit.inventory.containers[containerName];

		// Inactive children are included, so hidden slots are bound and registered too.
		foreach(GuiInventorySlot g in GetComponentsInChildren<GuiInventorySlot>(true)){
			g.container = containerName;
			g.gameUnit = containerOwnerGameUnit;
			
			g.InventoryRefresh();
			
			
			container.addGUIslotToList(g);
		}
		
	}

	public void OnDestroy(){
		foreach(GuiInventorySlot g in GetComponentsInChildren<GuiInventorySlot>(true)){
			g.OnDestroy();
		}
		if(containerOwnerGameUnit != null){
			// Removes every GUI slot registration from the container when the panel is destroyed.
			InventorySlotContainer container = containerOwnerGameUnit.rpgUnit.inventory[containerName];
			if(container != null){
				container.clearGUIslotToList();
			}
		}
	}

	/// <summary>
	/// Records the pending move source in the shared inventory state that the other panels also
	/// read.
	/// </summary>
	public void setMoveSource(string container, int slot){
		
		guiInventory.moveSrcContainer = container;
		guiInventory.moveSrcSlot = slot;
		
		this.updateSelection();
	}
	
	
	private void selected(GuiGameUnit ggu){
		
		guiInventory.inspectorGui.setItemInspector(ggu); 
		guiInventory.inspectorGui.toggleItemInspector(true, this.ownerPlayerController, ggu); 
	
	}
	
}

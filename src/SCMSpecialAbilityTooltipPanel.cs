/*
 * Shows the player's special ability name in the panel's first slot. Marking or hovering the child
 * named specialAbilityLabel opens the stat inspector with the ability's name and computed
 * description. Nothing happens while the player has no ability handler.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class SCMSpecialAbilityTooltipPanel : SCMInventoryMarkerPanel {

	private UILabel mainLabel;
	
	public void setLabel(){

		if(mainLabel == null){

			// Caches the label from slot 0 on the first call, so setLabel needs initializePanel to
			// have run first.
			mainLabel = slots[0].GetComponent<UILabel>();

		}
		
		mainLabel.text = "[specialAbility] " + ownerPlayerController.superActionHandler.abilityName;
		
	}
	
	
	
	protected override void onMarked(GameObject go){
		if(go == null || ownerPlayerController.superActionHandler == null){
			return;
		}
		
		if(go.name == "specialAbilityLabel"){

			selected();

		}
	
	}
	
	protected override void onHover(GameObject go){
		if(go == null || ownerPlayerController.superActionHandler == null){
			return;
		}
		
		if(go.name == "specialAbilityLabel"){
			
			selected();
			
		}

	}
	
	public override void updateSelectionMarker(){
	
		moveSrcMarker.color = Color.clear;

	}
	
	
	private void selected(){
		
		guiInventory.inspectorGui.toggleStatInspector (true, ownerPlayerController.superActionHandler.abilityName, ownerPlayerController.superActionHandler.getComputedDescription ());
		
	}

	private void OnDestroy(){
		foreach(GuiInventorySlot g in GetComponentsInChildren<GuiInventorySlot>(true)){
			g.OnDestroy();
		}
	}




}

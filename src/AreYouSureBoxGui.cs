/*
 * Shows a two-button confirmation box and routes the player's choice to an accept or cancel
 * callback before destroying itself. The static create method instantiates the prefab under the
 * GUI root, fills any given labels, wires both buttons and records the owner. It can also disable
 * a menu, which OnDestroy re-enables. Update maps a press of Cancel or Open Menu to cancelButton,
 * so accepting happens only through the accept button.
 */
using UnityEngine;

public class AreYouSureBoxGui : MonoBehaviour{
	
	public UISelectButtonWithKeys masterSelector;
	
	protected GamePlayManager.PlayerEntity ownerPlayerEntity;
	
	protected SimpleGameMenu menuToOverride = null;

	public SimpleGameMenuButtonBehaviour acceptButtonBehaviour;
	public SimpleGameMenuButtonBehaviour cancelButtonBehaviour;
	
	public UILabel acceptButtonLabel;
	public UILabel cancelButtonLabel;
	
	public UILabel infoTextLabel;
	
	protected GameMenuButton.OnClick onAccept;
	/// <summary>
	/// Called with the clicked sender from the cancel button, or with null when Cancel or Open Menu
	/// is pressed.
	/// </summary>
	protected GameMenuButton.OnClick onCancel;

	/// <summary>
	/// Empty texts keep the prefab's labels. The overridden menu is disabled here and re-enabled
	/// only in OnDestroy, so it stays off for the box's whole life.
	/// </summary>
	public static AreYouSureBoxGui create(GameMenuButton.OnClick onAccept,
	                                      GameMenuButton.OnClick onCancel,
	                                      GamePlayManager.PlayerEntity ownerPlayerEntity= null,
	                                      string prefabName = "AreYouSureBoxGui",
	                                      SimpleGameMenu menuToOverride = null,
	                                      string acceptText = "",
	                                      string cancelText = "",
	                                      string infoText = ""){

		GameObject prefab = ((GameObject)Resources.Load("GuiPrefabs/"+prefabName));

		
		GameObject box = (GameObject) NGUITools.AddChild(GameOptions.Self.GuiRoot, prefab);
		AreYouSureBoxGui areYouSureGui = box.GetComponent<AreYouSureBoxGui>();
		
		areYouSureGui.onAccept = onAccept;
		areYouSureGui.onCancel = onCancel;
		
		if(menuToOverride != null){
			areYouSureGui.menuToOverride = menuToOverride;
			
			menuToOverride.disable();
		}
		
		if((acceptText.IsNullOrEmpty() == false) && areYouSureGui.acceptButtonLabel != null)
			areYouSureGui.acceptButtonLabel.text = acceptText;

		if((cancelText.IsNullOrEmpty() == false) && areYouSureGui.cancelButtonLabel != null)
			areYouSureGui.cancelButtonLabel.text = cancelText;
		
		if((infoText.IsNullOrEmpty() == false) && areYouSureGui.infoTextLabel != null)
			areYouSureGui.infoTextLabel.text = infoText;
		
		areYouSureGui.acceptButtonBehaviour.setOnClick(areYouSureGui.acceptButton);
		areYouSureGui.cancelButtonBehaviour.setOnClick(areYouSureGui.cancelButton);

		areYouSureGui.ownerPlayerEntity = ownerPlayerEntity;
		areYouSureGui.masterSelector.setOwner(ownerPlayerEntity);
	
		
		return areYouSureGui;
	}
	
	/// <summary>
	/// Setup for a box that already exists: sets both callbacks, button handlers and the owner, but
	/// no labels and no overridden menu.
	/// </summary>
	public virtual void initialize(GameMenuButton.OnClick _onAccept, GameMenuButton.OnClick _onCancel, GamePlayManager.PlayerEntity _ownerPlayerEntity = null){
		onAccept = _onAccept;
		onCancel = _onCancel;
		
		acceptButtonBehaviour.setOnClick(acceptButton);
		cancelButtonBehaviour.setOnClick(cancelButton);

		ownerPlayerEntity = _ownerPlayerEntity;
		
		masterSelector.setOwner(ownerPlayerEntity);
	}
	
	protected virtual  void Update(){
		
		// An owner-less box reacts to the press, not the release, of Cancel or Open Menu from the
		// system player or any playing player, stopping at the first match. An owned box listens
		// to its owner alone.
		if(ownerPlayerEntity == null){
			if(Rewired.ReInput.players.SystemPlayer.GetButtonDown("Cancel") == true  || Rewired.ReInput.players.SystemPlayer.GetButtonDown("Open Menu") == true ){
				EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
				cancelButton();
			}else{
				foreach(GamePlayManager.PlayerEntity pEntity in GamePlayManager.Self.playingPlayers){
					if(pEntity.playerRewiredInput.GetButtonDown("Cancel") == true  || pEntity.playerRewiredInput.GetButtonDown("Open Menu") == true ){
						EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
						cancelButton();
						break;
					}
				}
			}
		}else if(ownerPlayerEntity.playerRewiredInput.GetButtonDown("Cancel") == true  || ownerPlayerEntity.playerRewiredInput.GetButtonDown("Open Menu") == true ){
			EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
			cancelButton();
		}
		
		
	}
	
	/// <summary>
	/// The callback runs before Destroy, which Unity defers to the end of the frame, so the
	/// callback still sees this object alive.
	/// </summary>
	public virtual void acceptButton(GameObject sender = null){

		if(onAccept != null)
			onAccept(sender);
		
		Destroy(gameObject);
	}

	public virtual void cancelButton(GameObject sender = null){
	
		if(onCancel != null)
			onCancel(sender);
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Neither callback is called here, so a box destroyed by other means reports nothing.
	/// </summary>
	void OnDestroy () {

		if(menuToOverride != null)
			menuToOverride.enable();
		
	}
}

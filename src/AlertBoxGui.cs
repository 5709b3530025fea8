/*
 * Shows a one-button modal alert from a prefab under the GUI root and reports its dismissal
 * through a callback. The static create method loads the prefab, fills any given labels, wires the
 * accept button and can disable an underlying menu, while initialize rewires a box set up another
 * way. Update turns controller input into acceptButton calls. acceptButton, guarded by the
 * accepted flag, runs onAccept once and destroys the object, and OnDestroy re-enables the menu.
 */
using UnityEngine;

public class AlertBoxGui : MonoBehaviour{
	
	public UISelectButtonWithKeys masterSelector;
	
	protected GamePlayManager.PlayerEntity ownerPlayerEntity;
	
	protected SimpleGameMenu menuToOverride = null;

	public SimpleGameMenuButtonBehaviour acceptButtonBehaviour;
	
	public UILabel acceptButtonLabel;
	
	public UILabel infoTextLabel;
	
	protected GameMenuButton.OnClick onAccept;

	/// <summary>
	/// When true, any button from the system player or any playing player accepts the box; only
	/// create sets it.
	/// </summary>
	private bool anKeyInterface = false;
	
	private bool accepted = false;
	/// <summary>
	/// Empty acceptText or infoText leaves the prefab's own label text in place, and a label
	/// missing from the prefab is skipped. The menu passed in stays disabled until this box is
	/// destroyed.
	/// </summary>
	public static AlertBoxGui create(GameMenuButton.OnClick onAccept, GamePlayManager.PlayerEntity ownerPlayerEntity = null, string prefabName = "AlertBoxGui", SimpleGameMenu menuToOverride = null, string acceptText = "", string infoText = "", bool _anyKeyInterface = false){

		GameObject prefab = ((GameObject)Resources.Load("GuiPrefabs/"+prefabName));

		
		GameObject box = (GameObject) NGUITools.AddChild(GameOptions.Self.GuiRoot, prefab);
		AlertBoxGui alertGui = box.GetComponent<AlertBoxGui>();
		
		alertGui.onAccept = onAccept;


		if(menuToOverride != null){
			alertGui.menuToOverride = menuToOverride;
			
			menuToOverride.disable();
		}
		
		if((acceptText.IsNullOrEmpty() == false) && alertGui.acceptButtonLabel != null)
			alertGui.acceptButtonLabel.text = acceptText;
		
		if((infoText.IsNullOrEmpty() == false) && alertGui.infoTextLabel != null)
			alertGui.infoTextLabel.text = infoText;
		
		alertGui.acceptButtonBehaviour.setOnClick(alertGui.acceptButton);

		alertGui.ownerPlayerEntity = ownerPlayerEntity;
		alertGui.masterSelector.setOwner(ownerPlayerEntity);
		
		alertGui.anKeyInterface = _anyKeyInterface;

	
		
		return alertGui;
	}
	
	/// <summary>
	/// Rewires callback, button and owner on an existing box; labels, the overridden menu and
	/// any-key mode are left as they are.
	/// </summary>
	public virtual void initialize(GameMenuButton.OnClick _onAccept, GamePlayManager.PlayerEntity _ownerPlayerEntity = null){
		onAccept = _onAccept;
		
		acceptButtonBehaviour.setOnClick(acceptButton);

		ownerPlayerEntity = _ownerPlayerEntity;
		
		masterSelector.setOwner(ownerPlayerEntity);
	}
	
	protected virtual  void Update(){
		
		if(anKeyInterface){
			if(Rewired.ReInput.players.SystemPlayer.GetAnyButton() == true){
				EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
				acceptButton();
				return;
			}else{
				foreach(GamePlayManager.PlayerEntity pEntity in GamePlayManager.Self.playingPlayers){
					if(pEntity.playerRewiredInput.GetAnyButton() == true){
						EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
						acceptButton();
						return;
					}
				}
			}
		}
		
		// Without an owner, releasing Cancel or Open Menu on the system player or any playing
		// player accepts. With an owner, only any-key mode accepts from input, and otherwise the
		// button alone closes the box.
		if(ownerPlayerEntity == null){
			if(Rewired.ReInput.players.SystemPlayer.GetButtonUp("Cancel") == true  || Rewired.ReInput.players.SystemPlayer.GetButtonUp("Open Menu") == true ){
				EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
				acceptButton();
			}else{
				foreach(GamePlayManager.PlayerEntity pEntity in GamePlayManager.Self.playingPlayers){
					if(pEntity.playerRewiredInput.GetButtonUp("Cancel") == true  || pEntity.playerRewiredInput.GetButtonUp("Open Menu") == true ){
						EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
						acceptButton();
						break;
					}
				}
			}
		}else if(anKeyInterface){
			if(ownerPlayerEntity.playerRewiredInput.GetAnyButton() == true){
				EvilAudioManager.Self.PlaySFX("GLOBAL", "confirm", EvilAudioManager.LoopType.NoLoop);
				acceptButton();
			}
		}
		
		
		
	}
	
	public virtual void acceptButton(GameObject sender = null){

		// The flag limits onAccept to one call when input and a click arrive before Destroy takes
		// effect, and it tells OnDestroy not to call it again.
		if (accepted) {
			return;
		}
		
		accepted = true;

		if(onAccept != null)
			onAccept(sender);
		
		Destroy(gameObject);
	}


	
	void OnDestroy () {

		// A box destroyed without being accepted still reports to its caller, with a null sender.
		if (!accepted && onAccept != null) {
			accepted = true;
			onAccept(null);
		}

		if(menuToOverride != null)
			menuToOverride.enable();
		
	}
}

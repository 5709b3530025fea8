/*
 * Base class for menus owned by one player. Assigning the owner sets up the cycler arrows: they
 * are shown with localized labels for joystick owners and hidden otherwise. By default a close
 * request is confirmed at once. closeInterface clears the shared open flag and shows the mouse
 * cursor if any playing player uses a keyboard. Static helpers destroy or precache the singleton
 * interfaces.
 */
using UnityEngine;
using Rewired;

public abstract class GameInterface : MonoBehaviour {
	/// <summary>
	/// Shared by all interfaces and cleared in closeInterface.
	/// </summary>
	public static bool isInterfaceOpen = false;
	[HideInInspector]public GameInterfaceTypes interfaceType;

	public GameObject leftControllerCycler;
	public GameObject rightControllerCycler;

	public UILabel leftControllerCyclerLabel;
	public UILabel rightControllerCyclerLabel;

	GamePlayManager.PlayerEntity _ownerPlayerEntity;
	/// <summary>
	/// Setting the owner also updates the optional cyclers; each null check lets a subclass omit
	/// one arrow or label.
	/// </summary>
	public GamePlayManager.PlayerEntity ownerPlayerEntity{
		get{
			return _ownerPlayerEntity;
		}
		set{
			_ownerPlayerEntity = value;
			if(leftControllerCycler != null) {
				if(_ownerPlayerEntity.controllerType == ControllerType.Joystick){
					leftControllerCycler.SetActive(true);
					if(leftControllerCyclerLabel != null){
						leftControllerCyclerLabel.text = CatalogManager.Self["PREVIOUS_INTERFACE", _ownerPlayerEntity];
					}
				}else{
					leftControllerCycler.SetActive(false);
				}
			}
			if(rightControllerCycler != null) {
				if(_ownerPlayerEntity.controllerType == ControllerType.Joystick){
					rightControllerCycler.SetActive(true);
					if(rightControllerCyclerLabel != null){
						rightControllerCyclerLabel.text = CatalogManager.Self["NEXT_INTERFACE", _ownerPlayerEntity];
					}
				}else{
					rightControllerCycler.SetActive(false);
				}
			}
		}
	}

	public Player ownerInputPlayer{
		get{
			return ownerPlayerEntity.playerRewiredInput;
		}
	}

	public PlayerController ownerPlayerController{
		get{
			return ownerPlayerEntity.playerController;
		}
	}

	public delegate void OnCloseResponse();

	/// <summary>
	/// The base version accepts at once: it invokes the confirm callback, never uses the abort
	/// callback, and returns true.
	/// </summary>
	public virtual bool closeCalled(bool usedGenericCancel, OnCloseResponse onCloseConfirmed, OnCloseResponse onCloseAborted = null){
		if(onCloseConfirmed != null){onCloseConfirmed();}
		return true;
	}

	/// <summary>
	/// The cursor is shown once if at least one playing player uses a keyboard; the return stops
	/// after the first match.
	/// </summary>
	public virtual void closeInterface(){
		isInterfaceOpen = false;
		foreach(GamePlayManager.PlayerEntity player in GamePlayManager.Self.playingPlayers){
			if(player.controllerType == ControllerType.Keyboard){
				MouseManager.Self.ShowCursor();
				return;
			}
		}
		
	}
	
	public static void destroyAllInterfaces(){
		if(BeliefsInterface.self != null){DestroyImmediate(BeliefsInterface.self.gameObject);}
		if(SCMInventory.self != null){DestroyImmediate(SCMInventory.self.gameObject);}
		if(MinimapGui.self != null){DestroyImmediate(MinimapGui.self.gameObject);}
	}

	/// <summary>
	/// Builds each missing interface for the first playing player and closes it straight away, so
	/// later opens find an instance; at least one player must be playing.
	/// </summary>
	public static void precacheAllInterfaces(){
		if(BeliefsInterface.self == null){
			BeliefsInterface.create(GamePlayManager.Self.playingPlayers[0]);BeliefsInterface.self.closeInterface();
		}
		if(MinimapGui.self == null){
			MinimapGui.create(GamePlayManager.Self.playingPlayers[0]);MinimapGui.self.closeInterface();
		}
	}

}

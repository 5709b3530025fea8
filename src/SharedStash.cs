/*
 * Opens a numbered shared stash inventory for a player who interacts with this object. Start
 * registers the component with its unit connector so it receives dispatched messages. An INTERACT
 * message is ignored unless more than interactionDelay of gameplay time has passed since the last
 * accepted one. When it is accepted, the sender's player controller opens the stash, the game is
 * paused and the game GUI is hidden.
 */
using UnityEngine;

public class SharedStash : MonoBehaviour, IMessageReceiver{
	public float interactionDelay;
	private float lastInteraction;
	private GameUnitConnector connector;
	public int myStashNumber;
	// Use this for initialization
	void Start () {
		connector = GetComponent<GameUnitConnector>();
		connector.messageReceivers.Add(this);
	}

	public void setID(int id){
		connector.gameUnit.setID(id);
	}
	public int getID(){
		return connector.gameUnit.getID();
	}
	public void onMessageReceived(MDMessage message) {
		if(message.messageType == "INTERACT" && EvilTimer.gameplayTimer.time - lastInteraction > interactionDelay){
			lastInteraction = EvilTimer.gameplayTimer.time;
			GameUnit gu = (GameUnit)MessageDispatcher.units[message.sender];
			GamePlayManager.PlayerEntity pe = gu.gameObject.GetComponent<PlayerController>().playerEntity;
			PlayerController.lastOpenedInterface = GameInterfaceTypes.Inventory;
			GameGui.Self.gameObject.SetActive(false);
			GamePlayManager.gamePaused = true;
			EvilAudioManager.Self.PlaySFX("GLOBAL", "toggleInventoryOn");
			PlayerController.openInterface(pe, SCMInventory.InventoryModes.Stash, BelsalorGameplay.sharedStashInventories[myStashNumber]);
		}
	}
}

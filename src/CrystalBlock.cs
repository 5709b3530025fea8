/*
 * Implements a breakable wall block that reacts to a player's interact message. Start registers
 * for messages and adds a dynamic navmesh object fed with the child "WallCollider". On the first
 * INTERACT, if the wall-breaking belief flag is set, the sender's controller plays its reaction,
 * the block kills its own character, and it reports "Destroyed". Otherwise it plays a cancel sound
 * and reports "Failed". Later interactions are ignored until resetInteraction re-arms the block.
 */
using System;

using UnityEngine;

[LogicEngineClass]
public class CrystalBlock : MonoBehaviour, IMessageReceiver {
    private GameUnitConnector connector;
    private CharacterController controller;
    private DynamicNavmeshObject dynamicObject;
    /// <summary>
    /// Set by manageInteraction. It is invoked without a null check, so manageInteraction has to
    /// run before the first interaction.
    /// </summary>
    private LEBCallMethod.MessageCallback interactionCallback;
    private bool readyToInteract = true;

    void Start () {
        connector = GetComponent<GameUnitConnector>();
        connector.messageReceivers.Add(this);
        controller = GetComponent<CharacterController>();

        dynamicObject = gameObject.AddComponent<DynamicNavmeshObject>();
        Transform wallCollider = transform.Find("WallCollider");
        if (wallCollider != null) {
            // Only the first collider found on the child is handed to the navmesh object.
            dynamicObject.colliders.Add(wallCollider.GetComponent<Collider>());
        } else {
            Debug.LogError("Can't find \"WallCollider\" on " + gameObject.name);
        }
    }
      
    public void setID(int id) {
        connector.gameUnit.setID(id);
    }

    public int getID() {
        return connector.gameUnit.getID();
    }

    [LogicEngineMethod(null, new string[] {"Destroyed" , "Failed"})]
    public void manageInteraction(LEBCallMethod.MessageCallback callback) {
        interactionCallback = callback;
    }

    [LogicEngineMethod(null, new string[] { "Propagate" })]
    public void resetInteraction(LEBCallMethod.MessageCallback callback) {
        readyToInteract = true;
        // Re-arms the block and propagates immediately.
        callback("Propagate", null);
    }

  
    public void onMessageReceived(MDMessage message) {
        if (message.messageType == "INTERACT" && readyToInteract) {
            readyToInteract = false;

            if (Belief_CanBreakWallsScript.canBreakWalls) {
                // If the sender is missing or not a GameUnit, the error is only logged and the
                // block still breaks.
                try {
                    GameUnit playerUnit = (GameUnit) MessageDispatcher.units[message.sender];
                    CharacterController cont= playerUnit.gameObject.GetComponent<CharacterController>();
                    if ( null != cont )
                      cont.sayOmNom();
                } catch (Exception e) {
                    Debug.LogError(e.ToString());
                }

                // The block's own controller removes its character before the callback fires.
                controller.suicideCharacter(false);

                EvilAudioManager.Self.PlaySFX("GLOBAL", "explosionAirM", EvilAudioManager.LoopType.NoLoop);
                this.interactionCallback("Destroyed", message);
            } else {
                EvilAudioManager.Self.PlaySFX("GLOBAL", "cancel", EvilAudioManager.LoopType.NoLoop);
                this.interactionCallback("Failed", message);       
            }
        }
    }
}

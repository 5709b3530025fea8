/*
 * Replaces a player's super action with one built by reflection from the class named in
 * newSuperName, and clears that override on destroy. Start resets the current super first, then
 * init lets the subclass set the class name and the character id used as ability name and
 * description.
 */
using System;
using UnityEngine;

public abstract class SuperSwapScript : PerkScript {

    protected string newSuperName;
    protected string superCharacterId;

    public abstract void init();

    /// <summary>
    /// Non-players have no player controller, so nothing is swapped.
    /// </summary>
    protected void Start() {
        if (playerController == null) {
            return;
        }
        if (playerController.superActionHandler != null) {
            playerController.superActionHandler.resetAction();
        }
        init();
        // Type.GetType must resolve the bare name; an unknown name yields null, and CreateInstance
        // then throws.
        playerController.overrideSuperActionHandler = (Activator.CreateInstance(Type.GetType(newSuperName)) as CharacterController.Action);
        playerController.overrideSuperActionHandler.abilityDescription = superCharacterId;
        playerController.overrideSuperActionHandler.abilityName = superCharacterId;
        playerController.overrideSuperActionHandler.initAction(characterController, CharacterController.Action.ActionType.Generic);
    }

    private void OnDestroy() {
        if (playerController == null) {
            return;
        }
        if (playerController.overrideSuperActionHandler != null) {
            playerController.overrideSuperActionHandler.resetAction();
        }
        playerController.overrideSuperActionHandler = null;
    }

}

/*
 * Turns negative amounts from the damage receiver's onEatenStuff event into mana; an amount of -30
 * adds 30 mana, and positive amounts are ignored.
 */
using UnityEngine;

public class SpiritualScript : PerkScript {
    private void Start() {
        characterController.damageReceiver.onEatenStuff += manaRecovery;
    }

    private void manaRecovery(int amount, CharacterController trueDealer) {
        if (amount < 0) {
            characterController.manaPoints += -amount;
        }
    }

    private void OnDestroy() {
        characterController.damageReceiver.onEatenStuff -= manaRecovery;
    }
}

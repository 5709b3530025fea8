/*
 * Before each damage event from its character, a critical hit may become a mortal strike: the
 * critical flag is cleared, a sound plays, and makeMortalStrike adjusts power, element and flags.
 */
using UnityEngine;

public class Set_HighNoonScript : PerkScript {

	private float procChance = 20f;

    private void Start() {
        characterController.onDamagePreProcessing += procEvent;
    }

    private void procEvent(ref int impactPower, ref string perksToApply, ref DamageReceiver.GameDamageTypes damagingElement, ref bool isCriticalHit, 
		ref DamageDealer.HitFlags flags, CharacterController target) {

		if (isCriticalHit) {
            // Integer Random.Range(0, 100) yields 0 to 99, so a procChance of 20 passes for the 20
            // values 0 to 19.
            if (Random.Range(0, 100) < procChance) {
                isCriticalHit = false;
                EvilAudioManager.Self.PlaySFX("GLOBAL", "HighNoon", EvilAudioManager.LoopType.NoLoop);
				DamageReceiver.makeMortalStrike(ref impactPower, ref damagingElement, ref flags, target);
			}
		}
	}

	private void OnDestroy() {
		characterController.onDamagePreProcessing -= procEvent;
	}
}

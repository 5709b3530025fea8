/*
 * Poisons whatever the character hits: it listens to the character's hit event and applies
 * poisoned on a hit or critical hit, but not on a kill.
 */
using UnityEngine;

public class ToxicScript : PerkScript
{
	private void Start()
	{
		this.characterController.onHittingTarget += this.applyVenom;
	}

	private void applyVenom(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType)
	{
		if (outcome == DamageOutcome.Hit || outcome == DamageOutcome.CriticalHit)
		{
			target.applyPerk("poisoned", this.characterController, true);
		}
	}

	private void OnDestroy()
	{
		// Skips unsubscribing when the controller is already gone.
		if (this.characterController == null)
		{
			return;
		}
		this.characterController.onHittingTarget -= this.applyVenom;
	}
}

/*
 * Sets targets on fire. Each Hit or CriticalHit outcome of this character applies "onFire" with
 * this character as source, and other outcomes do nothing.
 */
using UnityEngine;

public class FirestarterScript : PerkScript
{
	private void Start()
	{
		characterController.onHittingTarget += setOnFire;
	}

	private void setOnFire(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType)
	{
		if (outcome == DamageOutcome.Hit || outcome == DamageOutcome.CriticalHit)
		{
			target.applyPerk("onFire", characterController, true);
		}
	}

	private void OnDestroy()
	{
		if (characterController == null)
		{
			return;
		}
		characterController.onHittingTarget -= setOnFire;
	}
}

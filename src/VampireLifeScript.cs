/*
 * Heals the character after each hit or kill, critical or not, by half a percent of max health,
 * rounded, and spawns a heal effect at the player's position. Max health 1000 gives 5 points per
 * hit.
 */
using UnityEngine;

public class VampireLifeScript : PerkScript
{
	private void Start()
	{
		this.characterController.onHittingTarget += this.recHp;
	}

	private void recHp(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType)
	{
		if (outcome == DamageOutcome.Hit || outcome == DamageOutcome.Killed || outcome == DamageOutcome.CriticalHit || outcome == DamageOutcome.CriticalKilled)
		{
			this.characterController.healthPoints += Mathf.RoundToInt(this.regenAmount * (float)this.characterController.maxHealthPoints);
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/HpGain", this.playerController.myTransform.position, Quaternion.identity, null);
		}
	}

	private void OnDestroy()
	{
		this.characterController.onHittingTarget -= this.recHp;
	}

	private float regenAmount = 0.005f;
}

/*
 * Restores mana after each hit or kill, critical or not, by one percent of max mana, rounded, and
 * spawns a mana effect at the player's position. Max mana 200 gives 2 points, and up to 50 max
 * mana the gain rounds to 0.
 */
using UnityEngine;

public class VampireManaScript : PerkScript
{
	private void Start()
	{
		this.characterController.onHittingTarget += this.recMana;
	}

	private void recMana(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType)
	{
		if (outcome == DamageOutcome.Hit || outcome == DamageOutcome.Killed || outcome == DamageOutcome.CriticalHit || outcome == DamageOutcome.CriticalKilled)
		{
			this.characterController.manaPoints += Mathf.RoundToInt(this.regenAmount * (float)this.characterController.maxManaPoints);
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ManaGain", this.playerController.myTransform.position, Quaternion.identity, null);
		}
	}

	private void OnDestroy()
	{
		this.characterController.onHittingTarget -= this.recMana;
	}

	private float regenAmount = 0.01f;
}

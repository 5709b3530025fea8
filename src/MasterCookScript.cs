/*
 * Shares a quarter of the healing the player gets from eating with same-side units within 18.
 */
using UnityEngine;

public class MasterCookScript : PerkScript
{
	private void Start()
	{
		playerController.damageReceiver.onEatenStuff += shareEatenHealing;
	}

	private void shareEatenHealing(int damage, CharacterController trueDealer)
	{
		// Eating healing arrives as negative damage. For example, -40 becomes healing 40, is
		// scaled to 10, and is dealt as damage -10. Healing of 1 or less is not shared.
		int healing = -damage;
		if (healing > 1)
		{
			healing = Mathf.RoundToInt(healing * 0.25f);
			DamageDealer.dealGenericSphereDamage(playerController, characterController.connector.gameUnit, playerController.myTransform.position, 18f, "SAME", false, -healing, 0, string.Empty, 19, DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned | DamageDealer.HitFlags.DontWakeStunned);
		}
	}

	private void OnDestroy()
	{
		playerController.damageReceiver.onEatenStuff -= shareEatenHealing;
	}
}

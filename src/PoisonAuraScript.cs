using UnityEngine;

/// <summary>
/// Poison damage on each tick to opposite-side units within range, centered on the owner.
/// </summary>
public class PoisonAuraScript : GenericTickingScript {

	private float range = 0.7f;

	private bool includeSelf = false;

	private string hitTags = "OPPOSITE";

	private int damage = 0;
	private DamageReceiver.GameElementTypes damageElementInt = DamageReceiver.GameElementTypes.Poison;
	private DamageDealer.HitFlags hitFlags = DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned;

	// in setupDot you should setup timings and values for the ticking behaviour
	protected override void setupDot() {
		tickingTime = 0.5f;
		// The base damage is 0, so scaledDamage is 0 whatever the enemy power; the hits mostly
		// deliver the "poisoned" perk.
		scaledDamage = Mathf.RoundToInt(damage * characterController.s_enemyPower._valueF);
	}

	private int stunPower = 0;
	private string perks = "poisoned";
	private int scaledDamage = 0;

	//in here you should write the behaviour of your tick
	protected override void dotTick() {
		// No pulses while the owner is not visible.
		if (!characterController.visible) {
			return;
		}
		DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit,
			characterController.myTransform.position, range, hitTags, includeSelf, scaledDamage, stunPower, perks, (int)damageElementInt, hitFlags);
	}
}

/*
 * Base for perks that, when their character dies, pass each damage receiver
 * getDamageReceiversInArea finds with tag foe within radius to removeShield, then play the
 * subclass's explosion effects.
 */
using UnityEngine;

public abstract class SushiShieldDisabler : PerkScript {
	
	protected float radius = 1f;

	private void Start () {
		characterController.onCharacterDeath += explodeOnDeath;
	}
	
	private void OnDestroy () {
		characterController.onCharacterDeath -= explodeOnDeath;
	}

	protected abstract void removeShield(DamageReceiver drTarget);

	protected void explodeOnDeath() {
		DamageDealer.getDamageReceiversInArea(transform.position, radius, new string[]{"foe"}, removeShield);
		explosionEffects();
	}

	protected abstract void explosionEffects();
}

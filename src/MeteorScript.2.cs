using UnityEngine;

/// <summary>
/// Base class for a chance to fire a bullet on a damaging hit. Damage is perTierDamage times the
/// owner's tier, rounded; for example 20 (the default init in MeteorScript.cs) × 3 gives 60.
/// </summary>
public abstract partial class MeteorScript : PerkScript {

	protected float perTierDamage = 15;
	private int _bulletDamage;
	public float effectChance = 0.03f;
	protected int bulletDamage {
		get { return _bulletDamage; }
	}

	private void Start() {
		characterController.onHittingTarget += castMeteor;
		// init runs before damage is computed, so a subclass can override perTierDamage.
		init();
		_bulletDamage = Mathf.RoundToInt(perTierDamage * characterController.tier);
	}
	protected abstract void fireBullet(CharacterController target);

	private void castMeteor(CharacterController target, ref DamageOutcome outcome, DamageDealerTypes damageType) {
		if (!DamageReceiver.hasInflictedDamage(outcome)) {
			return;
		}
		// The effect fires with probability effectChance; for example 0.03 is 3%.
		if (Random.value >= effectChance) {
			return;
		}
		fireBullet(target);
	}

	private void OnDestroy() {
		characterController.onHittingTarget -= castMeteor;
	}

}

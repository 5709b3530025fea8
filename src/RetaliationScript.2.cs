/*
 * Base for perks that may fire an effect whenever their character's damage receiver raises
 * onDamageBlink. Start subscribes, lets the subclass set chance and damage in init, then fixes
 * bulletDamage from the profile's experience level.
 */
using UnityEngine;

public abstract class RetaliationScript : PerkScript {

    protected abstract void init();

    protected float effectChance = 0.02f;
    protected float perLevelDamage = 4;
    private int _bulletDamage;

	protected int bulletDamage {
		get { return _bulletDamage; }
	}

	private void Start() {
        characterController.damageReceiver.onDamageBlink += callExplosion;
        init();
        // Computed once, after init, so the subclass's perLevelDamage is used; 4 × level 5 gives
        // 20.
        _bulletDamage = Mathf.RoundToInt(perLevelDamage * TorletraProfileSavegame.getExperienceLevel());
	}

    private void callExplosion(int amount, CharacterController trueDealer) {
        if (Random.value <= effectChance) {
            fireEffect();
        }
    }

	protected abstract void fireEffect();

	private void OnDestroy() {
        characterController.damageReceiver.onDamageBlink -= callExplosion;
	}

}

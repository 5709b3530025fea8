/*
 * Base for perks that fire an effect when the owner is stunned. Start hooks onStunned, and each
 * stun rolls effectChance before calling the subclass's fireEffect.
 */
using System;
using UnityEngine;

/// <summary>
/// A script extension that triggers a function when the owner is stunned
/// </summary>
public abstract class BurstScript : PerkScript
{
    protected float effectChance = 1f;
    protected float perLevelDamage = 3f;

    private int _bulletDamage;

    protected int bulletDamage {
        get {
            return _bulletDamage;
        }
    }

    protected abstract void init();

    protected abstract void fireEffect();

    private void Start() {
        characterController.onStunned += callExplosion;
        init();
        // This runs after init so a subclass's perLevelDamage is used; for example 3 per level at
        // level 4 gives 12.
        _bulletDamage = Mathf.RoundToInt(perLevelDamage * TorletraProfileSavegame.getExperienceLevel());
    }

    private void callExplosion()
    {
        if (UnityEngine.Random.value <= effectChance) {
            fireEffect();
        }
    }

    private void OnDestroy() {
        characterController.onStunned -= callExplosion;
    }
}

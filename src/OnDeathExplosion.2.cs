/*
 * Base for perks that run explodeOnDeath when their character dies; it subscribes on Start and
 * unsubscribes on destroy.
 */
using UnityEngine;

public abstract class OnDeathExplosion : PerkScript {
    
	protected void Start () {
		characterController.onCharacterDeath += explodeOnDeath;
	}

	protected abstract void explodeOnDeath();

	protected void OnDestroy () {
		characterController.onCharacterDeath -= explodeOnDeath;
	}
}

/*
 * Base for death explosions. Start subscribes the subclass's explodeOnDeath to onDeath, and
 * OnDestroy unsubscribes it.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public abstract class OnDeathExplosion : PerkScript
{
	protected void Start()
	{
		characterController.onDeath += explodeOnDeath;
	}

	protected void OnDestroy()
	{
		characterController.onDeath -= explodeOnDeath;
	}

	protected abstract void explodeOnDeath();
}

using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Each second, applies "initiative" to allies within 3 and turns on the yellow mesh look.
/// </summary>
public class SpikyMenaceScript : PerkScript
{
	private float lastTick;

	private void Start()
	{
		characterController.characterPrefab.mySkiShoMeshHolder.useYellowSomething = true;
		lastTick = EvilTimer.gameplayTimer.time;
	}

	private void Update()
	{
		if (EvilTimer.gameplayTimer.time > lastTick + 1f)
		{
			lastTick = EvilTimer.gameplayTimer.time;
			// Deals 1 damage, using the core damager's element, with no hit animation.
			DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, 3f, "SAME", true, 1, 0, "initiative", (int)characterController.characterPrefab.coreDamager.element, DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.DontWakeStunned);
		}
	}

	private void OnDestroy()
	{
		if (!(characterController == null))
		{
			characterController.characterPrefab.mySkiShoMeshHolder.useYellowSomething = false;
		}
	}
}

/*
 * Adds "TomCatScript" to the slowed-heal activation list while present. Whenever more than 1 s of
 * gameplay time has passed since the last tick, it applies "TomCatHealing" with zero damage and
 * stun to same-side units within 16.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class TomCatScript : PerkScript
{
	private float lastTick;

	private void Start()
	{
		characterController.healSlowedActivationList.Add("TomCatScript");
		lastTick = EvilTimer.gameplayTimer.time;
	}

	private void Update()
	{
		if (EvilTimer.gameplayTimer.time > lastTick + 1f)
		{
			lastTick = EvilTimer.gameplayTimer.time;
			DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, 16f, "SAME", true, 0, 0, "TomCatHealing", -3, DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.DontWakeStunned);
		}
	}

	private void OnDestroy()
	{
		characterController.healSlowedActivationList.Remove("TomCatScript");
	}
}

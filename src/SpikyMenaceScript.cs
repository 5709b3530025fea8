using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Each second, applies "initiative" to allies within 3, and shows the yellow spiked aura.
/// </summary>
public class SpikyMenaceScript : PerkScript
{
	private float lastTick;

	private void Start()
	{
		characterController.characterPrefab.yellowSpikedAura.SetActive(true);
		lastTick = EvilTimer.gameplayTimer.time;
	}

	private void Update()
	{
		if (EvilTimer.gameplayTimer.time > lastTick + 1f)
		{
			lastTick = EvilTimer.gameplayTimer.time;
			// Deals 1 damage, of the character's own element, with no hit animation.
			DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, 3f, "SAME", true, 1, 0, "initiative", characterController.connector[RpgStatsMap.Fixed][RpgStatsMap.element].asInt, DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.DontWakeStunned);
		}
	}

	private void OnDestroy()
	{
		if (!(characterController == null))
		{
			characterController.characterPrefab.yellowSpikedAura.SetActive(false);
		}
	}
}

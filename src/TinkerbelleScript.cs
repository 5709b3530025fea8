/*
 * While the character's base alpha is above 0, applies "stank" to same-side units within 8 at most
 * once every 0.3 s of gameplay time. Each kill sets base alpha to maxAlpha (0.1), which switches
 * that pulse on.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Kills raise alpha and feed a counter. Reaching killsNeededStank drops "NoloBow" and resets the
/// counter.
/// </summary>
public class TinkerbelleScript : PerkScript
{
	public int killsGiva;

	public int killsNeededStank;

	private float maxAlpha = 0.1f;

	private float stankRangeTimer;

	private void Start()
	{
		characterController.onKilledTarget += stankKill;
	}

	private void Update()
	{
		if (characterController.alphaTweenController.baseAlpha > 0f && EvilTimer.gameplayTimer.time - stankRangeTimer > 0.3f)
		{
			stankRangeTimer = EvilTimer.gameplayTimer.time;
			DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, 8f, "SAME", true, 0, 0, "stank", 8, DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.DontWakeStunned | DamageDealer.HitFlags.CanDamageStunned);
		}
	}

	public void stankKill(CharacterController target, DamageDealer.HitFlags hitFlags)
	{
		if (!(target == null))
		{
			// With killsNeededStank 3, the first and second kills raise the counter, and the third
			// drops the loot and resets the counter to 0. A counter already at or above the target
			// is only reset.
			if (killsGiva < killsNeededStank)
			{
				killsGiva++;
				if (killsGiva == killsNeededStank)
				{
					LootSystem.rollAndDropLoot("NoloBow", characterController.myTransform.position, characterController);
					killsGiva = 0;
				}
			}
			else
			{
				killsGiva = 0;
			}
			characterController.alphaTweenController.baseAlpha = maxAlpha;
		}
	}
}

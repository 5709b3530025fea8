/*
 * Default GenericRetaliationScript setup with effectChance 0.1 and 100 damage per level. Its
 * effect is sphere damage of bulletDamage with stun 100 against opposite-side units within 6.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class RetaliationScript : GenericRetaliationScript
{
	protected override void init()
	{
		effectChance = 0.1f;
		perLevelDamage = 100f;
	}

	protected override void fireEffect()
	{
		DamageDealer.dealGenericSphereDamage(characterController, characterController.connector.gameUnit, characterController.myTransform.position, 6f, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), true, bulletDamage, 100, string.Empty, 2, DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.DontWakeStunned, true);
	}
}

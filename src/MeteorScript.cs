using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Retaliation that drops one meteor, with perTierDamage 20, on the target.
/// </summary>
public class MeteorScript : GenericRetaliationScript
{
	protected override void init()
	{
		perTierDamage = 20f;
	}

	protected override void fireBullet(CharacterController target)
	{
		MeteorRainScript.fireOneAimedMeteor(target.myTransform.position, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "OPPOSITE"), "MeteorBullet", bulletDamage, 0, string.Empty, characterController, null);
	}
}

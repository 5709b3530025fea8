using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Removal resets pierce to 0.
/// </summary>
public class SkullKidScript : PerkScript
{
	private void OnDestroy()
	{
		playerController.bulletPierceModifier = 0;
	}

	private void PlayerContrApplyBulletPerks(DamageDealer am)
	{
		am.pierce = playerController.bulletPierceModifier;
	}
}

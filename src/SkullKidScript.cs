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

	private void PlayerContrApplyBulletPerks(BulletBehaviour am)
	{
		// Each pierce lets the bullet pass one more target before it stops.
		am.numberOfAllowedHits = 1 + playerController.bulletPierceModifier;
	}
}

using UnityEngine;

/// <summary>
/// ShieldScript setup for a horizontal "FireShield" effect rotated 90° about X.
/// </summary>
public class LavaShieldScript : ShieldScript
{
	protected override void init()
	{
		startingRotation = Quaternion.Euler(90f, 0f, 0f);
		isVertical = false;
		shieldEffectName = "FireShield";
	}
}

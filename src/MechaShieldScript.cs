/*
 * ShieldScript setup for a vertical "MechaShield" effect with no starting rotation.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MechaShieldScript : ShieldScript
{
	protected override void init()
	{
		startingRotation = Quaternion.identity;
		isVertical = true;
		shieldEffectName = "MechaShield";
	}
}

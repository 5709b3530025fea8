/*
 * Fire-element damage over time with a damagePerTick of 0.015.
 */
using UnityEngine;

public class OnFireScript : GenericTickingScript {

	protected override void setupDot() {
		damagePerTick = 0.015f;
		element = (int)DamageReceiver.GameElementTypes.Fire;
	}
}

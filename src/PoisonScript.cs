/*
 * Poison-element damage over time with a damagePerTick of 0.01.
 */
using UnityEngine;

public class PoisonScript : GenericTickingScript {

	protected override void setupDot() {
		damagePerTick = 0.01f;
		element = (int)DamageReceiver.GameElementTypes.Poison;
	}
}

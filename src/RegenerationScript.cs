/*
 * Ticks True-element damage at a negative damagePerTick of -0.02.
 */
using UnityEngine;

public class RegenerationScript : GenericTickingScript {

	protected override void setupDot() {
		damagePerTick = -0.02f;
		element = (int)DamageReceiver.GameElementTypes.True;
	}
}

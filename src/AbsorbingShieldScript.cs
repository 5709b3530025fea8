/*
 * Sets this shield's starting rotation, vertical orientation and effect prefab name.
 */
using UnityEngine;

public class AbsorbingShieldScript : ShieldScript {

	override protected void init(){
		startingRotation = Quaternion.identity;
		isVertical = true;
		shieldEffectName = "Character_flat_Shield_culocane";
	}

}

/*
 * A vertical shield using the skeletron flat shield effect, with no starting rotation.
 */
using UnityEngine;

public class SkeletronAbsorbingShieldScript : ShieldScript {

    protected override void init() {
        startingRotation = Quaternion.identity;
        isVertical = true;
        shieldEffectName = "Character_flat_Shield_skeletron";
    }
}

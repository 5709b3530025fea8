using UnityEngine;

/// <summary>
/// A script extension that adds a door shield in front of the character
/// </summary>
public class DoorShieldScript : ShieldScript
{

    /// <summary>
    /// Places a vertical shield 0.5 in front of the character with no extra rotation.
    /// </summary>
    protected override void init() {
        offset = new Vector3(0.0f, 0f, 0.5f);
        startingRotation = Quaternion.identity;
        isVertical = true;
        shieldEffectName = "DoorShield";
    }
}

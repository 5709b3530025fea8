using UnityEngine;

/// <summary>
/// A script extension that shows the dodge boost badge effect
/// </summary>
public class DodgeBoostEffectScript : AnimatedBadgeEffectScript
{
    /// <summary>
    /// Only sets the effect and sound names; the base class shows the badge.
    /// </summary>
    protected override void setupBadge() {
        effectName = "DodgeBoostEffect";
        soundName = "blip";
    }
}

using UnityEngine;

/// <summary>
/// A script extension that shows the cooldown reduction boost badge effect
/// </summary>
public class CdReductionBoostEffectScript : AnimatedBadgeEffectScript
{
    /// <summary>
    /// Only sets the effect and sound names; the base class shows the badge.
    /// </summary>
    protected override void setupBadge() {
        effectName = "CdReductionBoostEffect";
        soundName = "blip";
    }
}

/*
 * Picks the effect and sound that the animated badge base plays on start.
 */
using UnityEngine;

public class AllPowerBoostEffectScript : AnimatedBadgeEffectScript {

	protected override void setupBadge(){
		effectName = "AllPowerBoostEffect";
		soundName = "blip";
	}

}

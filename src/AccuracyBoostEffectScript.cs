/*
 * Picks the effect and sound that the animated badge base plays on start.
 */
using UnityEngine;

public class AccuracyBoostEffectScript : AnimatedBadgeEffectScript {

	protected override void setupBadge(){
		effectName = "CriticalBoostEffect";
		soundName = "blip";
	}

}

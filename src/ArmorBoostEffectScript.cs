/*
 * Picks the effect and sound that the animated badge base plays on start.
 */
using UnityEngine;

public class ArmorBoostEffectScript : AnimatedBadgeEffectScript {

	protected override void setupBadge(){
		effectName = "ArmorBoostEffect";
		soundName = "blip";
	}

}

/*
 * When this character dies, plays a sound. If the extra-life belief is active, it also rolls a
 * life pill drop at the character's position with an 8% chance.
 */
using UnityEngine;

public class Belief_ExtraLifeScript : PerkScript {

	float spawnChance = 0.08f;

	private void Start () {
		characterController.onCharacterDeath += dropExtraLife;
	}

	void dropExtraLife(){
		EvilAudioManager.Self.PlaySFX3D("3DSOUND","freeItem",characterController.myTransform,EvilAudioManager.LoopType.NoLoop);
		// Random.value lies between 0 and 1, so the check passes on about 8 deaths in 100.
		if(BeliefTreeManager.checkIfExtraLifeActive() && UnityEngine.Random.value <= spawnChance){
			LootSystem.rollAndDropLoot("lifePill1",characterController.myTransform.position,
			                           characterController,string.Empty,1,-1,true);
		}
	}

	void OnDestroy () {
		if(characterController == null)
			return;
		playerController.onCharacterDeath -= dropExtraLife;
	}
}

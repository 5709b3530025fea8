/*
 * On each salami pickup, adds one mana point and spawns a mana gain effect at the player.
 */
using UnityEngine;

public class Belief_ManaOnSalamiScript : PerkScript {
	
	int regenAmount = 1;

	void Start () {
		characterController.onSalamiPickup += recMana;
	}

	void recMana(){
		characterController.manaPoints += regenAmount;
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ManaGain",playerController.myTransform.position,Quaternion.identity,null);
	}
	
	void OnDestroy () {
		playerController.onSalamiPickup -= recMana;
	}
	
}

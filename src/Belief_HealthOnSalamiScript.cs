/*
 * On each salami pickup, adds one health point to the character and spawns a health gain effect at
 * the player.
 */
using UnityEngine;

public class Belief_HealthOnSalamiScript : PerkScript {

	int regenAmount = 1;

	void Start () {
		characterController.onSalamiPickup += recHp;
	}

	void recHp(){
		characterController.healthPoints += regenAmount;
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/HpGain",playerController.myTransform.position,Quaternion.identity,null);
	}
	void OnDestroy () {
		playerController.onSalamiPickup -= recHp;
	}
}

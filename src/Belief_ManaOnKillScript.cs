/*
 * Each time the character kills a target, adds five mana points and spawns a mana gain effect at
 * the player.
 */
using UnityEngine;

public class Belief_ManaOnKillScript : PerkScript {

	int regenAmount = 5;

	void Start () {
		characterController.onKilledTarget += recMana;
	}

	void recMana(CharacterController target, DamageDealer.HitFlags flags){
		characterController.manaPoints += regenAmount;
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ManaGain",playerController.myTransform.position,Quaternion.identity,null);
	}
	void OnDestroy () {
		playerController.onKilledTarget -= recMana;
	}
	
}

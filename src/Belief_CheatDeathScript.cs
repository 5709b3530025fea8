/*
 * Once per cooldown window, intercepts the pre-death event and replaces the incoming amount with
 * half the character's max health. It also spawns an effect that follows the player until it
 * deactivates.
 */
using UnityEngine;
using UnityEngine.UI;

public class Belief_CheatDeathScript : PerkScript {

	float cooldown = 600;
	float startTime;

	GameObject effect;

	private void Start () {
		// Starting one full cooldown in the past lets the very first death be cheated at once.
		startTime = -cooldown;
		characterController.damageReceiver.onPreDeath += cheatDeath;
	}

	void cheatDeath(ref int amount, CharacterController trueDealer){
		// Within 600 gameplay seconds of the last use, the amount is left as it was.
		if(EvilTimer.gameplayTimer.time < startTime+cooldown)
			return;

		startTime = EvilTimer.gameplayTimer.time;
		// For example, max health 150 gives 75, and 151 gives 75.5, which rounds to 76.
		amount = Mathf.RoundToInt(characterController.maxHealthPoints*0.5f);
		effect = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/CheatDeath",playerController.myTransform.position,Quaternion.identity,null).gameObject;
		EvilAudioManager.Self.PlaySFX("GLOBAL","blip",EvilAudioManager.LoopType.NoLoop);
	}

	void LateUpdate () {
		if(effect == null)
			return;

		if(effect.activeSelf){
			effect.transform.position = playerController.myTransform.position;
		}else{
			effect=null;
		}
	}

	void OnDestroy () {
		characterController.damageReceiver.onPreDeath -= cheatDeath;
	}

}

/*
 * Spawns a named effect prefab at the player when the component starts, plays a sound, and keeps
 * the effect on the player until it deactivates; subclasses supply both names.
 */
using UnityEngine;

public class AnimatedBadgeEffectScript : PerkScript {

	protected string effectName;
	protected string soundName;

	GameObject effect;

	protected virtual void setupBadge(){}

	void Start () {
		// Must run before the spawn so that effectName and soundName are already set.
		setupBadge();
		effect = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/"+effectName,playerController.myTransform.position,Quaternion.identity,null).gameObject;
		EvilAudioManager.Self.PlaySFX("GLOBAL",soundName,EvilAudioManager.LoopType.NoLoop);
	}
	
	void LateUpdate () {
		if(effect == null)
			return;

		if(effect.activeSelf){
			effect.transform.position = playerController.myTransform.position;
		}else{
			// Once the effect goes inactive the reference is dropped, so tracking stops for good.
			effect=null;
		}
	}
}

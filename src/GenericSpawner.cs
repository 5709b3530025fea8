/*
 * Switches a spawner between active and inactive by swapping which of two object lists is shown
 * and by setting an Animator "enabled" flag. Deactivation also triggers death effects on the
 * CharacterController. Each logic-engine entry point ends by reporting "onComplete" through its
 * callback. Activation hides the disable list before showing the enable list, and deactivation
 * does the reverse.
 */
using UnityEngine;

[LogicEngineClass]
public class GenericSpawner : MonoBehaviour {
	public bool isActive = true;
	public Animator anim;

	public System.Collections.Generic.List<GameObject> objectsToEnable = new System.Collections.Generic.List<GameObject>();
	public System.Collections.Generic.List<GameObject> objectsToDisable = new System.Collections.Generic.List<GameObject>();

	private CharacterController controller;

	void Start(){
		controller = GetComponent<CharacterController>();
	}

	[LogicEngineMethod(null, new string[]{"onComplete"})]
	public void activateSpawner(LEBCallMethod.MessageCallback callback){
		isActive = true;
		toggleObjectsList(objectsToDisable, false);
		toggleObjectsList(objectsToEnable, true);
        callback("onComplete", null);
	}

	[LogicEngineMethod(null, new string[]{"onComplete"})]
	public void deactivateSpawner(LEBCallMethod.MessageCallback callback){
		isActive = false;
		toggleObjectsList(objectsToEnable, false);
		toggleObjectsList(objectsToDisable, true);
		// This is needed because the toggleObjectsList call just before, run with true, leaves the
		// "enabled" flag set.
		if(anim != null)
			anim.SetBool("enabled", false);
		// Requires a CharacterController on this object, fetched in Start.
		controller.deathEffects(false);
        callback("onComplete", null);
    }

	private void toggleObjectsList(System.Collections.Generic.List<GameObject> list, bool enabled){
		// An empty list returns here without touching the Animator flag.
		if(list.Count == 0) return;

		foreach(GameObject g in list){
			// Objects with a MeshRenderer are switched by activating or deactivating the whole
			// object. Particle systems instead start or stop emitting without involving child
			// systems, and StopEmitting lets live particles finish.
			MeshRenderer mr = g.GetComponent<MeshRenderer>();
			if(mr != null){
				g.SetActive(enabled);
				continue;
			}

			ParticleSystem ps = g.GetComponent<ParticleSystem>();
			if(ps != null){
				if(enabled)
					ps.Play(false);
				else
					ps.Stop(false, ParticleSystemStopBehavior.StopEmitting);
				continue;
			}

			g.SetActive(enabled);
		}


		// Within each entry point, the flag ends up matching the enabled value of the last
		// non-empty list toggled.
		if(anim != null){
			if(enabled)
				anim.SetBool("enabled", true);
			else
				anim.SetBool("enabled", false);
		}
	}
}

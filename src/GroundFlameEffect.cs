/*
 * Registers its Animator with GamePlayManager while alive and keeps its up axis pointing at world
 * up.
 */
using UnityEngine;

public class GroundFlameEffect : MonoBehaviour {

    void Start(){
		GamePlayManager.registerAnimator(GetComponent<Animator>());
	}

	void OnDestroy(){
		GamePlayManager.unregisterAnimator(GetComponent<Animator>());
	}

	void Update(){
        transform.up = Vector3.up;
    }
}

/*
 * Turns the object to face negative Z on the first Update after each enable.
 */
using UnityEngine;

public class SetDirectionOnStart : MonoBehaviour {
	bool init = false;

	void OnEnable(){
		init = false;
	}

	void Start(){
		init = false;
	}

	void Update(){
		if(init == false){
			transform.forward = -Vector3.forward;
			init = true;
		}
	}

}

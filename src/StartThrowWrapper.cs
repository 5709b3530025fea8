/*
 * Forwards a startThrow call to the CharacterController component on the target object.
 */
using UnityEngine;

public class StartThrowWrapper : MonoBehaviour {
	public GameObject target;
	public void startThrow() {
		target.GetComponent<CharacterController>().startThrow();
	}
}

/*
 * Switches this object's Projector off and on again every frame.
 */
using UnityEngine;

public class ProjectorRefresherPrimary : MonoBehaviour {
	private Projector proj;
	
	
	void Start () {
		proj = GetComponent<Projector>();
	}
	
	void Update () {
		proj.enabled = false;
		proj.enabled = true;
	}
}

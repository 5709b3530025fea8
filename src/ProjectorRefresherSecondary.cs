using UnityEngine;

public class ProjectorRefresherSecondary : MonoBehaviour {
	
	Projector proj;
	// Use this for initialization
	void Start () {
		proj = GetComponent<Projector>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Toggled every frame; the projector always ends the frame enabled.
		proj.enabled = false;
		proj.enabled = true;
	}
}

using UnityEngine;

public class MenuHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Needs a LogicEngine on the same object; starts at the default InitState.
		LogicEngine le=GetComponent<LogicEngine>();
		le.initEngine("binFile.bin");
		le.startEngine();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

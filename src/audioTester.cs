using UnityEngine;

public class audioTester : MonoBehaviour {
	public int a;
	public int b;
	// Use this for initialization
	void Start () {
		// Keeps the scene running while the window has no focus, so sounds can be tested in the
		// background.
		Application.runInBackground = true;
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.A)) {
			// A plays the clip with a 4 second argument and no looping; S stops it by the same
			// name with 4 seconds.
			EvilAudioManager.Self.PlaySFX("PLAYER","TESTFADE",4f,EvilAudioManager.LoopType.NoLoop);
			}
	
		if (Input.GetKeyDown(KeyCode.S)) {
			EvilAudioManager.Self.StopSFXbyName("PLAYER", "TESTFADE",false,4f);
			}
	}
}

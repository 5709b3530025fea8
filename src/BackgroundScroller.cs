/*
 * Drifts this object slowly downward every frame, starting one parent height above the parent, and
 * jumps back up once it passes below the screen.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour {
	public UIWidget parent;

	bool _init;

	void init () {
		_init = true;
		if (parent != null) {
			transform.localPosition = parent.transform.localPosition + Vector3.up * parent.height;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!_init) init();
		
		transform.position += Vector3.down * 0.1f * Time.deltaTime;
		if (transform.localPosition.y < -Screen.height / 2f) {
			transform.localPosition = Vector3.up * Screen.height / 2f * 3;
		}
	}
}

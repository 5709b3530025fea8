/*
 * Applies the chosen depth texture mode to this object's camera in Awake and, when forceUpdate is
 * set, reapplies it whenever it has changed.
 */
using UnityEngine;

public class CameraDepth : MonoBehaviour {
	public DepthTextureMode depthMode;
	public bool forceUpdate;
	Camera cam;
	bool done;

	void Awake(){
		cam = GetComponent<Camera>();
		done = false;
		Enable ();
	}
	void Enable () {
		cam.depthTextureMode = depthMode;
	}

	void Update(){
		if (!forceUpdate){
			return;
		}
		if(cam.depthTextureMode != depthMode){
            cam.depthTextureMode = depthMode;
            done = true;
		}
	}
}

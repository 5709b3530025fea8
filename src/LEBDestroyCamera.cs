/*
 * Block that, on activation, asks the camera manager to delete the camera registered under the
 * Name property. It has no sockets and nothing to reset.
 */
using UnityEngine;

// rimuove una telecamera dal gioco
[System.Serializable]
public class LEBDestroyCamera : LEBlock {

	public LEBDestroyCamera() { }

	public override void setup() {
		addProperty("Name", LEBlockPropertyType.PTString);
	}

    public override bool onActivate() {
		
		CameraManager.Self.deleteCamera(getPropertyString("Name"));
		
		// Returning false lets the state's remaining blocks activate too.
		return false;
	}

	public override string stringInfo() {
		return "DestroyCamera: " + getPropertyString("Name");
	}

	public override void reset(bool reinitialize) {
	}
}

/*
 * Block that tells the camera manager to make the camera registered under the Name property the
 * main one. It has no sockets and keeps no state between activations.
 */
using UnityEngine;

// blocco che imposta la camera principale
[System.Serializable]
public class LEBSetMainCamera : LEBlock {

	public LEBSetMainCamera() { }

	public override void setup() {
		addProperty("Name", LEBlockPropertyType.PTString);
	}

    public override bool onActivate() {
		CameraManager.Self.setMainCamera(getPropertyString("Name"));
		return false;
	}

	public override string stringInfo() {
		return "SetMainCamera: " + getPropertyString("Name");
	}

	public override void reset(bool reinitialize) {
	}
}

/*
 * Block that copies the main camera's game object, switches off the copy's Camera component and
 * registers the copy's transform with the camera manager under the Name property.
 */
using UnityEngine;

// blocco che aggiunge una camera al gioco
[System.Serializable]
public class LEBNewCamera : LEBlock {

	public LEBNewCamera() { }

	public override void setup() {
		addProperty("Name", LEBlockPropertyType.PTString);
	}

    public override bool onActivate() {
	
		// crea un'istanza ed aggiungila
		GameObject cameraInstance = (GameObject)GameObject.Instantiate(Camera.main.gameObject);
		// Instantiate copies the enabled Camera component as well. It is turned off here so that
		// the new camera does not render as soon as it is created.
		cameraInstance.GetComponent<Camera>().enabled = false;
		CameraManager.Self.addCamera(getPropertyString("Name"), cameraInstance.transform);
		
		return false;
	}

	public override string stringInfo() {
		return "NewCamera: " + getPropertyString("Name");
	}

	public override void reset(bool reinitialize) {
	}
}

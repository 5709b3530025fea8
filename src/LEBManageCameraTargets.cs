/*
 * Block that adds or removes a character as a camera tracking target, depending on Toggle. When no
 * Target is set, it falls back to the game unit of the connector that owns the logic engine.
 */
using UnityEngine;

// aggiunge o rimuove un bersaglio seguito dalla telecamera
[System.Serializable]
public class LEBManageCameraTargets : LEBlock {

	public LEBManageCameraTargets() { }

	public override void setup() {
		addProperty("Toggle", LEBlockPropertyType.PTBool);
		addProperty("Target", LEBlockPropertyType.PTGameUnit);
		addProperty("Immediate", LEBlockPropertyType.PTBool);
	}

    public override bool onActivate() {

		GameUnit gskC = getPropertyGameUnit("Target");
		if(gskC == null){
			// get the game unit
			gskC = ((GameUnitConnector) parentState.parentGraph.myEngine).gameUnit;
			if(gskC == null || gskC.gameUnitName == "LogicEngineDummy")
			{
				Debug.LogError("Cannot find a valid gameunit to lock onto");
				return false;
			}
		}

		CharacterController skC = gskC.gameObject.GetComponent<CharacterController>();
		if(skC == null)
		{
			Debug.LogError("Cannot find a charController to lock onto");
			return false;
		}

		// True adds the target and false removes it. Immediate is handed to the controller
		// unchanged in both cases.
		if(getPropertyBool("Toggle")) {
			CameraController.Self.AddTrackingTarget(skC, getPropertyBool("Immediate"));
			skC.beingCameraTracked = true;
		}
		else {
			CameraController.Self.RemoveTrackingTarget(skC, getPropertyBool("Immediate"));
		}

		return false;
	}

	public override string stringInfo() {
		return "Toggle Camera Target";
	}
}

/*
 * Block that shakes the game camera for Time seconds in one of three styles picked by the Class
 * string. It fires End when the shake easing completes and cancels that easing on reset.
 */
using UnityEngine;

// blocco che fa tremare la telecamera di gioco
[System.Serializable]
public class LEBShakeCamera : LEBlock {

	[System.NonSerialized] // non serializzato, azzerato al reset
	Easing easing;

	public LEBShakeCamera() { }

	public override void setup() {
		addProperty("Time", LEBlockPropertyType.PTFloat);
		addProperty("Class", LEBlockPropertyType.PTString);

		addSocket("End", LESocketType.Multiple, null, LESocketMode.Out);
	}

    public override bool onActivate() {
		string parameter = getPropertyString("Class");
		ShakeClass style = ShakeClass.Normal;
		// An empty or unknown Class keeps the Normal style assigned before the switch.
		switch(parameter) {
			case "Normal":
				style = ShakeClass.Normal;
				break;
			case "Buzz":
				style = ShakeClass.Buzz;
				break;
			case "Huge":
				style = ShakeClass.Huge;
				break;
		}		
		easing = CameraController.Self.shakeCamera(getPropertyFloat("Time"), style);
		if(easing != null) {
			easing.setOnEasingComplete(delegate(Easing es) {
				propagate("End", true, null);
			});
		}

		return false;
	}

	public override string stringInfo() {
		return "Shake Game Camera: ";
	}

	public override void reset(bool reinitialize) {
		if(easing != null) {
			EasingManager.removeEasingImmediate(easing);
		}
		easing = null;
	}

	/// <summary>
	/// Gives the choice list for Class, which matches the switch cases. Every other property gets
	/// null.
	/// </summary>
	public override string[] getPropertyOptions (string name)
	{
		if(name == "Class") {
			return new string[] { "Normal", "Buzz", "Huge" };
		}
		return null;
	}
}

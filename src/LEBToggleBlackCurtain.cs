/*
 * Block that can pause or resume gameplay and then fades the black curtain on or off over Time
 * seconds. It passes itself to the curtain manager along with the other arguments.
 */
using UnityEngine;

// attiva o disattiva il curtain nero oscurando la visuale totalmente
[System.Serializable]
public class LEBToggleBlackCurtain : LEBlockGameUnitOwned {

	public LEBToggleBlackCurtain() { }

	public override void setup() {
		addProperty("Enable", LEBlockPropertyType.PTBool);
		addProperty("Time", LEBlockPropertyType.PTFloat);
		addProperty("GamePause", LEBlockPropertyType.PTString);
		addSocket("OnComplete", LESocketType.Multiple, null, LESocketMode.Out);
	}

	public override bool onActivate() {
		readGameUnitOwnerFromMessage();
		// Only Pause and Resume change the pause flag. Ignore, or any other string, leaves it
		// alone.
		switch(getPropertyString("GamePause")) {
			case "Pause":
				GamePlayManager.gamePaused = true;
				break;
			case "Resume":
				GamePlayManager.gamePaused = false;
				break;
		}
		BlackCurtainManager.Self.toggleCurtain(
		    getPropertyBool("Enable"),
		    getPropertyFloat("Time"),
			this
		);
		return false;
	}

	public override string stringInfo() {
		return "Toggle Black Curtain";
	}

	public override void reset(bool reinitialize) {
	}

	/// <summary>
	/// Ignore, Pause and Resume are the listed choices for GamePause.
	/// </summary>
	public override string[] getPropertyOptions (string name)
	{
		if(name == "GamePause") {
			return new string[] { "Ignore", "Pause", "Resume" };
		}
		return null;
	}
}

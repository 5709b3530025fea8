/*
 * Block that declares a catalog Subtitle property and a float Lifetime defaulting to 0. Its
 * activation only returns false, so the state moves on to its next block.
 */
using UnityEngine;

[System.Serializable]
public class LEBSetVideoSub : LEBlock {

	public LEBSetVideoSub() { }

	public override void setup() {
		addProperty("Subtitle", LEBlockPropertyType.PTCatalog);
		addProperty("Lifetime", LEBlockPropertyType.PTFloat, 0f);
	}

	public override bool onActivate() {
		return false;
	}

	public override string stringInfo() {
		return "SetStoryVideoSub";
	}

	public override void reset(bool reinitialize) {
	}
}

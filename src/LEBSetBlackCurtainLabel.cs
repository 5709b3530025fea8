/*
 * Block that shows or hides the black curtain's label with a catalog line. It then fires
 * OnComplete straight away, without waiting for anything from the curtain manager.
 */
using UnityEngine;

// attiva o disattiva il curtain nero con etichetta
[System.Serializable]
public class LEBSetBlackCurtainLabel : LEBlockGameUnitOwned {

	public LEBSetBlackCurtainLabel() { }

	public override void setup() {
		addProperty("Enable", LEBlockPropertyType.PTBool);
		addProperty("Line", LEBlockPropertyType.PTCatalog);
		addSocket("OnComplete", LESocketType.Multiple, null, LESocketMode.Out);
	}

    public override bool onActivate() {
		readGameUnitOwnerFromMessage();
		BlackCurtainManager.Self.setCurtainLabel(
			getPropertyBool("Enable"),
			getPropertyCatalog("Line")
		);
		propagate("OnComplete");
		return false;
	}

	public override string stringInfo() {
		return "Set Black Curtain Label";
	}

	public override void reset(bool reinitialize) {
	}
}

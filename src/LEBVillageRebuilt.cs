/*
 * Graph block that routes control by how many village parts have been obtained. On activation it
 * reads its owning game unit from the message, then fires one output socket: below 5 parts, 5 to
 * 9, or 10 and over.
 */
using UnityEngine;

[System.Serializable]
public class LEBVillageRebuilt : LEBlockGameUnitOwned {
	public LEBVillageRebuilt() {	
	}

	public override void setup() {
		addSocket("BelowMid",LESocketType.Multiple,null,LESocketMode.Out);
		addSocket("AboveMid",LESocketType.Multiple,null,LESocketMode.Out);
		addSocket("Completed",LESocketType.Multiple,null,LESocketMode.Out);
		
	}
	
	public override bool onActivate() {
		this.readGameUnitOwnerFromMessage();
		// For example, 7 parts fails the first test and passes vParts<10, so AboveMid fires.
		int vParts=UnlocksManager.obtainedVillageParts();
		if (vParts<5)
			this.propagate("BelowMid",false,null);
		else if (vParts<10)
			this.propagate("AboveMid",false,null);
		else
			this.propagate("Completed",false,null);
		return false;
	}
	
	public override string stringInfo () {
		return "Story achievement";
	}
	
	public override void reset (bool reinitialize) {
	}
}

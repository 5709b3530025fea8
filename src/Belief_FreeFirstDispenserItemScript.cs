/*
 * Publishes a static flag that is true while this perk component exists.
 */
using UnityEngine;

public class Belief_FreeFirstDispenserItemScript : PerkScript {

	static bool _hasFreeItem;
	public static bool hasFreeItem{get{return _hasFreeItem;}}

	// Use this for initialization
	void Start () {
		_hasFreeItem = true;
	}

	void OnDestroy () {
		_hasFreeItem = false;
	}
}

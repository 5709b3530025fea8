/*
 * Exposes a static flag that is set when this perk component starts and cleared when it is
 * destroyed.
 */
using UnityEngine;

public class Belief_CanBreakWallsScript : PerkScript {
	private static bool _canBreakWalls;

	public static bool canBreakWalls{get{return _canBreakWalls;
	}}
	void Start(){
		_canBreakWalls = true;
	}
	
	void OnDestroy () {
		_canBreakWalls = false;
	}
}

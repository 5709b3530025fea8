/*
 * Registers a meteor rain system with the gameplay singleton when the first instance starts, and
 * removes it when that same instance is destroyed.
 */
using UnityEngine;

public class Belief_SupportMeteorsScript : PerkScript {

	private static bool _isRainActive;
	public static bool isRainActive{get{return _isRainActive;}}

	float minDelay = 5*60;
	float maxDelay = 7*60;
	string bullet = "FallingMagicMeteorBullet";
	string payload = "supercharger";
	bool ownsRain;

	void Start () {
		// Only one instance owns the rain; later instances do nothing, even when they are
		// destroyed.
		if(_isRainActive)
			return;

		_isRainActive = true;
		ownsRain = true;

		// Without a gameplay singleton, the flag is still set but no rain is added.
		if(BelsalorGameplay.Self != null){
			BelsalorGameplay.Self.addMeteorSystem("SupportMeteors",new MeteorRainSystem(minDelay,maxDelay,bullet,payload,"foe"));
		}
	}

	void OnDestroy () {
		if(!ownsRain)
			return;
		
		ownsRain = false;
		_isRainActive = false;

		if(BelsalorGameplay.Self != null){
			BelsalorGameplay.Self.removeMeteorSystem("SupportMeteors");
		}
	}

}

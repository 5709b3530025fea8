/*
 * Swings the attached Light's spot angle along a sine between minAngle and maxAngle, so 20 and 40
 * give a centre of 30 and a spread of 10. The phase grows by gameplay delta time times
 * angleCycleSpeed and can start at a random value between -1 and 1.
 */
using UnityEngine;

/// <summary>
/// Spotlight cycler.
/// </summary>
public class SpotlightCycler : MonoBehaviour{
	
	public bool randomizeStart = false;
	private float timeLoopCounter = 0f;

	public float angleCycleSpeed = 0f;

	public float minAngle;
	public float maxAngle;
	private float avgAngle;
	private float angleSpread;

	private Light spotlight;

	void Start(){
		spotlight = GetComponent<Light>();
		avgAngle = (minAngle + maxAngle) * 0.5f;
		angleSpread = (maxAngle - minAngle) * 0.5f;
		if (randomizeStart){
			timeLoopCounter = UnityEngine.Random.value * 2f - 1f;
		}
		spotlight.spotAngle = avgAngle + Mathf.Sin(timeLoopCounter) * angleSpread;
	}
	
	// Update is called once per frame
	void Update () {
		spotlight.spotAngle = avgAngle + Mathf.Sin(timeLoopCounter) * angleSpread;
		timeLoopCounter += EvilTimer.gameplayTimer.deltaTime * angleCycleSpeed;
	}
}

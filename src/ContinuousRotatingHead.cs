using UnityEngine;

/// <summary>
/// This script continuously rotates a head around the vertical axis, driven by the gameplay time.
/// </summary>
public class ContinuousRotatingHead : MonoBehaviour {

	public GameObject rotatingHead;						// reference head
	public float rotationSpeed;							// rotation speed
	Quaternion startRotation;							// start Rotation will be defined at the beginning

	public void Start()
	{
		// Captured once, so every later rotation builds on this pose.
		startRotation = rotatingHead.transform.rotation;
	}

	public void Update()
	{
        // Built from total gameplay time, not summed deltas, so it never drifts. At speed 30 and 2
        // s the angle is 60 degrees.
        float angle = EvilTimer.gameplayTimer.time * rotationSpeed;		// rotational angle based on current time on the gameplay timer
		rotatingHead.transform.rotation = Quaternion.Euler(0f, angle, 0f) * startRotation; // setting the transformation	
    }
}

/*
 * Wobbles the object about z for 0.3 seconds after each move call, alternating direction each
 * time, then eases back to its starting rotation.
 */
using UnityEngine;

public class SelectPlayerHintBox : MonoBehaviour {

	// Use this for initialization
	void Start () {
		startRotation = transform.localRotation.eulerAngles.z;
	}
	
	float startRotation;
	float lastMovement;
	float sign = 1;
	void Update () {
		if(EvilTimer.interfaceTimer.time - lastMovement > 0.3f)
		{
			
			transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(0,0,startRotation),Time.deltaTime * 20);
		}
		else
		{
			// The sine of elapsed time times 20, scaled so the swing stays within 2 degrees.
			float val = Mathf.Sin((EvilTimer.interfaceTimer.time - lastMovement) * 20) * 2;
			transform.localRotation = Quaternion.Euler(0,0, val*sign);
		}
	}

	public void move()
	{
		lastMovement = EvilTimer.interfaceTimer.time;
		sign = -sign;
	}
}

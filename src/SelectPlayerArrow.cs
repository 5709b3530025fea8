/*
 * Makes an arrow pulse whenever move is called. For 0.3 s of interface time its scale oscillates,
 * then it eases back to its starting scale, read from the z axis.
 */
using UnityEngine;

public class SelectPlayerArrow : MonoBehaviour {

	private float startScale;
	private float lastMovement;
	
	// Use this for initialization
	void Start () {
		this.startScale = this.transform.localScale.z;
	}
	
	// Update is called once per frame
	void Update () {
		if(EvilTimer.interfaceTimer.time - this.lastMovement > 0.3f)
		{
			// Lerping by deltaTime × 20 each frame closes most of the gap to the start scale
			// within a fraction of a second.
			this.transform.localScale = Vector3.Lerp(this.transform.localScale, Vector3.one * this.startScale, Time.deltaTime * 20);
		}
		else
		{
			// The scale is 1 + 0.3·sin(10t): it peaks near 1.3 at t ≈ 0.16 s and is about 1.04 at
			// t = 0.3 s, around 1 rather than around startScale.
			float n =  1 + Mathf.Sin((EvilTimer.interfaceTimer.time - this.lastMovement) * 10) * 0.3f;
			this.transform.localScale = Vector3.one * n;
		}
	}

	public void move()
	{
		this.lastMovement = EvilTimer.interfaceTimer.time;
	}
}

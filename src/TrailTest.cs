/*
 * Moves the object up a spiral around the world y axis, and stops once y passes amplitude. The
 * radius swells and then shrinks by sin(pi*y/amplitude).
 */
using UnityEngine;

public class TrailTest : MonoBehaviour {

	public float amplitude;
	public Transform center;
	public float y;

	void Start () {
	
		y = 0f;

	}
	
	void Update () {
	
		y += Time.deltaTime * 0.5f;
		float p = y / amplitude;
		p = Mathf.Sin (Mathf.PI * p);
		if (y > amplitude)
			return;
		Vector3 v = new Vector3 (Mathf.Sin (Time.time) * amplitude*p, y, Mathf.Cos (Time.time) * amplitude*p);
		transform.position = v;
		transform.rotation = Quaternion.LookRotation (center.position);


	}
}

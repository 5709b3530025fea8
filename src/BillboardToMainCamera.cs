/*
 * Turns a TextMesh to face the main camera in every LateUpdate and scales it by distance. It picks
 * a random text hue at start.
 */
using UnityEngine;

public class BillboardToMainCamera : MonoBehaviour {
	public bool pointCameraPlane;
	public float minDistance;
	public float maxDistance;
	public float minSize;
	public float maxSize;

	private Transform target;
	private TextMesh textMesh;
	private Transform mTrans;
	private float timeFactor;
	public float colorRotationDistance = 10;

	void Start () {
		mTrans = transform;
		target = Camera.main.transform;
		textMesh = GetComponent<TextMesh>();
		// Random hue with saturation fixed at 0.9 and value at 0.5.
		textMesh.color = Color.HSVToRGB(Random.value, 0.9f, 0.5f);
	}

	void LateUpdate () {
		if (target != null) {
			Vector3 tMinusM = target.position - mTrans.position;
			// This holds the squared length. The 0.001 cutoff and the value passed to the size
			// mapping below are both this squared figure.
			float distance = tMinusM.sqrMagnitude;

			if (distance > 0.001f) {
				if (pointCameraPlane) {	// Point to camera plane (Parallel projection)
					mTrans.rotation = Quaternion.LookRotation(target.forward);
				}
				else {	// Point to camera position (Perspective projection)
					// Forward points from the camera through the object, so the front of the text
					// faces the camera.
					mTrans.rotation = Quaternion.LookRotation(-tMinusM);
				}
				// Resize
				mTrans.localScale = Vector3.one * UtilityMethods.lerpProportion(minDistance, maxDistance, minSize, maxSize, distance);
			}
		}
	}
}

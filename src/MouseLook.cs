/*
 * Turns mouse movement into a target facing direction and eases the transform toward it each
 * frame. Pitch is accumulated and clamped in rotationY, while yaw is read back from the current
 * target. OnEnable re-derives both from the live rotation, and Update calls it whenever other code
 * has rotated the transform since the previous frame.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class MouseLook : MonoBehaviour {
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 0.5f;
	public float sensitivityY = 0.5f;
	
	public float minimumX = -360F;
	public float maximumX = 360F;
	
	public float minimumY = -60F;
	public float maximumY = 60F;
	
	float rotationY = 0F;
	
	public bool active = true;
	
	Vector3	wantedAngle;
	Quaternion lastRot = Quaternion.identity;
	
	void Update ()
	{
		if (lastRot != transform.rotation)
		{
			OnEnable();
		}
		
		if (active) {
			if (axes == RotationAxes.MouseXAndY)
			{
				float rotationX = Quaternion.LookRotation(wantedAngle).eulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
				
				rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
				rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
				
				// Pitch is negated because a positive Euler x tilts forward downward; e.g.
				// rotationY 30 gives Euler(-30, yaw, 0), looking 30 degrees up.
				wantedAngle = Quaternion.Euler(new Vector3(-rotationY, rotationX, 0)) * Vector3.forward;
				
			}
			else if (axes == RotationAxes.MouseX)
			{
				wantedAngle = transform.rotation * Quaternion.Euler(0, Input.GetAxis("Mouse X") * sensitivityX, 0) * Vector3.forward;
			}
			else
			{
				rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
				rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
				
				wantedAngle = Quaternion.Euler(new Vector3(-rotationY, transform.localEulerAngles.y, 0)) * Vector3.forward;
			}
		}
		
		// At 60 fps the factor is 0.5, covering half the remaining gap per frame; at 30 fps or
		// slower it reaches 1 and Lerp snaps to the target.
		transform.forward = Vector3.Lerp(transform.forward, wantedAngle, Time.deltaTime * 30.0f);
		
		lastRot = transform.rotation;
	}
	
	void OnEnable ()
	{
		wantedAngle = transform.forward;
		
		Vector3	m_angle = wantedAngle;
		m_angle.y = 0;
		
		m_angle = Quaternion.Inverse(Quaternion.LookRotation(m_angle)) * wantedAngle;
		
		// With yaw removed, the y component is the sine of pitch; e.g. a forward tilted 30 degrees
		// up gives 0.5, and Asin returns 30.
		rotationY = Mathf.Asin(m_angle.y) * Mathf.Rad2Deg;
		
	}
	
	void Start ()
	{
		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}
}

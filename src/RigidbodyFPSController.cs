/*
 * Drives a rigidbody from axis input while grounded and applies its own gravity instead of the
 * engine's. OnCollisionStay sets grounded for any contact, walls included, and FixedUpdate clears
 * it at the end of each step. As a result, movement and jumping act only in steps that follow a
 * step with contact.
 */
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
public class RigidbodyFPSController : MonoBehaviour {

	private bool grounded =false;
	private bool _enabled;

	public float speed = 10.0f;
	public float gravity = 10.0f;
	public float maxVelocityChange = 10.0f;
	public bool canJump = true;
	public float jumpHeight = 2.0f;

	public void Enabled(bool _value)
	{
		// Zeroes velocity on every toggle so leftover motion does not carry over.
		this.GetComponent<Rigidbody>().velocity = new Vector3();
		_enabled = _value;
	}

	void Awake () {
		_enabled = true;
		GetComponent<Rigidbody>().freezeRotation = true;
		// Engine gravity is off because FixedUpdate adds its own. ForceMode.Force divides by mass,
		// so multiplying by mass there gives an acceleration equal to gravity whatever the mass.
		GetComponent<Rigidbody>().useGravity = false;
	}
	
	void FixedUpdate () {
		if(!_enabled)
			return;

		if (grounded) {
			// Calculate how fast we should be moving
			Vector3 targetVelocity = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
			targetVelocity = transform.TransformDirection(targetVelocity);
			targetVelocity *= speed;

			// Apply a force that attempts to reach our target velocity
			Vector3 velocity = GetComponent<Rigidbody>().velocity;
			if (transform.parent != null && transform.parent.GetComponent<Rigidbody>() != null)
			{
				// Subtracting the parent body's velocity makes the target relative to a moving
				// parent.
				velocity -= transform.parent.GetComponent<Rigidbody>().velocity;
			}
			Vector3 velocityChange = (targetVelocity - velocity);
			velocityChange.x = Mathf.Clamp(velocityChange.x, -maxVelocityChange, maxVelocityChange);
			velocityChange.z = Mathf.Clamp(velocityChange.z, -maxVelocityChange, maxVelocityChange);
			velocityChange.y = 0;
			GetComponent<Rigidbody>().AddForce(velocityChange, ForceMode.VelocityChange);

			// Jump
			if (canJump && Input.GetButton("Jump")) {
				GetComponent<Rigidbody>().velocity = new Vector3(velocity.x, CalculateJumpVerticalSpeed(), velocity.z);
			}
		}

		// Apply gravity
		GetComponent<Rigidbody>().AddForce(new Vector3 (0, -gravity * GetComponent<Rigidbody>().mass, 0));

		grounded = false;
	}

	void OnCollisionEnter(Collision hit) {
		
	}
	
	void OnCollisionStay (Collision hit) {
		grounded = true;    
	}
	
	float CalculateJumpVerticalSpeed () {
		// Follows from v² = 2gh: the defaults 2 and 10 give sqrt(40), about 6.32.
		return Mathf.Sqrt(2 * jumpHeight * gravity);
	}
}

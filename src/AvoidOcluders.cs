/*
 * While a non-kinematic rigidbody overlaps a trigger on the map occluder layer, it is moved along
 * world -Z at 10 units per second of gameplay fixed time. OnTriggerStay sets the push, and
 * FixedUpdate applies it and then clears it.
 */
using UnityEngine;

public class AvoidOcluders : MonoBehaviour {
    Rigidbody rigidbody;
    Vector3 occluderForce = Vector3.zero;

    void Start () {
        rigidbody = GetComponent<Rigidbody>();
    }

    void OnTriggerStay(Collider other) {
        if (other.gameObject.layer == GameOptions.mapOccluderLayer) {
            occluderForce = -Vector3.forward;
        }
    }

    void FixedUpdate () {
        if (rigidbody == null || rigidbody.isKinematic) {
            return;
        }

        if (occluderForce == Vector3.zero) {
            return;
        }

        rigidbody.MovePosition(rigidbody.position + occluderForce * EvilTimer.gameplayTimer.fixedDeltaTime * 10f);

        occluderForce = Vector3.zero;
    }
}

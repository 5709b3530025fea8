/*
 * Each frame, unless gameplay is paused, resets the world rotation to identity.
 */
using UnityEngine;

public class FixedBillboardRotation : MonoBehaviour {
    void Update() {
        if(!GamePlayManager.gamePaused && (transform.rotation != Quaternion.identity))
            transform.rotation = Quaternion.identity;
    }
}

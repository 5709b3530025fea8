/*
 * Draws a closed 4 x 2 rectangle outline, spanning x from -2 to 2 and z from -1 to 1, as a line
 * strip. It parents the line to the child "OPEN", 0.1 units above it and aligned with its
 * rotation.
 */
using UnityEngine;

public class DoorMarkerBehaviour : MonoBehaviour {
	void Start () {
        Lines3D lines = new Lines3D();
        lines.drawLineStrip(new Vector3[] {
            new Vector3(-2, 0, 1),
            new Vector3(2, 0, 1),
            new Vector3(2, 0, -1),
            new Vector3(-2, 0, -1),
            new Vector3(-2, 0, 1),
        });

        lines.lineGameObject.transform.parent = transform.Find("OPEN");
        lines.lineGameObject.transform.localPosition = Vector3.up * 0.1f;
        lines.lineGameObject.transform.localRotation = Quaternion.identity;
    }
}

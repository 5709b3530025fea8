using UnityEngine;

/// <summary>
/// Keeps an object (the editor's gizmo) the same size on screen: its scale grows with its distance
/// from the camera, or with the orthographic size of an orthographic camera. The scale it had at
/// the first Start is the scale at distance 1 times factor's inverse.
/// </summary>
public class ScaleToCameraDistance : MonoBehaviour {
    public float factor = 0.1f;

    Vector3 baseScale;
    bool started;

    /// <summary>
    /// Also called directly to rescale at once, before the first frame.
    /// </summary>
    public void Start() {
        if (!started) {
            started = true;
            baseScale = transform.localScale;
        }
        rescale();
    }

    void LateUpdate() {
        rescale();
    }

    void rescale() {
        Camera cam = EditorCamera.SelfCam != null ? EditorCamera.SelfCam : Camera.main;
        if (cam == null)
            return;

        float distance = cam.orthographic ? cam.orthographicSize : Vector3.Distance(cam.transform.position, transform.position);
        transform.localScale = baseScale * (distance * factor);
    }
}

using UnityEngine;

/// <summary>
/// Switches the editor camera between perspective (3D editing) and orthographic (2D mode). The
/// orthographic view at zoom 1 frames what the perspective camera sees on a plane
/// referenceDistance ahead, which is where 2D mode puts the camera (z = -20 facing the z = 0
/// plane), so the switch does not jump. The change is spread over the given time: going
/// orthographic, the field of view first narrows or widens to the framing of the current zoom and
/// the projection flips at the end; going back, it flips at once and the field of view returns to
/// the camera's own.
/// </summary>
public class CameraSwitcher : MonoBehaviour {
    const float referenceDistance = 20f;

    Camera cam;
    float perspectiveFov;
    float zoom = 1f;

    bool blending;
    bool blendToOrtho;
    float blendTime;
    float blendElapsed;
    float blendFromFov;

    void Awake() {
        cam = GetComponent<Camera>();
        perspectiveFov = cam.fieldOfView;
    }

    /// <summary>
    /// Zoom scales the orthographic view: 2 shows twice the height, 0.5 half of it.
    /// </summary>
    public void setZoom(float newZoom) {
        zoom = Mathf.Max(newZoom, 0.001f);
        if (cam.orthographic && !blending)
            cam.orthographicSize = orthographicSize;
    }

    public void toOrtho(float time) {
        if (cam.orthographic && !blending)
            return;
        startBlend(true, time);
    }

    public void toPerspective(float time) {
        if (!cam.orthographic && !blending)
            return;
        if (cam.orthographic) {
            cam.orthographic = false;
            cam.fieldOfView = zoomedFov;
        }
        startBlend(false, time);
    }

    float orthographicSize {
        get { return referenceDistance * Mathf.Tan(perspectiveFov * 0.5f * Mathf.Deg2Rad) * zoom; }
    }

    /// <summary>
    /// The perspective field of view that shows the orthographic view's height at the reference
    /// distance.
    /// </summary>
    float zoomedFov {
        get { return 2f * Mathf.Atan(orthographicSize / referenceDistance) * Mathf.Rad2Deg; }
    }

    void startBlend(bool toOrthographic, float time) {
        blending = true;
        blendToOrtho = toOrthographic;
        blendTime = Mathf.Max(time, 0f);
        blendElapsed = 0f;
        blendFromFov = cam.fieldOfView;
        if (blendTime == 0f)
            finishBlend();
    }

    void finishBlend() {
        blending = false;
        if (blendToOrtho) {
            cam.fieldOfView = perspectiveFov;
            cam.orthographic = true;
            cam.orthographicSize = orthographicSize;
        } else {
            cam.fieldOfView = perspectiveFov;
        }
    }

    void Update() {
        if (!blending)
            return;
        // Unscaled time: the editor works while the game is paused.
        blendElapsed += Time.unscaledDeltaTime;
        if (blendElapsed >= blendTime) {
            finishBlend();
            return;
        }
        float t = blendElapsed / blendTime;
        float target = blendToOrtho ? zoomedFov : perspectiveFov;
        cam.fieldOfView = Mathf.Lerp(blendFromFov, target, t);
    }
}

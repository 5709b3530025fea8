// Stand-in for NGUI (the UI plug-in): UIPanel, the container that draws the widgets under it.
using UnityEngine;

public class UIPanel : UIRect {
    [SerializeField] float mAlpha = 1f;
    // The clip region: centre x, y and size in local units; a size of 0 means the whole screen.
    [SerializeField] Vector4 mClipRange = Vector4.zero;

    public override float alpha {
        get => mAlpha;
        set => mAlpha = Mathf.Clamp01(value);
    }

    // Bottom-left, top-left, top-right, bottom-right of the panel's area in world space.
    public Vector3[] worldCorners {
        get {
            float w = mClipRange.z > 0f ? mClipRange.z : Screen.width;
            float h = mClipRange.w > 0f ? mClipRange.w : Screen.height;
            float x0 = mClipRange.x - w * 0.5f, x1 = mClipRange.x + w * 0.5f;
            float y0 = mClipRange.y - h * 0.5f, y1 = mClipRange.y + h * 0.5f;
            Transform t = transform;
            return new[] {
                t.TransformPoint(x0, y0, 0f),
                t.TransformPoint(x0, y1, 0f),
                t.TransformPoint(x1, y1, 0f),
                t.TransformPoint(x1, y0, 0f)
            };
        }
    }
}

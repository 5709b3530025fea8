// Stand-in for the Unity engine: Camera (settings, Camera.main, perspective and orthographic projection) and its enums.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2, CustomAxis = 3 }

    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }

    public class Camera : Behaviour {
        // Cameras that have woken up and are not destroyed, in the order they woke.
        static readonly List<Camera> cameras = new List<Camera>();

        float? fixedAspect;

        private void Awake() {
            if (!cameras.Contains(this)) cameras.Add(this);
        }

        private void OnDestroy() {
            cameras.Remove(this);
        }

        // The first enabled camera on an active GameObject tagged "MainCamera".
        public static Camera main {
            get {
                foreach (Camera c in cameras) {
                    if (c != null && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        // Only set while a camera renders, which never happens here.
        public static Camera current { get { return null; } }

        public static Camera[] allCameras {
            get { return cameras.FindAll(c => c != null && c.isActiveAndEnabled).ToArray(); }
        }

        public static int allCamerasCount { get { return allCameras.Length; } }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.01960784f);
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public TransparencySortMode transparencySortMode { get; set; }
        public bool clearStencilAfterLightingPass { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }
        public int targetDisplay { get; set; }

        internal Shader replacementShader;
        internal string replacementTag;

        // The viewport rect in pixels of the target texture, or of the screen when there is none.
        public Rect pixelRect {
            get {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                float x0 = Mathf.Clamp01(r.x), y0 = Mathf.Clamp01(r.y);
                float x1 = Mathf.Clamp01(r.x + r.width), y1 = Mathf.Clamp01(r.y + r.height);
                return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
            }
            set {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        public int pixelWidth { get { return (int)Math.Round(pixelRect.width); } }
        public int pixelHeight { get { return (int)Math.Round(pixelRect.height); } }
        /// <summary>
        /// Unity scales this by the dynamic resolution factor; here it always equals pixelWidth,
        /// and scaledPixelHeight always equals pixelHeight.
        /// </summary>
        public int scaledPixelWidth { get { return pixelWidth; } }
        public int scaledPixelHeight { get { return pixelHeight; } }

        public float aspect {
            get {
                if (fixedAspect.HasValue) return fixedAspect.Value;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { fixedAspect = value; }
        }

        public void ResetAspect() { fixedAspect = null; }

        // Camera space: x right, y up, z forward along the view axis (the transform's scale is ignored).
        Vector3 ToCameraSpace(Vector3 world) {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        Vector3 FromCameraSpace(Vector3 local) {
            return transform.position + transform.rotation * local;
        }

        // Half the view's height and width at distance z along the view axis.
        void HalfExtents(float z, out float halfWidth, out float halfHeight) {
            halfHeight = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            halfWidth = halfHeight * aspect;
        }

        // Viewport (0..1 over the camera's rect) plus z = distance along the view axis.
        public Vector3 WorldToViewportPoint(Vector3 position) {
            Vector3 c = ToCameraSpace(position);
            HalfExtents(orthographic ? 1f : c.z, out float hw, out float hh);
            float x = hw != 0f ? c.x / hw : 0f;
            float y = hh != 0f ? c.y / hh : 0f;
            return new Vector3(x * 0.5f + 0.5f, y * 0.5f + 0.5f, c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position) {
            HalfExtents(position.z, out float hw, out float hh);
            Vector3 c = new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z);
            return FromCameraSpace(c);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        // The ray starts on the near clip plane; perspective rays leave the camera position,
        // orthographic ones run along the view axis.
        public Ray ViewportPointToRay(Vector3 position) {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
            return new Ray(origin, direction.normalized);
        }

        public Ray ScreenPointToRay(Vector3 position) {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        /// <summary>
        /// Unity renders the camera into its target texture or onto the screen here; this stub
        /// draws nothing, so targetTexture keeps whatever pixels it had.
        /// </summary>
        public void Render() { }
        /// <summary>
        /// Unity renders once with the given replacement shader; this stub draws nothing and,
        /// unlike SetReplacementShader, records neither argument.
        /// </summary>
        public void RenderWithShader(Shader shader, string replacementTag) { }
        /// <summary>
        /// Only stores the shader and tag in replacementShader and replacementTag. Since Render
        /// draws nothing here, they change no output, whereas in Unity later renders of this camera
        /// use the replacement.
        /// </summary>
        public void SetReplacementShader(Shader shader, string replacementTag) {
            replacementShader = shader;
            this.replacementTag = replacementTag;
        }
        public void ResetReplacementShader() {
            replacementShader = null;
            replacementTag = null;
        }

        public void CopyFrom(Camera other) {
            fieldOfView = other.fieldOfView;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            rect = other.rect;
            cullingMask = other.cullingMask;
            eventMask = other.eventMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            depth = other.depth;
            targetTexture = other.targetTexture;
            depthTextureMode = other.depthTextureMode;
            allowHDR = other.allowHDR;
            allowMSAA = other.allowMSAA;
            useOcclusionCulling = other.useOcclusionCulling;
            transparencySortMode = other.transparencySortMode;
            renderingPath = other.renderingPath;
            layerCullDistances = (float[])other.layerCullDistances.Clone();
            fixedAspect = other.fixedAspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }
    }
}

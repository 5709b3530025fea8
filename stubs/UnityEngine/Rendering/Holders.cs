// Stand-in for the Unity engine: Light, Projector, TextMesh, Font, RenderSettings, Graphics/GL/Gizmos, Canvas, UI text and post-processing holders.
using System;

namespace UnityEngine {

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public class Light : Behaviour {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public float shadowStrength { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
        public float bounceIntensity { get; set; } = 1f;
    }

    public class Projector : Behaviour {
        public Material material { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 10f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.1f;
        public float farClipPlane { get; set; } = 100f;
        public float aspectRatio { get; set; } = 1f;
        public int ignoreLayers { get; set; }
    }

    public class Font : Object {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        /// <summary>
        /// This is always 16, whatever the font, while Unity reports the font's own default size.
        /// </summary>
        public int fontSize { get { return 16; } }
    }

    public class TextMesh : Component {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
        public Font font { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
        public float offsetZ { get; set; }
    }

    public sealed class RenderSettings : Object {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        // In Unity ambientLight is another name for ambientSkyColor.
        public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f, 1f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f, 1f);
        public static float ambientIntensity { get; set; } = 1f;
        public static float reflectionIntensity { get; set; } = 1f;
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
    }

    // Drawing does nothing without a GPU, except DrawTexture into a render texture. Copies between
    // textures are real, so pixels written into a texture (or render texture) can be read back afterwards.
    public static class Graphics {
        public static void Blit(Texture source, RenderTexture dest) {
            // Unity blits to the screen when dest is null and leaves dest as RenderTexture.active
            // afterwards. This stub does nothing for a null dest and never changes
            // RenderTexture.active.
            if (dest != null) dest.CopyPixelsFrom(source);
        }

        // The material's shader is not run; the source is copied as it is.
        public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest); }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { Blit(source, dest); }

        public static void CopyTexture(Texture src, Texture dst) {
            if (dst != null) dst.CopyPixelsFrom(src);
        }

        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }

        // Into RenderTexture.active only: the rect, in the coordinates of GL's pixel matrix, covers the
        // texture stretched (nearest pixel), blended over the target by its alpha; the material's shader is not run.
        public static void DrawTexture(Rect screenRect, Texture texture) { DrawTexture(screenRect, texture, null); }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat, int pass) { DrawTexture(screenRect, texture, mat); }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) {
            RenderTexture rt = RenderTexture.active;
            if (rt == null || texture == null) return;
            Rect p = GL.pixelRect;   // x, y: left, bottom; width, height: right - left, top - bottom
            float sx = rt.width / p.width, sy = rt.height / p.height;
            float x0 = (screenRect.x - p.x) * sx, y0 = (screenRect.y - p.y) * sy, w = screenRect.width * sx, h = screenRect.height * sy;
            Color[] dst = rt.WritablePixels();
            for (int y = Math.Max(0, (int)Math.Ceiling(y0 - 0.5f)); y < rt.height && y + 0.5f < y0 + h; y++)
                for (int x = Math.Max(0, (int)Math.Ceiling(x0 - 0.5f)); x < rt.width && x + 0.5f < x0 + w; x++) {
                    Color c = texture.ReadPixel((int)((x + 0.5f - x0) / w * texture.width), (int)((y + 0.5f - y0) / h * texture.height));
                    dst[y * rt.width + x] = Color.Lerp(dst[y * rt.width + x], c, c.a);
                }
        }

        /// <summary>
        /// Unity queues the mesh to be drawn this frame; every DrawMesh and DrawMeshNow overload
        /// here does nothing.
        /// </summary>
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }

        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex) { }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
    }

    public static class GL {
        public const int TRIANGLES = 4;
        public const int TRIANGLE_STRIP = 5;
        public const int QUADS = 7;
        public const int LINES = 1;
        public const int LINE_STRIP = 2;

        // The pixel matrix kept as the rect it maps onto the target (only Graphics.DrawTexture reads it).
        internal static Rect pixelRect = new Rect(0f, 0f, Screen.width, Screen.height);
        static readonly System.Collections.Generic.Stack<Rect> saved = new();

        public static void PushMatrix() { saved.Push(pixelRect); }
        public static void PopMatrix() { pixelRect = saved.Pop(); }
        /// <summary>
        /// Unlike in Unity, LoadOrtho, LoadIdentity, MultMatrix and the parameterless
        /// LoadPixelMatrix leave pixelRect as it was. A following Graphics.DrawTexture therefore
        /// still maps through the last LoadPixelMatrix(left, right, bottom, top) or PopMatrix.
        /// </summary>
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void LoadPixelMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { pixelRect = new Rect(left, bottom, right - left, top - bottom); }
        public static void MultMatrix(Matrix4x4 m) { }
        /// <summary>
        /// Begin, Vertex, Vertex3, TexCoord2, Color, End and Flush draw nothing, whereas Unity
        /// draws immediate-mode primitives into the active target.
        /// </summary>
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void TexCoord2(float x, float y) { }
        public static void Color(Color c) { }
        public static void Flush() { }

        // Clearing the colour of the active render texture really fills its pixels.
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { Clear(clearDepth, clearColor, backgroundColor, 1f); }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) {
            if (clearColor && RenderTexture.active != null) RenderTexture.active.Fill(backgroundColor);
        }
    }

    public static class Gizmos {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        /// <summary>
        /// The Gizmos draw calls do nothing here, where Unity draws them in the Scene view; color
        /// and matrix are only stored.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    public sealed class Canvas : Behaviour {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float planeDistance { get; set; } = 100f;
    }
}

namespace UnityEngine.EventSystems {
    public abstract class UIBehaviour : MonoBehaviour {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.UI {
    public abstract class Graphic : UnityEngine.EventSystems.UIBehaviour {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
    }

    public abstract class MaskableGraphic : Graphic {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public bool supportRichText { get; set; } = true;
        public float lineSpacing { get; set; } = 1f;
    }

    public class CanvasScaler : UnityEngine.EventSystems.UIBehaviour {
        public float scaleFactor { get; set; } = 1f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float referencePixelsPerUnit { get; set; } = 100f;

        // Unity recomputes the canvas scale here each frame; the holder just applies scaleFactor to a Canvas on the same object.
        protected virtual void Handle() {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas != null) canvas.scaleFactor = scaleFactor;
        }
    }
}

namespace UnityEngine.Rendering.PostProcessing {
    public sealed class PostProcessLayer : MonoBehaviour {
        public Transform volumeTrigger;
        public LayerMask volumeLayer;
    }

    public sealed class PostProcessVolume : MonoBehaviour {
        public bool isGlobal;
        public float weight = 1f;
        public float priority;
        public float blendDistance;
    }
}

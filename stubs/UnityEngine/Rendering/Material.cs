// Stand-in for the Unity engine: Material (property tables keyed by Shader.PropertyToID) and Shader (names, ids, globals).
using System.Collections.Generic;
using System.Collections.Immutable;

namespace UnityEngine {

    public class Shader : Object {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();
        static readonly HashSet<string> globalKeywords = new HashSet<string>();

        internal Shader() { }

        // Unity returns null for a shader that is not in the build; here every name exists.
        public static Shader Find(string name) {
            if (!found.TryGetValue(name, out Shader shader) || shader == null) {
                shader = new Shader();
                shader.name = name;
                found[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name) {
            if (!ids.TryGetValue(name, out int id)) {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }

        /// <summary>
        /// This is always true, where Unity reports whether the shader can run on the current
        /// graphics hardware.
        /// </summary>
        public bool isSupported { get { return true; } }
        /// <summary>
        /// This can be set here, while Unity's Shader.renderQueue is read-only and comes from the
        /// shader source. Material.renderQueue falls back to this value when no queue of its own
        /// was set.
        /// </summary>
        public int renderQueue { get; set; } = 2000;
        public int maximumLOD { get; set; } = -1;
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static void WarmupAllShaders() { }

        public static void SetGlobalFloat(string name, float value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int id, float value) { globals[id] = value; }
        public static void SetGlobalInt(string name, int value) { globals[PropertyToID(name)] = (float)value; }
        public static void SetGlobalInt(int id, int value) { globals[id] = (float)value; }
        public static void SetGlobalColor(string name, Color value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalColor(int id, Color value) { globals[id] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalVector(int id, Vector4 value) { globals[id] = value; }
        public static void SetGlobalTexture(string name, Texture value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalTexture(int id, Texture value) { globals[id] = value; }
        public static void SetGlobalMatrix(string name, Matrix4x4 value) { globals[PropertyToID(name)] = value; }
        public static void SetGlobalMatrix(int id, Matrix4x4 value) { globals[id] = value; }

        public static float GetGlobalFloat(string name) { return Global<float>(PropertyToID(name)); }
        public static int GetGlobalInt(string name) { return (int)Global<float>(PropertyToID(name)); }
        public static Color GetGlobalColor(string name) { return Global<Color>(PropertyToID(name)); }
        public static Vector4 GetGlobalVector(string name) { return Global<Vector4>(PropertyToID(name)); }
        public static Texture GetGlobalTexture(string name) { return Global<Texture>(PropertyToID(name)); }
        public static Matrix4x4 GetGlobalMatrix(string name) { return Global<Matrix4x4>(PropertyToID(name)); }

        static T Global<T>(int id) {
            return globals.TryGetValue(id, out object v) && v is T t ? t : default(T);
        }

        public static void EnableKeyword(string keyword) { globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { globalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return globalKeywords.Contains(keyword); }
    }

    public class Material : Object {
        // The tables are immutable and replaced on every write, so a member-wise clone of a
        // material (Instantiate) never shares later changes with its original.
        ImmutableDictionary<int, object> props = ImmutableDictionary<int, object>.Empty;
        ImmutableDictionary<int, Vector4> textureST = ImmutableDictionary<int, Vector4>.Empty;
        ImmutableHashSet<string> keywords = ImmutableHashSet<string>.Empty;
        int queue = -1;

        // The renderer that made this material as its own instance (Renderer.material).
        internal Renderer instanceOwner;

        static readonly int colorId = Shader.PropertyToID("_Color");
        static readonly int mainTexId = Shader.PropertyToID("_MainTex");

        // Placeholder for Resources (Unity has no public parameterless constructor).
        internal Material() { shader = Shader.Find("Standard"); }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source) {
            CopyFrom(source);
            name = source.name;
        }

        void CopyFrom(Material source) {
            shader = source.shader;
            props = source.props;
            textureST = source.textureST;
            keywords = source.keywords;
            queue = source.queue;
        }

        internal Material MakeInstance(Renderer owner) {
            Material copy = new Material(this);
            copy.name = name + " (Instance)";
            copy.instanceOwner = owner;
            return copy;
        }

        public Shader shader { get; set; }

        public int renderQueue {
            get { return queue >= 0 ? queue : (shader != null ? shader.renderQueue : 2000); }
            set { queue = value; }
        }

        public string[] shaderKeywords {
            get { return System.Linq.Enumerable.ToArray(keywords); }
            set { keywords = ImmutableHashSet.CreateRange(value ?? new string[0]); }
        }

        /// <summary>
        /// This is always 1, where Unity returns the number of passes in the material's shader.
        /// </summary>
        public int passCount { get { return 1; } }

        public Color color { get { return GetColor(colorId); } set { SetColor(colorId, value); } }
        public Texture mainTexture { get { return GetTexture(mainTexId); } set { SetTexture(mainTexId, value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset(mainTexId); } set { SetTextureOffset(mainTexId, value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale(mainTexId); } set { SetTextureScale(mainTexId, value); } }

        void Set(int id, object value) { props = props.SetItem(id, value); }

        T Get<T>(int id, T fallback) {
            return props.TryGetValue(id, out object v) && v is T t ? t : fallback;
        }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        // Without shader sources only the properties written to this material are known.
        public bool HasProperty(int id) { return props.ContainsKey(id) || textureST.ContainsKey(id); }

        public void SetColor(string name, Color value) { Set(Shader.PropertyToID(name), value); }
        public void SetColor(int id, Color value) { Set(id, value); }
        public void SetFloat(string name, float value) { Set(Shader.PropertyToID(name), value); }
        public void SetFloat(int id, float value) { Set(id, value); }
        public void SetInt(string name, int value) { Set(Shader.PropertyToID(name), (float)value); }
        public void SetInt(int id, int value) { Set(id, (float)value); }
        public void SetVector(string name, Vector4 value) { Set(Shader.PropertyToID(name), value); }
        public void SetVector(int id, Vector4 value) { Set(id, value); }
        public void SetMatrix(string name, Matrix4x4 value) { Set(Shader.PropertyToID(name), value); }
        public void SetMatrix(int id, Matrix4x4 value) { Set(id, value); }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int id, Texture value) { Set(id, new TextureSlot { texture = value }); }

        // An unset colour reads as white, the default of Unity's common shaders.
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int id) { return Get(id, Color.white); }
        public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }
        public float GetFloat(int id) { return Get(id, 0f); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int id) { return (int)GetFloat(id); }
        public Vector4 GetVector(string name) { return Get(Shader.PropertyToID(name), Vector4.zero); }
        public Vector4 GetVector(int id) { return Get(id, Vector4.zero); }
        public Matrix4x4 GetMatrix(string name) { return Get(Shader.PropertyToID(name), Matrix4x4.identity); }
        public Matrix4x4 GetMatrix(int id) { return Get(id, Matrix4x4.identity); }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int id) { return Get<TextureSlot>(id, null)?.texture; }

        // Offset and scale live together as (scale.x, scale.y, offset.x, offset.y), as in Unity's _ST vectors.
        Vector4 ST(int id) { return textureST.TryGetValue(id, out Vector4 v) ? v : new Vector4(1f, 1f, 0f, 0f); }

        public Vector2 GetTextureOffset(string name) { return GetTextureOffset(Shader.PropertyToID(name)); }
        public Vector2 GetTextureOffset(int id) { Vector4 st = ST(id); return new Vector2(st.z, st.w); }
        public Vector2 GetTextureScale(string name) { return GetTextureScale(Shader.PropertyToID(name)); }
        public Vector2 GetTextureScale(int id) { Vector4 st = ST(id); return new Vector2(st.x, st.y); }

        public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
        public void SetTextureOffset(int id, Vector2 value) {
            Vector4 st = ST(id);
            textureST = textureST.SetItem(id, new Vector4(st.x, st.y, value.x, value.y));
        }
        public void SetTextureScale(string name, Vector2 value) { SetTextureScale(Shader.PropertyToID(name), value); }
        public void SetTextureScale(int id, Vector2 value) {
            Vector4 st = ST(id);
            textureST = textureST.SetItem(id, new Vector4(value.x, value.y, st.z, st.w));
        }

        public void EnableKeyword(string keyword) { keywords = keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords = keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }

        public void CopyPropertiesFromMaterial(Material source) {
            props = source.props;
            textureST = source.textureST;
            keywords = source.keywords;
        }

        /// <summary>
        /// Does nothing and always returns true. Unity activates the pass for the GL calls that
        /// follow and can return false when the pass should not render.
        /// </summary>
        public bool SetPass(int pass) { return true; }

        // A texture property set to null still counts as set (HasProperty), so it is boxed in a slot.
        sealed class TextureSlot {
            public Texture texture;
        }
    }
}

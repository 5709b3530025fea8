// Stand-in for the Unity engine: Renderer and its kinds (mesh, skinned, particle, line, sprite) and MeshFilter.
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering {
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine {

    public enum MotionVectorGenerationMode { Camera = 0, Object = 1, ForceNoMotion = 2 }

    public class Renderer : Component {
        // Replaced on every write, never changed in place.
        Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Follows only enabled and the active state in this stub; in Unity it is true only while
        /// some camera actually renders this renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; } = MotionVectorGenerationMode.Object;
        public int sortingOrder { get; set; }
        /// <summary>
        /// sortingLayerID and sortingLayerName are stored separately in this stub; in Unity,
        /// setting either one also changes the other.
        /// </summary>
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        public Material sharedMaterial {
            get { return mats.Length > 0 ? mats[0] : null; }
            set {
                Material[] m = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
                m[0] = value;
                mats = m;
            }
        }

        public Material[] sharedMaterials {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        // As in Unity, the first read gives this renderer its own copy of the shared material
        // ("name (Instance)"); later reads return that copy until another material is assigned.
        public Material material {
            get {
                if (mats.Length == 0 || mats[0] == null || ReferenceEquals(mats[0].instanceOwner, this)) return sharedMaterial;
                Material[] m = (Material[])mats.Clone();
                m[0] = m[0].MakeInstance(this);
                mats = m;
                return m[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials {
            get {
                Material[] m = (Material[])mats.Clone();
                for (int i = 0; i < m.Length; i++) {
                    if (m[i] != null && !ReferenceEquals(m[i].instanceOwner, this)) m[i] = m[i].MakeInstance(this);
                }
                mats = m;
                return (Material[])m.Clone();
            }
            set { sharedMaterials = value; }
        }

        // The bounds in the renderer's own space, or null when it has no geometry.
        internal virtual Bounds? LocalBounds {
            get {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                return mesh != null ? mesh.bounds : (Bounds?)null;
            }
        }

        // The world-space box around the local bounds' eight corners; a renderer without
        // geometry gives a zero-size box at its position.
        public Bounds bounds {
            get {
                Transform t = transform;
                Bounds? localOrNone = LocalBounds;
                if (localOrNone == null) return new Bounds(t.position, Vector3.zero);
                Bounds local = localOrNone.Value;
                Vector3 c = local.center, e = local.extents;
                Vector3 min = Vector3.zero, max = Vector3.zero;
                for (int i = 0; i < 8; i++) {
                    Vector3 corner = new Vector3(c.x + ((i & 1) == 0 ? -e.x : e.x), c.y + ((i & 2) == 0 ? -e.y : e.y), c.z + ((i & 4) == 0 ? -e.z : e.z));
                    Vector3 w = t.TransformPoint(corner);
                    if (i == 0) { min = w; max = w; continue; }
                    min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                    max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshRenderer : Renderer {
        public Mesh additionalVertexStreams { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; }

        internal override Bounds? LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : (Bounds?)null; } }

        // Without animation the baked mesh is the mesh in its rest pose.
        public void BakeMesh(Mesh mesh) {
            if (sharedMesh != null) MeshFilter.CopyMesh(sharedMesh, mesh);
            else mesh.Clear();
        }
    }

    public class ParticleSystemRenderer : Renderer {
        public Mesh mesh { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public Material trailMaterial { get; set; }
    }

    public class LineRenderer : Renderer {
        Vector3[] points = new Vector3[0];

        public int positionCount {
            get { return points.Length; }
            set { Vector3[] p = new Vector3[Math.Max(0, value)]; Array.Copy(points, p, Math.Min(points.Length, p.Length)); points = p; }
        }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPositions(Vector3[] positions) { positionCount = positions.Length; Array.Copy(positions, points, positions.Length); }
        public int GetPositions(Vector3[] positions) {
            int n = Math.Min(positions.Length, points.Length);
            Array.Copy(points, positions, n);
            return n;
        }

        /// <summary>
        /// A line always counts as having no geometry in this stub, so bounds is a zero-size box at
        /// the transform's position; Unity fits the bounds around the line's points.
        /// </summary>
        internal override Bounds? LocalBounds { get { return null; } }
    }

    public class SpriteRenderer : Renderer {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        internal override Bounds? LocalBounds { get { return sprite != null ? sprite.bounds : (Bounds?)null; } }
    }

    public class MeshFilter : Component {
        public Mesh sharedMesh { get; set; }

        // As in Unity, the first read gives this filter its own copy of the shared mesh (or a new
        // empty mesh when there is none); a mesh assigned here counts as the filter's own.
        public Mesh mesh {
            get {
                Mesh m = sharedMesh;
                if (m != null && ReferenceEquals(m.instanceOwner, this)) return m;
                Mesh copy = new Mesh();
                if (m != null) {
                    CopyMesh(m, copy);
                    copy.name = m.name + " Instance";
                }
                copy.instanceOwner = this;
                sharedMesh = copy;
                return copy;
            }
            set {
                if (value != null) value.instanceOwner = this;
                sharedMesh = value;
            }
        }

        internal static void CopyMesh(Mesh from, Mesh to) {
            to.Clear();
            to.vertices = from.vertices;
            to.normals = from.normals;
            to.tangents = from.tangents;
            to.uv = from.uv;
            to.uv2 = from.uv2;
            to.uv3 = from.uv3;
            to.uv4 = from.uv4;
            to.colors = from.colors;
            to.subMeshCount = from.subMeshCount;
            for (int s = 0; s < from.subMeshCount; s++) {
                to.SetIndices(from.GetIndices(s), from.GetTopology(s), s, false);
            }
            to.bounds = from.bounds;
        }
    }
}

// Stand-in for the Unity engine: Collider and its Box/Sphere/Capsule/Mesh kinds, plus the Collider2D type.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    // Components in the scene, kept in the order they were awakened so queries repeat exactly.
    internal sealed class PhysicsRegistry<T> where T : class {
        /// <summary>
        /// Colliders join a static registry when awakened and leave it only when destroyed, so
        /// disabled or inactive ones stay listed and the queries must filter them. GetShape hands
        /// back a cached PhysicsShape and world box, rebuilding them through the subclass's
        /// ComputeShape only when the snapshot of the parent chain, or a subclass's inputs check,
        /// no longer matches.
        /// </summary>
        private readonly HashSet<T> set = new HashSet<T>(ReferenceEqualityComparer.Instance);
        public readonly List<T> items = new List<T>();

        public void Add(T item) { if (set.Add(item)) items.Add(item); }
        public void Remove(T item) { if (set.Remove(item)) items.Remove(item); }
    }

    public class Collider : Component {
        internal static readonly PhysicsRegistry<Collider> all = new PhysicsRegistry<Collider>();

        private bool m_Enabled = true;
        private bool m_IsTrigger;

        // Collider is a Component, not a Behaviour, so it carries its own enabled flag.
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody {
            get {
                for (Transform t = transform; t != null; t = t.parent) {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        // World-space AABB; empty when the collider is disabled or its object inactive (as Unity).
        public Bounds bounds {
            get {
                PhysicsShape shape;
                Vector3 min, max;
                if (!IsLive || !GetShape(out shape, out min, out max)) return new Bounds(Vector3.zero, Vector3.zero);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal bool IsLive { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

        // The world shape is cached with the local pose of every transform up the hierarchy; it is computed
        // again when any of them (or the parenting, or a shape setting) has changed.
        private struct PoseLink {
            public Transform t;
            public Vector3 position, scale;
            public Quaternion rotation;
        }

        [NonSerialized] private PoseLink[] m_Chain;
        [NonSerialized] private int m_ChainLength;
        [NonSerialized] private bool m_Cached;
        [NonSerialized] private PhysicsShape m_Shape;
        [NonSerialized] private Vector3 m_Min, m_Max;

        internal bool GetShape(out PhysicsShape shape, out Vector3 min, out Vector3 max) {
            if (!m_Cached || !ChainUnchanged() || !InputsUnchanged()) {
                m_Cached = false;
                if (!ComputeShape(out m_Shape)) {
                    shape = m_Shape;
                    min = max = Vector3.zero;
                    return false;
                }
                m_Shape.GetAabb(out m_Min, out m_Max);
                TakeSnapshot();
                m_Cached = true;
            }
            shape = m_Shape;
            min = m_Min;
            max = m_Max;
            return true;
        }

        internal void Invalidate() { m_Cached = false; }

        private bool ChainUnchanged() {
            int i = 0;
            for (Transform t = transform; t != null; t = t.parent, i++) {
                if (i == m_ChainLength) return false;
                PoseLink link = m_Chain[i];
                if (!ReferenceEquals(link.t, t) || !link.position.Equals(t.localPosition)
                    || !link.rotation.Equals(t.localRotation) || !link.scale.Equals(t.localScale)) return false;
            }
            return i == m_ChainLength;
        }

        private void TakeSnapshot() {
            int n = 0;
            for (Transform t = transform; t != null; t = t.parent) {
                if (m_Chain == null || n == m_Chain.Length) Array.Resize(ref m_Chain, n + 4);
                m_Chain[n++] = new PoseLink { t = t, position = t.localPosition, rotation = t.localRotation, scale = t.localScale };
            }
            m_ChainLength = n;
        }

        internal virtual bool InputsUnchanged() { return true; }

        internal virtual bool ComputeShape(out PhysicsShape shape) {
            shape = default(PhysicsShape);
            return false;
        }

        internal virtual void OnColliderAwake() { }

        // Engine messages dispatched by the core to every component.
        internal void Awake() {
            OnColliderAwake();
            all.Add(this);
        }

        internal void OnDestroy() {
            all.Remove(this);
        }
    }

    public class BoxCollider : Collider {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;
        private bool m_ShapeSet;

        public Vector3 center { get { return m_Center; } set { m_Center = value; m_ShapeSet = true; Invalidate(); } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; m_ShapeSet = true; Invalidate(); } }

        // A box added at run time fits itself to the object's mesh, as in Unity.
        internal override void OnColliderAwake() {
            if (m_ShapeSet) return;
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null) return;
            Bounds b = filter.sharedMesh.bounds;
            m_Center = b.center;
            m_Size = b.size;
            Invalidate();
        }

        internal override bool ComputeShape(out PhysicsShape shape) {
            shape = PhysicsShape.FromBox(transform, m_Center, m_Size);
            return true;
        }
    }

    public class SphereCollider : Collider {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; Invalidate(); } }
        public float radius { get { return m_Radius; } set { m_Radius = value; Invalidate(); } }

        internal override bool ComputeShape(out PhysicsShape shape) {
            Vector3 c, s;
            Quaternion rot;
            PhysicsShape.WorldPose(transform, m_Center, out c, out rot, out s);
            s = PhysicsShape.Abs(s);
            shape = PhysicsShape.Capsule(c, c, m_Radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)));
            return true;
        }
    }

    public class CapsuleCollider : Collider {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;
        private float m_Height = 2f;
        private int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; Invalidate(); } }
        public float radius { get { return m_Radius; } set { m_Radius = value; Invalidate(); } }
        public float height { get { return m_Height; } set { m_Height = value; Invalidate(); } }
        // 0 = X, 1 = Y, 2 = Z (local axis).
        public int direction { get { return m_Direction; } set { m_Direction = value; Invalidate(); } }

        internal override bool ComputeShape(out PhysicsShape shape) {
            Vector3 c, s;
            Quaternion rot;
            PhysicsShape.WorldPose(transform, m_Center, out c, out rot, out s);
            s = PhysicsShape.Abs(s);
            Vector3 axis;
            float axisScale, radiusScale;
            if (m_Direction == 0) { axis = Vector3.right; axisScale = s.x; radiusScale = Mathf.Max(s.y, s.z); }
            else if (m_Direction == 2) { axis = Vector3.forward; axisScale = s.z; radiusScale = Mathf.Max(s.x, s.y); }
            else { axis = Vector3.up; axisScale = s.y; radiusScale = Mathf.Max(s.x, s.z); }
            float r = m_Radius * radiusScale;
            float halfSegment = Mathf.Max(0f, m_Height * axisScale * 0.5f - r);
            Vector3 dir = rot * axis;
            shape = PhysicsShape.Capsule(c - dir * halfSegment, c + dir * halfSegment, r);
            return true;
        }
    }

    // The mesh is approximated by its bounds, as an oriented box.
    public class MeshCollider : Collider {
        private Mesh m_SharedMesh;
        private bool m_MeshSet;
        private bool m_Convex;

        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; m_MeshSet = true; Invalidate(); } }
        /// <summary>
        /// The flag is only stored; the shape stays the mesh's oriented bounding box either way,
        /// whereas Unity switches between the triangle mesh and a convex hull.
        /// </summary>
        public bool convex { get { return m_Convex; } set { m_Convex = value; } }

        // Added at run time it takes the mesh of the object's MeshFilter, as in Unity.
        internal override void OnColliderAwake() {
            if (m_MeshSet) return;
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null) m_SharedMesh = filter.sharedMesh;
            Invalidate();
        }

        [NonSerialized] private Bounds m_ShapeBounds;

        internal override bool InputsUnchanged() { return m_SharedMesh != null && m_SharedMesh.bounds.Equals(m_ShapeBounds); }

        internal override bool ComputeShape(out PhysicsShape shape) {
            if (m_SharedMesh == null) {
                shape = default(PhysicsShape);
                return false;
            }
            Bounds b = m_ShapeBounds = m_SharedMesh.bounds;
            shape = PhysicsShape.FromBox(transform, b.center, b.size);
            return true;
        }
    }

    // Only referenced as a type: the game has no 2-D colliders.
    public class Collider2D : Behaviour {
    }
}

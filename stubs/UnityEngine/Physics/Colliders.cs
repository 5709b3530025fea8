// Stand-in for the Unity engine: Collider and its Box/Sphere/Capsule/Mesh kinds, plus the Collider2D type.
using System.Collections.Generic;

namespace UnityEngine {
    // Components in the scene, kept in the order they were awakened so queries repeat exactly.
    internal sealed class PhysicsRegistry<T> where T : class {
        private readonly HashSet<T> set = new HashSet<T>(ReferenceEqualityComparer.Instance);
        public readonly List<T> items = new List<T>();

        public void Add(T item) { if (set.Add(item)) items.Add(item); }
        public void Remove(T item) { if (set.Remove(item)) items.Remove(item); }
        public void Clear() { set.Clear(); items.Clear(); }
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
                if (!IsLive || !GetShape(out shape)) return new Bounds(Vector3.zero, Vector3.zero);
                Vector3 min, max;
                shape.GetAabb(out min, out max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal bool IsLive { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

        internal virtual bool GetShape(out PhysicsShape shape) {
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

        public Vector3 center { get { return m_Center; } set { m_Center = value; m_ShapeSet = true; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; m_ShapeSet = true; } }

        // A box added at run time fits itself to the object's mesh, as in Unity.
        internal override void OnColliderAwake() {
            if (m_ShapeSet) return;
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null) return;
            Bounds b = filter.sharedMesh.bounds;
            m_Center = b.center;
            m_Size = b.size;
        }

        internal override bool GetShape(out PhysicsShape shape) {
            shape = PhysicsShape.FromBox(transform, m_Center, m_Size);
            return true;
        }
    }

    public class SphereCollider : Collider {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override bool GetShape(out PhysicsShape shape) {
            Transform t = transform;
            Vector3 s = PhysicsShape.Abs(t.lossyScale);
            Vector3 c = t.TransformPoint(m_Center);
            shape = PhysicsShape.Capsule(c, c, m_Radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)));
            return true;
        }
    }

    public class CapsuleCollider : Collider {
        private Vector3 m_Center = Vector3.zero;
        private float m_Radius = 0.5f;
        private float m_Height = 2f;
        private int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        // 0 = X, 1 = Y, 2 = Z (local axis).
        public int direction { get { return m_Direction; } set { m_Direction = value; } }

        internal override bool GetShape(out PhysicsShape shape) {
            Transform t = transform;
            Vector3 s = PhysicsShape.Abs(t.lossyScale);
            Vector3 axis;
            float axisScale, radiusScale;
            if (m_Direction == 0) { axis = Vector3.right; axisScale = s.x; radiusScale = Mathf.Max(s.y, s.z); }
            else if (m_Direction == 2) { axis = Vector3.forward; axisScale = s.z; radiusScale = Mathf.Max(s.x, s.y); }
            else { axis = Vector3.up; axisScale = s.y; radiusScale = Mathf.Max(s.x, s.z); }
            float r = m_Radius * radiusScale;
            float halfSegment = Mathf.Max(0f, m_Height * axisScale * 0.5f - r);
            Vector3 c = t.TransformPoint(m_Center);
            Vector3 dir = t.rotation * axis;
            shape = PhysicsShape.Capsule(c - dir * halfSegment, c + dir * halfSegment, r);
            return true;
        }
    }

    // The mesh is approximated by its bounds, as an oriented box.
    public class MeshCollider : Collider {
        private Mesh m_SharedMesh;
        private bool m_MeshSet;
        private bool m_Convex;

        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; m_MeshSet = true; } }
        public bool convex { get { return m_Convex; } set { m_Convex = value; } }

        // Added at run time it takes the mesh of the object's MeshFilter, as in Unity.
        internal override void OnColliderAwake() {
            if (m_MeshSet) return;
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null) m_SharedMesh = filter.sharedMesh;
        }

        internal override bool GetShape(out PhysicsShape shape) {
            if (m_SharedMesh == null) {
                shape = default(PhysicsShape);
                return false;
            }
            Bounds b = m_SharedMesh.bounds;
            shape = PhysicsShape.FromBox(transform, b.center, b.size);
            return true;
        }
    }

    // Only referenced as a type: the game has no 2-D colliders.
    public class Collider2D : Behaviour {
    }
}

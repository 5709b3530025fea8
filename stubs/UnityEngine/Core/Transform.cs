// Stand-in for the Unity engine: Transform (hierarchy, local/world position, rotation and scale, space conversions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        // hasChanged: a change to this transform or any ancestor after the flag was last cleared.
        static long clock;
        long changedAt = ++clock, clearedAt;

        internal Transform() { }

        void Changed() { changedAt = ++clock; }

        public bool hasChanged {
            get {
                for (Transform t = this; t != null; t = t.parentTransform)
                    if (t.changedAt > clearedAt)
                        return true;
                return false;
            }
            set {
                if (value)
                    Changed();
                else
                    clearedAt = ++clock;
            }
        }

        // ---- local values ----

        public Vector3 localPosition {
            get => localPos;
            set { localPos = value; Changed(); }
        }

        public Quaternion localRotation {
            get => localRot;
            set { localRot = Normalized(value); Changed(); }
        }

        public Vector3 localScale {
            get => localScl;
            set { localScl = value; Changed(); }
        }

        public Vector3 localEulerAngles {
            get => localRot.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        // ---- world values (world = parent.localToWorld * local) ----

        public Vector3 position {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// The local scales are multiplied axis by axis here, with every rotation ignored. Unity
        /// takes the scale from the world matrix, so the two results differ when a rotated
        /// transform sits under a parent with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale {
            get {
                Vector3 s = localScl;
                for (Transform p = parentTransform; p != null; p = p.parentTransform)
                    s = Mul(s, p.localScl);
                return s;
            }
        }

        public Vector3 forward {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        public Vector3 up {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) {
            this.position = position;
            this.rotation = rotation;
        }

        public Matrix4x4 localToWorldMatrix => Columns(TransformVector(Vector3.right), TransformVector(Vector3.up),
            TransformVector(Vector3.forward), position);

        public Matrix4x4 worldToLocalMatrix => Columns(InverseTransformVector(Vector3.right), InverseTransformVector(Vector3.up),
            InverseTransformVector(Vector3.forward), InverseTransformPoint(Vector3.zero));

        static Matrix4x4 Columns(Vector3 c0, Vector3 c1, Vector3 c2, Vector3 c3) {
            var m = Matrix4x4.identity;
            m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z;
            m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z;
            m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
            m.m03 = c3.x; m.m13 = c3.y; m.m23 = c3.z;
            return m;
        }

        // ---- space conversions ----

        public Vector3 TransformPoint(Vector3 p) {
            for (Transform t = this; t != null; t = t.parentTransform)
                p = t.localPos + t.localRot * Mul(t.localScl, p);
            return p;
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 p) {
            if (parentTransform != null)
                p = parentTransform.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }

        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));

        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 InverseTransformDirection(float x, float y, float z) => InverseTransformDirection(new Vector3(x, y, z));

        public Vector3 TransformVector(Vector3 v) {
            for (Transform t = this; t != null; t = t.parentTransform)
                v = t.localRot * Mul(t.localScl, v);
            return v;
        }

        public Vector3 InverseTransformVector(Vector3 v) {
            if (parentTransform != null)
                v = parentTransform.InverseTransformVector(v);
            return Div(Quaternion.Inverse(localRot) * v, localScl);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        static Vector3 Div(Vector3 a, Vector3 s) =>
            new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

        static Quaternion Normalized(Quaternion q) {
            float m = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (Math.Abs(m - 1f) < 1e-5f || m < 1e-12f)
                return q;
            float k = 1f / (float)Math.Sqrt(m);
            return new Quaternion(q.x * k, q.y * k, q.z * k, q.w * k);
        }

        // ---- movement ----

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
            if (relativeTo == Space.World)
                position += translation;
            else
                position += TransformDirection(translation);
        }

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

        public void Translate(Vector3 translation, Transform relativeTo) {
            if (relativeTo != null)
                position += relativeTo.TransformDirection(translation);
            else
                position += translation;
        }

        public void Translate(float x, float y, float z, Transform relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
                localRotation = localRot * q;
            else
                rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) =>
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) {
            Vector3 worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
            rotation = Quaternion.AngleAxis(angle, worldAxis.normalized) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            Quaternion q = Quaternion.AngleAxis(angle, axis.normalized);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f)
                rotation = Quaternion.LookRotation(d, worldUp);
        }

        // ---- hierarchy ----

        public Transform parent {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == parentTransform)
                return;
            for (Transform t = p; t != null; t = t.parentTransform)
                if (t == this) {
                    Debug.LogError("Cannot make a transform a child of itself or of its own children.");
                    return;
                }
            GameObject g = gameObject;
            bool wasActive = g.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (p != null && !p.gameObject.inScene && g.inScene)
                CoreRuntime.MakeAsset(this);
            if (worldPositionStays) {
                localRot = Normalized(p == null ? rot : Quaternion.Inverse(p.rotation) * rot);
                localPos = p == null ? pos : p.InverseTransformPoint(pos);
                localScl = p == null ? scale : Div(scale, p.lossyScale);
            }
            Changed();
            bool nowActive = g.activeInHierarchy;
            if (g.inScene && wasActive != nowActive) {
                if (nowActive)
                    CoreRuntime.ActivateTree(g);
                else
                    CoreRuntime.DeactivateTree(g);
            }
        }

        public Transform root {
            get {
                Transform t = this;
                while (t.parentTransform != null)
                    t = t.parentTransform;
                return t;
            }
        }

        public int childCount => children.Count;

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException here, while Unity throws a
        /// UnityException with the same message.
        /// </summary>
        public Transform GetChild(int index) {
            if (index < 0 || index >= children.Count)
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            return children[index];
        }

        // Path of names separated by '/', each step among direct children (inactive ones too).
        public Transform Find(string n) {
            Transform t = this;
            foreach (string part in n.Split('/')) {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.gameObject.name == part) {
                        next = c;
                        break;
                    }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n) => Find(n);

        // True for the transform itself too.
        public bool IsChildOf(Transform parent) {
            for (Transform t = this; t != null; t = t.parentTransform)
                if (t == parent)
                    return true;
            return false;
        }

        public void DetachChildren() {
            foreach (Transform c in children.ToArray())
                c.SetParent(null, true);
        }

        // Live by index, like Unity's: changes to the children during the loop shift it.
        public IEnumerator GetEnumerator() {
            for (int i = 0; i < children.Count; i++)
                yield return children[i];
        }
    }
}

// Stand-in for the Unity engine: Object (instance ids, Unity's null semantics, Instantiate/Destroy/Find) and HideFlags.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine {
    [Flags]
    public enum HideFlags {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object {
        static int lastId;

        internal int instanceId = Interlocked.Increment(ref lastId);
        // Destroyed, or (for a Component) never attached to a GameObject: compares equal to null.
        internal bool dead;
        internal string objectName = "";

        public Object() { }

        /// <summary>
        /// The base getter and setter never check dead, so the name of a destroyed object can still
        /// be read and written here. Unity throws when the name of a destroyed object is used.
        /// </summary>
        public string name {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) { objectName = value; }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        public override int GetHashCode() => instanceId;

        public override bool Equals(object other) {
            if (other != null && !(other is Object))
                return false;
            return Same(this, (Object)other);
        }

        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        internal static bool IsNull(Object o) => (object)o == null || o.dead;

        static bool Same(Object a, Object b) {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) => Same(a, b);
        public static bool operator !=(Object a, Object b) => !Same(a, b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- Instantiate ----

        internal Object ShallowClone() {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = Interlocked.Increment(ref lastId);
            return copy;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, null, false, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Cloner.Clone(original, parent, true, position, rotation);

        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, position, rotation, parent);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);

        // ---- Destroy ----

        // Removed at the end of the frame in which `t` seconds have passed.
        public static void Destroy(Object obj, float t = 0f) {
            if (IsNull(obj))
                return;
            if (obj is Transform) {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            CoreRuntime.destroyQueue.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) {
            if (IsNull(obj))
                return;
            if (obj is Transform) {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            CoreRuntime.DestroyNow(obj, allowDestroyingAssets);
        }

        /// <summary>
        /// A GameObject that is below the root marks its root GameObject here, so the whole tree is
        /// kept. Unity only logs a warning for objects that are not at the root.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsNull(go))
                go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // ---- Find ----

        // Live scene objects on active GameObjects: GameObjects themselves, or components of `type`.
        public static Object[] FindObjectsOfType(Type type) {
            var found = new List<Object>();
            foreach (GameObject go in CoreRuntime.sceneObjects) {
                if (go.dead || !go.inScene || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.components)
                    if (!c.dead && type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);

        public static Object FindObjectOfType(Type type) {
            foreach (GameObject go in CoreRuntime.sceneObjects) {
                if (go.dead || !go.inScene || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    return go;
                foreach (Component c in go.components)
                    if (!c.dead && type.IsInstanceOfType(c))
                        return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }
}

// Stand-in for the Unity engine: GameObject (components, activation, lookups, messages, Find, primitives).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum SendMessageOptions {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum PrimitiveType {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform ownTransform;
        internal bool activeSelfFlag = true;
        // False for prefab assets (GameObject.CreateAsset) and everything parented under them: no messages, not found.
        internal bool inScene;
        internal bool dontDestroyOnLoad;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        public GameObject(string name, params Type[] components) : this(name, true) {
            foreach (Type t in components)
                AddComponent(t);
        }

        GameObject(string name, bool scene) {
            objectName = name;
            inScene = scene;
            ownTransform = new Transform();
            Attach(ownTransform);
            if (scene)
                CoreRuntime.sceneObjects.Add(this);
        }

        // A prefab asset: not in the scene, never awakened; Instantiate makes the live copies.
        internal static GameObject CreateAsset(string name) => new GameObject(name, false);

        public Transform transform => ownTransform;
        public GameObject gameObject => this;

        public string tag {
            get => tagName;
            // Any string is accepted in this stub, while Unity throws for a tag that is not
            // defined in the Tag Manager.
            set => tagName = value;
        }

        /// <summary>
        /// This is a plain string comparison here, while Unity also logs an error when the tag is
        /// not defined.
        /// </summary>
        public bool CompareTag(string tag) => tagName == tag;

        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy {
            get {
                for (Transform t = ownTransform; t != null; t = t.parentTransform)
                    if (!t.gameObject.activeSelfFlag)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value) {
            if (dead || activeSelfFlag == value)
                return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (inScene && was != now) {
                if (now)
                    CoreRuntime.ActivateTree(this);
                else
                    CoreRuntime.DeactivateTree(this);
            }
        }

        // ---- components ----

        internal void Attach(Component c) {
            c.go = this;
            c.dead = false;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract) {
                Debug.LogError("AddComponent asking for invalid type " + (componentType == null ? "null" : componentType.FullName));
                return null;
            }
            if (componentType == typeof(Transform))
                return ownTransform;
            // This stub does not honour RequireComponent, so required components are not added
            // first as they are in Unity.
            var c = (Component)Activator.CreateInstance(componentType, true);
            SerializedDefaults.Fill(c, typeof(MonoBehaviour));
            Attach(c);
            if (inScene && activeInHierarchy)
                CoreRuntime.Activate(c);
            return c;
        }

        public T GetComponent<T>() {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default;
        }

        public Component GetComponent(Type type) {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        // By class name (or the name of a base class), as Unity resolves the name to a type.
        public Component GetComponent(string type) {
            foreach (Component c in components)
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    if (t.Name == type || t.FullName == type)
                        return c;
            return null;
        }

        public T[] GetComponents<T>() {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type) => components.FindAll(type.IsInstanceOfType).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) {
            if (!includeInactive && !activeInHierarchy)
                return default;
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in ownTransform.children.ToArray()) {
                if (!includeInactive && !child.gameObject.activeSelfFlag)
                    continue;
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default;
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) {
            foreach (Component c in GetComponentsInChildren(type, includeInactive))
                return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
                CollectInChildren(ownTransform, includeInactive, list);
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            Array.FindAll(GetComponentsInChildren<Component>(includeInactive), type.IsInstanceOfType);

        static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list) {
            foreach (Component c in t.gameObject.components)
                if (c is T x)
                    list.Add(x);
            foreach (Transform child in t.children)
                if (includeInactive || child.gameObject.activeSelfFlag)
                    CollectInChildren(child, includeInactive, list);
        }

        public T GetComponentInParent<T>() {
            if (!activeInHierarchy)
                return default;
            for (Transform t = ownTransform; t != null; t = t.parentTransform) {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) {
            var list = new List<T>();
            for (Transform t = ownTransform; t != null; t = t.parentTransform)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            if (!CoreRuntime.SendTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            bool received = false;
            for (Transform t = ownTransform; t != null; t = t.parentTransform)
                received |= CoreRuntime.SendTo(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            if (!Broadcast(ownTransform, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        static bool Broadcast(Transform t, string methodName, object value) {
            bool received = CoreRuntime.SendTo(t.gameObject, methodName, value);
            foreach (Transform child in t.children.ToArray())
                received |= Broadcast(child, methodName, value);
            return received;
        }

        // ---- static lookups (active scene objects only) ----

        public static GameObject Find(string name) {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return null;
            foreach (GameObject go in CoreRuntime.sceneObjects) {
                if (go.dead || !go.inScene || go.objectName != parts[0] || !go.activeInHierarchy)
                    continue;
                if (rooted && go.ownTransform.parentTransform != null)
                    continue;
                Transform t = parts.Length == 1 ? go.ownTransform : go.ownTransform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// An undefined tag just gives null here, while Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) {
            foreach (GameObject go in CoreRuntime.sceneObjects)
                if (!go.dead && go.inScene && go.tagName == tag && go.activeInHierarchy)
                    return go;
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here instead of the exception Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            CoreRuntime.sceneObjects.FindAll(go => !go.dead && go.inScene && go.tagName == tag && go.activeInHierarchy).ToArray();

        static Material defaultMaterial;

        // A MeshFilter with a mesh named after the primitive, a MeshRenderer with the default material and the
        // matching collider.
        public static GameObject CreatePrimitive(PrimitiveType type) {
            var go = new GameObject(type.ToString());
            var mesh = new Mesh { name = type.ToString() };
            // Only Quad and Plane get geometry here, so Sphere, Capsule, Cylinder and Cube keep an
            // empty mesh, unlike Unity's built-in meshes. Unity's Plane is also an 11 by 11 vertex
            // grid, not these 4 corners, though the 10 by 10 size matches.
            if (type == PrimitiveType.Quad || type == PrimitiveType.Plane) {
                float h = type == PrimitiveType.Quad ? 0.5f : 5f;
                mesh.vertices = type == PrimitiveType.Quad
                    ? new[] { new Vector3(-h, -h, 0), new Vector3(h, -h, 0), new Vector3(-h, h, 0), new Vector3(h, h, 0) }
                    : new[] { new Vector3(-h, 0, -h), new Vector3(h, 0, -h), new Vector3(-h, 0, h), new Vector3(h, 0, h) };
                mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
                mesh.triangles = type == PrimitiveType.Quad ? new[] { 0, 3, 1, 3, 0, 2 } : new[] { 0, 2, 3, 0, 3, 1 };
                mesh.RecalculateNormals();
                mesh.RecalculateBounds();
            }
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" });
            switch (type) {
                case PrimitiveType.Quad:
                case PrimitiveType.Plane:
                    go.AddComponent<MeshCollider>().sharedMesh = mesh;
                    break;
                case PrimitiveType.Cube:
                    go.AddComponent<BoxCollider>();
                    break;
                case PrimitiveType.Sphere:
                    go.AddComponent<SphereCollider>();
                    break;
                default:
                    go.AddComponent<CapsuleCollider>();
                    break;
            }
            return go;
        }
    }
}

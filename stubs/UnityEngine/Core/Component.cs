// Stand-in for the Unity engine: Component (forwards to its GameObject) and Behaviour (enabled).
using System;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject go;
        // Life-cycle state kept by CoreRuntime: Awake ran; OnEnable ran without a later OnDisable; Start ran.
        internal bool awoken, live, started, startQueued;

        // A component made with `new` is not attached to anything and compares equal to null, as in Unity.
        public Component() { dead = true; }

        public Transform transform => go?.transform;
        public GameObject gameObject => go;

        internal override string GetName() => go != null ? go.name : objectName;
        internal override void SetName(string value) {
            if (go != null)
                go.name = value;
            else
                objectName = value;
        }

        /// <summary>
        /// This forwards to the GameObject tag, whose setter in this stub accepts any string, while
        /// Unity throws for a tag not defined in the Tag Manager.
        /// </summary>
        public string tag {
            get => go.tag;
            set => go.tag = value;
        }

        public bool CompareTag(string tag) => go.CompareTag(tag);

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            go.SendMessageUpwards(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            go.BroadcastMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, null, options);
    }

    public class Behaviour : Component {
        internal bool enabledFlag = true;

        // Toggling on an active object runs OnEnable/OnDisable.
        public bool enabled {
            get => enabledFlag;
            set {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (go == null || dead || !go.inScene || !go.activeInHierarchy)
                    return;
                if (value)
                    CoreRuntime.Activate(this);
                else
                    CoreRuntime.Disable(this);
            }
        }

        public bool isActiveAndEnabled => go != null && !dead && enabledFlag && go.activeInHierarchy;
    }
}

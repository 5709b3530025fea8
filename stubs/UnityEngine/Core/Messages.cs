// Stand-in for the Unity engine: the object life cycle (Awake/OnEnable/Start/.../OnDestroy by reflection),
// SendMessage dispatch, Invoke timers, the destroy queue and the scene object registry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal static class CoreRuntime {
        // Every scene GameObject in creation order (destroyed ones are dropped at the end of the frame).
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly HashSet<GameObject> destroying = new HashSet<GameObject>();

        // Components that declare the per-frame messages, in the order they were awakened.
        static readonly List<(Component c, MethodInfo m)> fixedUpdates = new List<(Component, MethodInfo)>();
        static readonly List<(Component c, MethodInfo m)> updates = new List<(Component, MethodInfo)>();
        static readonly List<(Component c, MethodInfo m)> lateUpdates = new List<(Component, MethodInfo)>();
        static readonly List<(Component c, MethodInfo m)> guis = new List<(Component, MethodInfo)>();

        // ---- reflection: most-derived method of a name, private and inherited ones too ----

        struct Handlers {
            public MethodInfo noArg, oneArg;
        }

        static readonly Dictionary<(Type, string), Handlers> handlers = new Dictionary<(Type, string), Handlers>();

        static Handlers Find(Type type, string name) {
            lock (handlers) {
                if (handlers.TryGetValue((type, name), out Handlers h))
                    return h;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(Component); t = t.BaseType) {
                    foreach (MethodInfo m in t.GetMethods(flags)) {
                        if (m.Name != name || m.IsGenericMethodDefinition)
                            continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 && h.noArg == null)
                            h.noArg = m;
                        else if (n == 1 && h.oneArg == null)
                            h.oneArg = m;
                    }
                }
                handlers[(type, name)] = h;
                return h;
            }
        }

        static MethodInfo Message(Component c, string name) => Find(c.GetType(), name).noArg;

        // Exceptions are logged and the caller goes on, as in Unity.
        static object Call(Component c, MethodInfo m, object[] args = null) {
            if (m == null)
                return null;
            try {
                return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            } catch (Exception e) {
                Debug.LogException(e);
                return null;
            }
        }

        // ---- activation ----

        static bool IsEnabled(Component c) => !(c is Behaviour b) || b.enabledFlag;

        // `c` is on an active scene object: Awake once, then OnEnable if it is enabled, then Start is queued.
        internal static void Activate(Component c) {
            if (!c.awoken) {
                c.awoken = true;
                Register(c, "FixedUpdate", fixedUpdates);
                Register(c, "Update", updates);
                Register(c, "LateUpdate", lateUpdates);
                Register(c, "OnGUI", guis);
                Call(c, Message(c, "Awake"));
                if (c.dead || !c.go.activeInHierarchy)
                    return;
            }
            if (!c.live && IsEnabled(c)) {
                c.live = true;
                Call(c, Message(c, "OnEnable"));
                if (!c.started && !c.startQueued) {
                    c.startQueued = true;
                    pendingStart.Add(c);
                }
            }
        }

        static void Register(Component c, string name, List<(Component, MethodInfo)> list) {
            MethodInfo m = Message(c, name);
            if (m != null)
                list.Add((c, m));
        }

        internal static void Disable(Component c) {
            if (!c.live)
                return;
            c.live = false;
            Call(c, Message(c, "OnDisable"));
        }

        // `go` has just become active in the hierarchy: its components, then its active children.
        internal static void ActivateTree(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                if (go.dead || !go.activeInHierarchy)
                    return;
                if (!c.dead && c.go == go)
                    Activate(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfFlag && !go.dead && go.activeInHierarchy)
                    ActivateTree(child.gameObject);
        }

        // `go` has just become inactive in the hierarchy: OnDisable, and its coroutines stop.
        internal static void DeactivateTree(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                Disable(c);
                if (c is MonoBehaviour mb)
                    mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfFlag)
                    DeactivateTree(child.gameObject);
        }

        // A scene subtree parented under a prefab asset becomes part of the asset.
        internal static void MakeAsset(Transform t) {
            if (t.gameObject.activeInHierarchy)
                DeactivateTree(t.gameObject);
            MarkAsset(t);
        }

        static void MarkAsset(Transform t) {
            t.gameObject.inScene = false;
            foreach (Transform child in t.children)
                MarkAsset(child);
        }

        // ---- per-frame messages ----

        internal static void RunStarts() {
            for (int i = 0; i < pendingStart.Count; i++) {
                Component c = pendingStart[i];
                c.startQueued = false;
                if (c.dead || c.started || !c.live)
                    continue;
                c.started = true;
                if (Call(c, Message(c, "Start")) is IEnumerator routine && c is MonoBehaviour mb && mb.go.activeInHierarchy)
                    mb.StartCoroutine(routine);
            }
            pendingStart.Clear();
        }

        static void Run(List<(Component c, MethodInfo m)> list) {
            int n = list.Count;
            for (int i = 0; i < n; i++) {
                (Component c, MethodInfo m) = list[i];
                if (c.live && c.started && !c.dead && c.go.inScene)
                    Call(c, m);
            }
        }

        internal static void RunFixedUpdate() => Run(fixedUpdates);
        internal static void RunUpdate() => Run(updates);
        internal static void RunLateUpdate() => Run(lateUpdates);
        internal static void RunGUI() => Run(guis);

        internal static void SendApplicationQuit() {
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.dead && go.inScene)
                    foreach (Component c in go.components.ToArray())
                        if (c.awoken && !c.dead)
                            Call(c, Message(c, "OnApplicationQuit"));
        }

        // ---- SendMessage: every MonoBehaviour of an active object, disabled ones too ----

        internal static bool SendTo(GameObject go, string methodName, object value) {
            if (go.dead || !go.inScene || !go.activeInHierarchy)
                return false;
            bool received = false;
            foreach (Component c in go.components.ToArray()) {
                if (!(c is MonoBehaviour) || c.dead)
                    continue;
                Handlers h = Find(c.GetType(), methodName);
                MethodInfo one = h.oneArg;
                if (one != null && h.noArg != null && (value == null || !one.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                    one = null;
                if (one != null) {
                    Type p = one.GetParameters()[0].ParameterType;
                    object arg = value == null && p.IsValueType ? Activator.CreateInstance(p) : value;
                    received = true;
                    Call(c, one, new[] { arg });
                } else if (h.noArg != null) {
                    received = true;
                    Call(c, h.noArg);
                }
            }
            return received;
        }

        // ---- Invoke timers ----

        sealed class Timer {
            public MonoBehaviour owner;
            public string name;
            public float due, rate;
            public int frame;
            public bool cancelled;
        }

        static readonly List<Timer> timers = new List<Timer>();

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate) {
            timers.Add(new Timer { owner = owner, name = name, due = Time.time + time, rate = rate, frame = Time.frameCount });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name) {
            foreach (Timer t in timers)
                if (t.owner == owner && (name == null || t.name == name))
                    t.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name) =>
            timers.Exists(t => !t.cancelled && t.owner == owner && (name == null || t.name == name));

        internal static void RunInvokes() {
            int n = timers.Count;
            for (int i = 0; i < n; i++) {
                Timer t = timers[i];
                if (t.cancelled || t.owner.dead) {
                    t.cancelled = true;
                    continue;
                }
                if (t.frame >= Time.frameCount || Time.time < t.due)
                    continue;
                if (t.rate > 0f) {
                    t.due += t.rate;
                    t.frame = Time.frameCount;
                } else {
                    t.cancelled = true;
                }
                MethodInfo m = Message(t.owner, t.name);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.name + " couldn't be called.");
                else
                    Call(t.owner, m);
            }
        }

        // ---- destruction ----

        // End of frame: everything whose time has come (also what OnDestroy queues meanwhile).
        internal static void RunDestroyQueue() {
            for (int i = 0; i < destroyQueue.Count;) {
                (Object obj, float time) = destroyQueue[i];
                if (time > Time.time) {
                    i++;
                    continue;
                }
                destroyQueue.RemoveAt(i);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj, bool allowAssets = false) {
            if (Object.IsNull(obj))
                return;
            switch (obj) {
                case GameObject go:
                    if (!go.inScene && !allowAssets) {
                        Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                        return;
                    }
                    DestroyGameObject(go);
                    break;
                // Destroying a Transform does nothing and logs nothing here, while Unity logs an
                // error that a Transform cannot be destroyed and that the GameObject should be
                // destroyed instead.
                case Transform _:
                    break;
                case Component c:
                    if (!c.go.inScene && !allowAssets) {
                        Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                        return;
                    }
                    DestroyComponent(c);
                    break;
                default:
                    obj.dead = true;
                    break;
            }
        }

        static void DestroyComponent(Component c) {
            Disable(c);
            if (c is MonoBehaviour mb)
                mb.StopAllCoroutines();
            if (c.awoken)
                Call(c, Message(c, "OnDestroy"));
            c.go.components.Remove(c);
            c.dead = true;
        }

        // OnDisable for the active part of the tree, then OnDestroy for every awakened component, parents first.
        static void DestroyGameObject(GameObject go) {
            if (!destroying.Add(go))
                return;
            try {
                if (go.inScene && go.activeInHierarchy)
                    DeactivateTree(go);
                SendDestroy(go);
                Transform t = go.transform;
                t.parentTransform?.children.Remove(t);
                t.parentTransform = null;
                MarkDead(go);
            } finally {
                destroying.Remove(go);
            }
        }

        static void SendDestroy(GameObject go) {
            foreach (Component c in go.components.ToArray()) {
                if (c is MonoBehaviour mb)
                    mb.StopAllCoroutines();
                if (c.awoken && !c.dead)
                    Call(c, Message(c, "OnDestroy"));
            }
            foreach (Transform child in go.transform.children.ToArray())
                SendDestroy(child.gameObject);
        }

        static void MarkDead(GameObject go) {
            go.dead = true;
            foreach (Component c in go.components) {
                c.dead = true;
                c.live = false;
            }
            foreach (Transform child in go.transform.children)
                MarkDead(child.gameObject);
        }

        // ---- frame bookkeeping ----

        internal static void Compact() {
            sceneObjects.RemoveAll(g => g.dead);
            fixedUpdates.RemoveAll(p => p.c.dead);
            updates.RemoveAll(p => p.c.dead);
            lateUpdates.RemoveAll(p => p.c.dead);
            guis.RemoveAll(p => p.c.dead);
            timers.RemoveAll(t => t.cancelled);
            Coroutines.Compact();
        }

        // Destroys every scene object (with the usual messages) and forgets all pending work.
        internal static void Reset() {
            foreach (GameObject go in sceneObjects.ToArray())
                if (!go.dead && go.inScene && go.transform.parentTransform == null)
                    DestroyNow(go);
            sceneObjects.Clear();
            destroyQueue.Clear();
            pendingStart.Clear();
            fixedUpdates.Clear();
            updates.Clear();
            lateUpdates.Clear();
            guis.Clear();
            timers.Clear();
            Coroutines.Clear();
        }
    }
}

// Stand-in for the Unity engine: Instantiate's copying (a GameObject tree deep-copied as Unity serialises it).
//
// Which fields a clone gets:
// - engine components (types in this assembly): every instance field that is not [NonSerialized];
// - game components and [Serializable] classes: public or [SerializeField] fields, not [NonSerialized], as Unity
//   serialises them; when the original is a prefab asset (nothing has run on it yet) private fields too, so prefab
//   data set on private fields carries over. Other fields keep what the clone's constructor gave them.
// Values: Object references into the copied tree point at the copies, others are kept; arrays, List<T> and
// [Serializable] classes and structs are copied by value; values Unity cannot serialise (dictionaries, delegates,
// plain classes) are left as the constructor made them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    internal sealed class Cloner {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10;

        static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>();
        readonly bool fromAsset;

        Cloner(bool fromAsset) { this.fromAsset = fromAsset; }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return CloneAsset(original);

            var cloner = new Cloner(!source.inScene);
            Transform st = source.transform;
            GameObject root = cloner.CopyTree(st, null);
            root.name = source.name + "(Clone)";
            Transform rt = root.transform;
            if (position.HasValue) {
                if (parent != null)
                    rt.SetParent(parent, false);
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            } else if (parent != null && !worldSpace) {
                rt.SetParent(parent, false);
            } else {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
                rt.localScale = st.lossyScale;
                if (parent != null)
                    rt.SetParent(parent, true);
            }
            foreach (KeyValuePair<Object, Object> pair in cloner.map)
                if (pair.Key is Component c && !(c is Transform))
                    cloner.CopyFields(c, pair.Value, 0);
            // Awake/OnEnable of the whole new tree once it is complete.
            if (source.activeSelf)
                root.SetActive(true);
            return cloner.map[original];
        }

        // The root copy starts inactive so nothing wakes up while the tree is built.
        GameObject CopyTree(Transform src, Transform parent) {
            GameObject sg = src.gameObject;
            var g = new GameObject(sg.name);
            g.activeSelfFlag = parent != null && sg.activeSelfFlag;
            g.tag = sg.tag;
            g.layer = sg.layer;
            g.isStatic = sg.isStatic;
            g.hideFlags = sg.hideFlags;
            Transform t = g.transform;
            map[sg] = g;
            map[src] = t;
            if (parent != null) {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            t.localPosition = src.localPosition;
            t.localRotation = src.localRotation;
            t.localScale = src.localScale;
            foreach (Component c in sg.components) {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                if (c is Behaviour b)
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                map[c] = copy;
            }
            foreach (Transform child in src.children)
                CopyTree(child, t);
            return g;
        }

        // Instantiate of a Material, Mesh, Texture...: a member-wise copy with its own collections.
        static Object CloneAsset(Object original) {
            Object copy = original.ShallowClone();
            copy.dead = false;
            copy.name = original.name + "(Clone)";
            for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                    if (!f.FieldType.IsValueType && !(f.GetValue(copy) is Delegate))
                        f.SetValue(copy, CopyCollection(f.GetValue(copy)));
            return copy;
        }

        static object CopyCollection(object v) {
            if (v is Array a)
                return a.Clone();
            if (v == null || !v.GetType().IsGenericType)
                return v;
            Type t = v.GetType(), d = t.GetGenericTypeDefinition();
            if (d != typeof(List<>) && d != typeof(Dictionary<,>) && d != typeof(HashSet<>))
                return v;
            object comparer = t.GetProperty("Comparer")?.GetValue(v);
            return comparer != null ? Activator.CreateInstance(t, v, comparer) : Activator.CreateInstance(t, v);
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        FieldInfo[] Fields(Type type) {
            lock (fieldCache) {
                if (fieldCache.TryGetValue((type, fromAsset), out FieldInfo[] cached))
                    return cached;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                        && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(InstanceFields)) {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false))
                            continue;
                        if (IsEngineType(t) || fromAsset || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                            list.Add(f);
                    }
                }
                return fieldCache[(type, fromAsset)] = list.ToArray();
            }
        }

        void CopyFields(object src, object dst, int depth) {
            foreach (FieldInfo f in Fields(src.GetType())) {
                object v = f.GetValue(src);
                if (TryCopy(v, depth, out object copy))
                    f.SetValue(dst, copy);
                else if (IsEngineType(f.DeclaringType) && !(v is Delegate))
                    f.SetValue(dst, CopyCollection(v));
            }
        }

        // False when Unity would not serialise the value: the target keeps its own.
        bool TryCopy(object v, int depth, out object copy) {
            copy = v;
            if (v == null || v is string)
                return true;
            if (v is Object o) {
                if (map.TryGetValue(o, out Object mapped))
                    copy = mapped;
                return true;
            }
            Type t = v.GetType();
            if (IsPlain(t))
                return true;
            if (depth >= MaxDepth)
                return false;
            if (t.IsValueType) {
                // `v` is a boxed copy already.
                CopyFields(v, v, depth + 1);
                return true;
            }
            if (t.IsArray) {
                var a = (Array)v;
                Type e = t.GetElementType();
                if (a.Rank != 1 || IsPlain(e)) {
                    copy = a.Clone();
                    return true;
                }
                Array na = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) {
                    object item = a.GetValue(i);
                    na.SetValue(TryCopy(item, depth + 1, out object c) ? c : item, i);
                }
                copy = na;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                    list.Add(TryCopy(item, depth + 1, out object c) ? c : item);
                copy = list;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                    && !(t.Namespace ?? "").StartsWith("System")) {
                object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, depth + 1);
                copy = n;
                return true;
            }
            return false;
        }

        // Primitives, enums, strings and structs made only of them: copied as they are.
        static bool IsPlain(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (!t.IsValueType)
                return false;
            lock (plainCache) {
                if (plainCache.TryGetValue(t, out bool plain))
                    return plain;
                plainCache[t] = true; // guards against self-referencing layouts
                plain = true;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!IsPlain(f.FieldType)) {
                        plain = false;
                        break;
                    }
                plainCache[t] = plain;
                return plain;
            }
        }
    }
}

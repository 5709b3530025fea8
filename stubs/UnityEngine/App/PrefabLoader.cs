// Stand-in for the Unity engine: the prefab loader, building asset GameObject trees from "<path>.prefab.json".
//
// Prefab file format (JSON; everything optional but "name"):
//   { "name": "IntroGui", "active": true, "tag": "Untagged", "layer": 0 (or its name, as "Map"),
//     "position": [0,0,0], "rotation": [0,0,0], "scale": [1,1,1],
//     "components": [ { "type": "UILabel", "enabled": true, "fields": { "text": "Hi", "target": {"ref": "Child/Sub"} } } ],
//     "children": [ { ...same shape... } ] }
// position/rotation/scale are local; rotation is Euler degrees (or a quaternion [x,y,z,w]).
// Component "type": full or simple type name, looked up in every loaded assembly ("Transform" = the object's own).
// "fields" sets instance fields (public or private, inherited too; else a public settable property), converted to
// the member's type:
//   numbers, bool, string; enums by name or number; types with an implicit conversion from a number (LayerMask);
//   Vector2/3/4, Quaternion (Euler [x,y,z] or [x,y,z,w]), Color/Color32 ([r,g,b] or [r,g,b,a]), Rect ([x,y,w,h])
//   and other structs from arrays of numbers (public fields in declaration order);
//   UnityEngine.Object references: {"ref": "Child/Sub"} (path of names from the prefab root, "" = the root) gives that
//   GameObject, or for a Component-typed member that object's component of the member's type
//   ({"ref": "Child", "component": "TypeName"} picks the component type); {"resource": "Resources path"} gives
//   Resources.Load(path, memberType) (for a Component-typed member: that prefab's root component); null gives null;
//   arrays and List<T> from JSON arrays; other classes and structs ([Serializable]) from JSON objects, field by field.
// References resolve after the whole tree is built. Every object is an asset (GameObject.CreateAsset): nothing is
// awakened; Instantiate makes the live copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine {
    internal static class PrefabLoader {
        const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<string, List<Type>> componentTypes = new Dictionary<string, List<Type>>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        // Builds the prefab in `file`; `built` receives the root before fields are set (so self references resolve).
        internal static GameObject Load(string file, Action<GameObject> built) {
            try {
                var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options);
                var pending = new List<(Component component, JsonElement fields)>();
                GameObject root = Build(doc.RootElement, null, pending);
                built?.Invoke(root);
                foreach ((Component component, JsonElement fields) in pending)
                    ApplyFields(component, fields, root);
                return root;
            } catch (Exception e) {
                Debug.LogError("Prefab " + file + " could not be loaded: " + e.Message);
                return null;
            }
        }

        static GameObject Build(JsonElement node, Transform parent, List<(Component, JsonElement)> pending) {
            GameObject go = GameObject.CreateAsset(node.GetProperty("name").GetString());
            Transform t = go.transform;
            if (parent != null)
                t.SetParent(parent, false);
            if (node.TryGetProperty("position", out JsonElement position))
                t.localPosition = (Vector3)Convert(position, typeof(Vector3), go);
            if (node.TryGetProperty("rotation", out JsonElement rotation))
                t.localRotation = (Quaternion)Convert(rotation, typeof(Quaternion), go);
            if (node.TryGetProperty("scale", out JsonElement scale))
                t.localScale = (Vector3)Convert(scale, typeof(Vector3), go);
            if (node.TryGetProperty("tag", out JsonElement tag))
                go.tag = tag.GetString();
            if (node.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(layer.GetString()) : layer.GetInt32();
            if (node.TryGetProperty("components", out JsonElement components)) {
                foreach (JsonElement c in components.EnumerateArray()) {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = FindComponentType(typeName);
                    if (type == null) {
                        Debug.LogError("Prefab " + go.name + ": unknown component type " + typeName);
                        continue;
                    }
                    Component component;
                    try {
                        component = type == typeof(Transform) ? t : go.AddComponent(type);
                    } catch (Exception e) {
                        Debug.LogException(e);
                        continue;
                    }
                    if (c.TryGetProperty("enabled", out JsonElement enabled))
                        type.GetProperty("enabled", BindingFlags.Instance | BindingFlags.Public)?.SetValue(component, enabled.GetBoolean());
                    if (c.TryGetProperty("fields", out JsonElement fields))
                        pending.Add((component, fields));
                }
            }
            if (node.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray())
                    Build(child, t, pending);
            if (node.TryGetProperty("active", out JsonElement active) && !active.GetBoolean())
                go.SetActive(false);
            return go;
        }

        static void ApplyFields(object target, JsonElement fields, GameObject root) {
            Type type = target.GetType();
            foreach (JsonProperty p in fields.EnumerateObject()) {
                try {
                    FieldInfo field = FindField(type, p.Name);
                    if (field != null) {
                        field.SetValue(target, Convert(p.Value, field.FieldType, root));
                        continue;
                    }
                    PropertyInfo property = type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                        .FirstOrDefault(x => x.Name == p.Name && x.CanWrite && x.GetIndexParameters().Length == 0);
                    if (property != null)
                        property.SetValue(target, Convert(p.Value, property.PropertyType, root));
                    else
                        Debug.LogWarning("Prefab " + root.name + ": " + type.Name + " has no field " + p.Name);
                } catch (Exception e) {
                    Debug.LogError("Prefab " + root.name + ": cannot set " + type.Name + "." + p.Name + ": " + e.Message);
                }
            }
        }

        static FieldInfo FindField(Type type, string name) {
            for (Type t = type; t != null; t = t.BaseType) {
                FieldInfo f = t.GetField(name, InstanceMembers);
                if (f != null)
                    return f;
            }
            return null;
        }

        static object Convert(JsonElement v, Type t, GameObject root) {
            if (v.ValueKind == JsonValueKind.Null)
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string))
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool))
                return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.GetBoolean();
            if (t.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t == typeof(char))
                return v.GetString()[0];
            if (t.IsPrimitive || t == typeof(decimal))
                return System.Convert.ChangeType(Number(v), t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t))
                return Reference(v, t, root);
            if (v.ValueKind == JsonValueKind.Array) {
                if (t.IsArray) {
                    Type element = t.GetElementType();
                    Array array = Array.CreateInstance(element, v.GetArrayLength());
                    int i = 0;
                    foreach (JsonElement item in v.EnumerateArray())
                        array.SetValue(Convert(item, element, root), i++);
                    return array;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                    Type element = t.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (JsonElement item in v.EnumerateArray())
                        list.Add(Convert(item, element, root));
                    return list;
                }
                return FromNumbers(t, v.EnumerateArray().Select(e => e.GetSingle()).ToArray());
            }
            if (v.ValueKind == JsonValueKind.Number) {
                foreach (Type from in new[] { typeof(int), typeof(float) }) {
                    MethodInfo op = t.GetMethod("op_Implicit", BindingFlags.Public | BindingFlags.Static, null, new[] { from }, null);
                    if (op != null && op.ReturnType == t)
                        return op.Invoke(null, new[] { System.Convert.ChangeType(Number(v), from, CultureInfo.InvariantCulture) });
                }
            }
            if (v.ValueKind == JsonValueKind.Object) {
                object value = t.IsValueType || t.GetConstructor(InstanceMembers & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                ApplyFields(value, v, root);
                return value;
            }
            throw new FormatException("cannot make a " + t.Name + " from " + v.GetRawText());
        }

        static object Number(JsonElement v) {
            if (v.ValueKind == JsonValueKind.String)
                return double.Parse(v.GetString(), CultureInfo.InvariantCulture);
            return v.TryGetInt64(out long l) ? l : v.GetDouble();
        }

        static object FromNumbers(Type t, float[] f) {
            float At(int i, float missing = 0f) => i < f.Length ? f[i] : missing;
            if (t == typeof(Vector2)) return new Vector2(At(0), At(1));
            if (t == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
            if (t == typeof(Vector4)) return new Vector4(At(0), At(1), At(2), At(3));
            if (t == typeof(Quaternion)) return f.Length == 4 ? new Quaternion(f[0], f[1], f[2], f[3]) : Quaternion.Euler(At(0), At(1), At(2));
            if (t == typeof(Color)) return new Color(At(0), At(1), At(2), At(3, 1f));
            if (t == typeof(Color32)) return new Color32((byte)At(0), (byte)At(1), (byte)At(2), (byte)At(3, 255f));
            if (t == typeof(Rect)) return new Rect(At(0), At(1), At(2), At(3));
            object value = Activator.CreateInstance(t);
            FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < fields.Length && i < f.Length; i++)
                fields[i].SetValue(value, System.Convert.ChangeType(f[i], fields[i].FieldType, CultureInfo.InvariantCulture));
            return value;
        }

        static Object Reference(JsonElement v, Type t, GameObject root) {
            if (v.TryGetProperty("resource", out JsonElement resource))
                return Resources.Load(resource.GetString(), t);
            string path = v.GetProperty("ref").GetString();
            GameObject go = FindInTree(root, path);
            if (go == null) {
                Debug.LogWarning("Prefab " + root.name + ": no object at \"" + path + "\"");
                return null;
            }
            Type want = t;
            if (v.TryGetProperty("component", out JsonElement componentName))
                want = FindComponentType(componentName.GetString()) ?? t;
            if (typeof(Component).IsAssignableFrom(want)) {
                Component c = go.GetComponent(want);
                return c ? c : null;
            }
            return t.IsInstanceOfType(go) ? go : null;
        }

        static GameObject FindInTree(GameObject root, string path) {
            Transform t = root.transform;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries)) {
                Transform next = null;
                for (int i = 0; i < t.childCount && next == null; i++)
                    if (t.GetChild(i).gameObject.name == part)
                        next = t.GetChild(i);
                if (next == null)
                    return null;
                t = next;
            }
            return t.gameObject;
        }

        // Component types by full and simple name, from UnityEngine and every assembly referencing it.
        // On a miss, assemblies loaded since the last scan are scanned too.
        static Type FindComponentType(string name) {
            lock (componentTypes) {
                if (!componentTypes.ContainsKey(name)) {
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
                        if (!scanned.Add(a))
                            continue;
                        if (a != typeof(Component).Assembly && !a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
                            continue;
                        Type[] types;
                        try {
                            types = a.GetTypes();
                        } catch (ReflectionTypeLoadException e) {
                            types = e.Types.Where(x => x != null).ToArray();
                        }
                        foreach (Type type in types) {
                            if (!typeof(Component).IsAssignableFrom(type))
                                continue;
                            foreach (string key in new[] { type.FullName, type.Name }) {
                                if (!componentTypes.TryGetValue(key, out List<Type> list))
                                    componentTypes[key] = list = new List<Type>();
                                if (!list.Contains(type))
                                    list.Add(type);
                            }
                        }
                    }
                }
                if (!componentTypes.TryGetValue(name, out List<Type> found))
                    return null;
                // An exact full name wins; among equal simple names the first by full name.
                return found.FirstOrDefault(x => x.FullName == name) ?? found.OrderBy(x => x.FullName, StringComparer.Ordinal).First();
            }
        }
    }
}

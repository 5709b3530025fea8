// Stand-in for the Unity engine: the values Unity's serializer gives a new component's serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal static class SerializedDefaults {
        const int MaxDepth = 7;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // A serialized field left null by the constructor is never null in Unity: a string is "",
        // an array or List of a type Unity serialises empty, a [Serializable] class a new instance with the same defaults.
        internal static void Fill(object target, Type stopAt, int depth = 0) {
            for (Type t = target.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType) {
                if (t.Assembly == typeof(Object).Assembly)
                    break;
                foreach (FieldInfo f in t.GetFields(Fields)) {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)
                            || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(target) != null)
                        continue;
                    object value = Default(f.FieldType, depth);
                    if (value != null)
                        f.SetValue(target, value);
                }
            }
        }

        static object Default(Type type, int depth) {
            if (type == typeof(string))
                return "";
            if (type.IsArray && type.GetArrayRank() == 1 && Element(type.GetElementType()))
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Element(type.GetGenericArguments()[0]))
                return Activator.CreateInstance(type);
            if (depth < MaxDepth && type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
                    && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                    && type.Assembly != typeof(object).Assembly && !(type.Namespace ?? "").StartsWith("System")
                    && type.GetConstructor(Fields, null, Type.EmptyTypes, null) != null) {
                object value = Activator.CreateInstance(type, true);
                Fill(value, typeof(object), depth + 1);
                return value;
            }
            return null;
        }

        // An element type Unity serialises in an array or List: primitives, enums, strings, Objects, the engine's own
        // types and [Serializable] classes and structs (a List of anything else stays null).
        static bool Element(Type e) =>
            e.IsPrimitive || e.IsEnum || e == typeof(string) || typeof(Object).IsAssignableFrom(e) || e.Assembly == typeof(Object).Assembly
            || (e.IsDefined(typeof(SerializableAttribute), false) && !(e.Namespace ?? "").StartsWith("System"));
    }
}

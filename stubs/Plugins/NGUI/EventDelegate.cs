// Stand-in for NGUI (the UI plug-in): EventDelegate, a callback set in code, or a method of a target named in
// prefab data (inspector-set), as NGUI's events hold them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate {
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;

    [NonSerialized] Callback mCallback;

    public EventDelegate() { }

    public EventDelegate(Callback call) {
        mCallback = call;
    }

    // Runs the callback, or the named method of the target (optional parameters get their defaults).
    public bool Execute() {
        if (mCallback != null) {
            mCallback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName))
            return false;
        MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m == null) {
            Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType());
            return false;
        }
        ParameterInfo[] ps = m.GetParameters();
        var args = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            args[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue
                : ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
        m.Invoke(target, args);
        return true;
    }

    // Runs every delegate of the list; the list may change while it runs.
    public static void Execute(List<EventDelegate> list) {
        if (list == null)
            return;
        for (int i = 0; i < list.Count; i++)
            list[i]?.Execute();
    }
}

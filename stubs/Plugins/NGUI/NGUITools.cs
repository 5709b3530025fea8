// Stand-in for NGUI (the UI plug-in): NGUITools, the helpers the game calls.
using UnityEngine;

public static class NGUITools {
    // A copy of `prefab` as a child of `parent`: local position, rotation and scale reset, the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab) {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null) {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // Destroys `obj`; a GameObject leaves its parent at once, so it no longer counts among the children.
    public static void Destroy(Object obj) {
        if (obj == null)
            return;
        if (obj is GameObject go)
            go.transform.parent = null;
        Object.Destroy(obj);
    }

    // A random integer from min to max, both included.
    public static int RandomRange(int min, int max) {
        if (min == max)
            return min;
        return Random.Range(min, max + 1);
    }
}

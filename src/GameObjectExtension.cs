/*
 * Adds GameObject extension methods that call GameObjectUtils, acting on the object and all of its
 * descendants. DisableColliders moves the whole hierarchy to layer 0 when no layer is given, while
 * EnableColliders given no layer leaves layers unchanged.
 */
using UnityEngine;

public static class GameObjectExtension
{
    public static void EnableColliders(this GameObject obj, int? layer = null)
    {
        GameObjectUtils.setColliders(obj, true, layer);
    }
    public static void DisableColliders(this GameObject obj, int? layer = null)
    {
        if (layer == null)
            layer = 0;
        GameObjectUtils.setColliders(obj, false, layer);
    }

    public static void EnableRenderers(this GameObject obj)
    {
        GameObjectUtils.setRenderers(obj, true);
    }

    public static void DisableRenderers(this GameObject obj)
    {
        GameObjectUtils.setRenderers(obj, false);
    }

    public static bool HaveCollider(this GameObject obj)
    {
        return GameObjectUtils.haveColliders(obj);
    }
}

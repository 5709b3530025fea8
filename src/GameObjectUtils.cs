/*
 * Recursive helpers that visit a GameObject and every descendant transform. haveColliders searches
 * depth-first and returns true at the first collider it finds. setColliders switches each collider
 * and, when a layer is given, assigns that layer to every object, including objects without a
 * collider. setRenderers switches each Renderer it finds.
 */
using UnityEngine;

public class GameObjectUtils
{
    public static bool haveColliders(GameObject obj)
    {
        if (obj.GetComponent<Collider>())
            return true;
        foreach (Transform child in obj.transform)
        {
            if (haveColliders(child.gameObject))
                return true;
        }
        return false;
    }

    public static void setColliders(GameObject obj, bool enabled, int? layer)
    {
        if (obj.GetComponent<Collider>())
        {
            obj.GetComponent<Collider>().enabled = enabled;
        }
        if (layer != null)
            obj.layer = (int)layer;
        foreach (Transform child in obj.transform)
        {
            setColliders(child.gameObject, enabled, layer);
        }
    }

    public static void setRenderers(GameObject obj, bool enabled)
    {
        Renderer ren = obj.GetComponent<Renderer>();
        if (ren)
        {
            if (enabled)
            {
                ren.enabled = true;
            }
            else
            {
                ren.enabled = false;
            }
        }
        foreach (Transform child in obj.transform)
        {
            setRenderers(child.gameObject, enabled);
        }
    }
    
}

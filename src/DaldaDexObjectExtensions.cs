/*
 * Computes a world-space box around a GameObject and its children, from either their renderers or
 * their colliders. Both methods can set the root's rotation to identity while measuring and
 * restore it afterwards, so the box follows the object's own axes rather than its current
 * orientation.
 */
using UnityEngine;

public static class DaldaDexObjectExtensions {
    public static Bounds CalculateBounds(this GameObject go, bool identityRotation = true) {
        Quaternion currentRotation = go.transform.rotation;

        if (identityRotation) {
            go.transform.rotation = Quaternion.identity;
        }

        // Starting from a zero-size box at the pivot means the result always contains the pivot,
        // even when no child qualifies.
        var bounds = new Bounds(go.transform.position, Vector3.zero);
        Component[] renderers = go.GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer render in renderers) {
            // A renderer is skipped whenever its own GameObject also carries a SpriteRenderer.
            if (render.gameObject.GetComponent<SpriteRenderer>() != null) continue;

            // Bounds exclusion tag
            if (render.name.Length == 0 || render.name[0] != '_') {
                if (render.enabled && render.gameObject.activeInHierarchy) {
                    bounds.Encapsulate(render.bounds);
                }
            }
        }

        if (identityRotation) {
            go.transform.rotation = currentRotation;
        }

        return bounds;
    }

    public static Bounds CalculateColliderBounds(this GameObject go, bool identityRotation = true) {
        Quaternion currentRotation = go.transform.rotation;

        if (identityRotation) {
            go.transform.rotation = Quaternion.identity;
            // Collider bounds come from the physics engine, which has to see the new rotation
            // before they are read.
            Physics.SyncTransforms();
        }

        var bounds = new Bounds(go.transform.position, Vector3.zero);
        Component[] colliders = go.GetComponentsInChildren(typeof(Collider));
        foreach (Collider col in colliders) {
            // Bounds exclusion tag
            if (col.name.Length == 0 || col.name[0] != '_') {
                if (col.enabled && col.gameObject.activeInHierarchy) {
                    bounds.Encapsulate(col.bounds);
                }
            }
        }

        if (identityRotation) {
            go.transform.rotation = currentRotation;
        }

        return bounds;
    }
}

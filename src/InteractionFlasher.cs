/*
 * Keeps a list of objects to highlight, which can be filled from the editor with the object of
 * every renderer under this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractionFlasher : MonoBehaviour
{

    public List<GameObject> highlightRenderers;


    [ContextMenu("Get Renderers in Children")]
    public void gatherAllRenderers() {
        // Cleared first so re-running replaces the list instead of adding duplicates; this
        // object's own renderer is included too.
        highlightRenderers.Clear();

        Renderer[] lr = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < lr.Length; i++)
        {
            highlightRenderers.Add(lr[i].gameObject);
        }

    }

}

/*
 * Base component whose virtual updateEditor hook does nothing until a subclass overrides it.
 */
using UnityEngine;

public class CustomObjectPlacer : MonoBehaviour
{
    public virtual void updateEditor() { }
}

/*
 * Disables the listed behaviours in Awake unless an EditorGui singleton already exists.
 */
using UnityEngine;

public class DisableIfNotEditor : MonoBehaviour
{
    public MonoBehaviour[] toDisable;

    private void Awake()
    {
        if ( EditorGui.singletonExists ) return;

        for ( var i = 0; i < toDisable.Length; i++ )
        {
            toDisable[i].enabled = false;
        }
    }
}

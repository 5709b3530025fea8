using UnityEngine;

/// <summary>
/// Makes an object clickable through its colliders on the gizmo layer. The editor camera sends no
/// mouse messages, so EditorGui raycasts the gizmo layer itself and calls OnMouseDown on the
/// handle of the object hit, which then becomes the editor's selection.
/// </summary>
public class GizmoHandle : MonoBehaviour {

    public void OnMouseDown() {
        if (!EditorGui.singletonExists || EditorGui.Self.selectedObjects.Contains(gameObject))
            return;
        EditorGui.Self.selectGameObject(gameObject);
    }
}

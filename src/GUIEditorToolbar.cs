/*
 * Draws a small draggable toolbar at the bottom of the screen that holds a rotation step and axis,
 * plus buttons that forward snap, clone, placement-mode and selection-mode actions to
 * EditorGui.Self. getRotationAngle turns the chosen angle and axis into a rotation.
 */
using UnityEngine;
using System;


public class GUIEditorToolbar {

    public float height = 50f;
    string mouseOver = null;

    public Rect windowRect;

    int selectedAxes = 1;
    float angle = 90f;
    string[] axis = new string[] {"x", "y", "z"};

    public GUIEditorToolbar() {
        float w = 400f;
        // Pinned to the bottom edge; e.g. on a 1920-wide screen x = 1920 - 400 - 260 - 145 = 1115.
        windowRect = new Rect((Screen.width - w) - 260 - 145, Screen.height - height, w, height);
    }
    
    /// <summary>
    /// Mouse y is flipped from bottom-origin input to top-origin GUI coordinates before the hit
    /// test.
    /// </summary>
    public bool MouseHover() {
        Vector2 vec = new Vector2(
                Input.mousePosition.x,
                Screen.height - Input.mousePosition.y);

        if (windowRect.Contains(vec)) {
            return true;
        }

        return false;
    }

    public void OnGui() {
        windowRect = GUI.Window(
            669,
            windowRect,
            new GUI.WindowFunction(DoWindow),
            new GUIContent("Rotate(Key:R)  Snap to                     Placing    Selection" + '\u0006' , "Rotation"));
    }

    void DoWindow(int windowID) {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUILayout.BeginHorizontal();
        

        string tmpAngle = GUILayout.TextField(angle.ToString("##"), GUILayout.Width(30));
        // A failed parse, such as an empty field, leaves the previous angle in place.
        try {
            angle = float.Parse(tmpAngle, System.Globalization.CultureInfo.InvariantCulture);
        } catch { }

        selectedAxes = GUILayout.Toolbar (selectedAxes, axis, GUILayout.Width(70));

        GUILayout.Space(3);

        if (GUILayout.Button("floor", GUILayout.Width(40))) {
            EditorGui.Self.snapSelectionToFloor();
        }

        if (GUILayout.Button("Clone:Alt+D", GUILayout.Width(85))) {
            EditorGui.Self.cloneSelection();
        }

        GUILayout.Space(3);

        if (GUILayout.Button(EditorGui.Self.placeMode.ToString(), GUILayout.Width(57))) {
            if (EditorGui.Self.placeMode == EditorGui.PlaceMode.Bottom) {
                EditorGui.Self.placeMode = EditorGui.PlaceMode.Pivot;
            } else {
                EditorGui.Self.placeMode = EditorGui.PlaceMode.Bottom;
            }
        }

        GUILayout.Space(3);

        if (GUILayout.Button(EditorGui.Self.selectMode.ToString(), GUILayout.Width(60))) {
            if (EditorGui.Self.selectMode == EditorGui.SelectMode.Normal) {
                // deselectGameObject(true) is called before the mode changes, in both directions.
                EditorGui.Self.deselectGameObject(true);
                EditorGui.Self.selectMode = EditorGui.SelectMode.Multi;
            } else {
                EditorGui.Self.deselectGameObject(true);
                EditorGui.Self.selectMode = EditorGui.SelectMode.Normal;
            }

        }

        GUILayout.EndHorizontal();

        // The tooltip from this repaint is overwritten by a fixed marker while the mouse is over
        // the window.
        if (Event.current.type == EventType.Repaint) mouseOver = GUI.tooltip;

        Vector2 vec = new Vector2(
                Input.mousePosition.x,
                Screen.height - Input.mousePosition.y);

        if (windowRect.Contains(vec)) {
            mouseOver = "EditorToolbar";
        }
    }

    public Quaternion getRotationAngle() {
        Vector3 result = new Vector3();
        // selectedAxes indexes the vector (0 x, 1 y, 2 z); e.g. axis y with angle 90 gives
        // Euler(0, 90, 0).
        result[selectedAxes] = angle;
        
        return Quaternion.Euler(result);
    }
}

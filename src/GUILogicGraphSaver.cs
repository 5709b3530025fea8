using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks to save the logic graphs changed in the logic editor before the scene is saved, reloaded
/// or left. Update is given the open editor every GUI pass and remembers it once its graph has
/// changes. open(done) shows the list of changed graphs with Save all / Discard / Cancel; Save all
/// writes each graph back to its .logic file (LogicEngineGraph.saveToFile), Discard forgets the
/// changes, and both then call done. Cancel closes the dialog without calling done. With nothing
/// changed, done is called at once. done may be null when only the saving is wanted.
/// </summary>
public class GUILogicGraphSaver {
    public Rect windowRect = new Rect(Screen.width / 2 - 175, Screen.height / 2 - 125, 350, 250);

    List<LogicEngineEditor> changedEditors = new List<LogicEngineEditor>();
    Action onDone;
    bool opened;
    Vector2 scrollPosition;

    public void open(Action done) {
        // Editors saved since they were remembered have nothing left to ask about.
        changedEditors.RemoveAll(e => !e.changed);
        if (changedEditors.Count == 0) {
            opened = false;
            if (done != null)
                done();
            return;
        }
        onDone = done;
        opened = true;
    }

    public void Update(LogicEngineEditor editor) {
        if (editor != null && editor.changed && !changedEditors.Contains(editor))
            changedEditors.Add(editor);
    }

    public bool MouseHover() {
        if (!opened)
            return false;
        Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        return windowRect.Contains(point);
    }

    public void OnGui() {
        if (!opened)
            return;
        windowRect = GUI.ModalWindow(99430, windowRect, DoWindow, "Save logic graphs?");
    }

    void DoWindow(int windowID) {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUILayout.BeginVertical();
        GUILayout.Label("These logic graphs have unsaved changes:");
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        foreach (LogicEngineEditor editor in changedEditors) {
            GUILayout.Label(editor.graphName);
        }
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Save all")) {
            foreach (LogicEngineEditor editor in changedEditors)
                editor.save();
            finish();
        }
        if (GUILayout.Button("Discard")) {
            foreach (LogicEngineEditor editor in changedEditors)
                editor.changed = false;
            finish();
        }
        if (GUILayout.Button("Cancel")) {
            opened = false;
            onDone = null;
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    void finish() {
        changedEditors.Clear();
        opened = false;
        Action done = onDone;
        onDone = null;
        if (done != null)
            done();
    }
}

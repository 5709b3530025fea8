using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Editor window listing the prefabs under a Resources folder. Picking one calls the callback with
/// its Resources path (folder + name); "None" calls it with an empty string. The owner draws it by
/// calling OnGui and drops it in the callback.
/// </summary>
public class GUIResourceSelector {
    public Rect windowRect = new Rect(0, 0, 200, 300);

    string folder;
    Action<string> onSelect;
    List<string> names = new List<string>();
    string filter = string.Empty;
    Vector2 scrollPosition;

    public GUIResourceSelector(string folder, Action<string> onSelect) {
        this.folder = folder;
        this.onSelect = onSelect;
        foreach (UnityEngine.Object resource in Resources.LoadAll(folder, typeof(GameObject))) {
            if (!names.Contains(resource.name))
                names.Add(resource.name);
        }
        names.Sort(StringComparer.OrdinalIgnoreCase);
    }

    public void OnGui() {
        windowRect = GUI.Window(676, windowRect, DoWindow, new GUIContent(folder.TrimEnd('/'), "Object"));
    }

    void DoWindow(int windowID) {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Search", GUILayout.Width(50));
        filter = GUILayout.TextField(filter);
        GUILayout.EndHorizontal();

        if (GUILayout.Button("None")) {
            onSelect(string.Empty);
        }

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        foreach (string name in names) {
            // Case-insensitive substring filter.
            if (filter != string.Empty && name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0)
                continue;
            if (GUILayout.Button(name)) {
                onSelect(folder + name);
                break;
            }
        }
        GUILayout.EndScrollView();

        GUILayout.EndVertical();
    }
}

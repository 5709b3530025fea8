/*
 * Draws a draggable catalog window that lists key/value text entries from CatalogManager, filtered
 * by a search string, and lets the user add, delete, edit, import and export them or switch
 * language. One constructor opens a free editor; the other opens a selection dialog that hides
 * delete, import and export and, on Ok, passes the chosen key and a caller-supplied object to a
 * callback. OnGui must be called from the host's OnGUI each frame, and it stops drawing once the
 * dialog is closed.
 */
using UnityEngine;

public class GUICatalogManager {

    public delegate void OnSelection(string key, object param);

    
    string mouseOver = null;

    /// <summary>
    /// Sized from the screen at construction; e.g. a 1920x1080 screen gives 1900 by 1000.
    /// </summary>
    int width = Screen.width - 20;
    int height = Screen.height - 80;

    public Rect windowRect;

    Vector2 scrollPos = Vector2.zero;
    string selectedKey = string.Empty;

    bool opened = true;

    bool selectionMode = false;

    OnSelection callback;
    object param;

    /// <summary>
    /// Static, so the filter text is shared by every catalog window and survives between openings.
    /// </summary>
    private static string filter = string.Empty;

    public GUICatalogManager() {
        if(windowRect.width == 0f) {
            windowRect = new Rect(10f, 70f, width, height);
        }
    }

    public GUICatalogManager(string selected, OnSelection callback, object param) {
        if(windowRect.width == 0f) {
            // The selection dialog is narrower: with a 1900 width the window is 1900 - 60 - 320 =
            // 1520 wide.
            windowRect = new Rect(80f, 40f, width - 60 - 320, height);
        }

        selectedKey = selected;
        selectionMode = true;

        this.callback = callback;
        this.param = param;
    }

    public string MouseHover() {
        return mouseOver;
    }

    public void OnGui() {
        if (!opened) return;
        if(!selectionMode) LEGUIHelper.updateGUI();

        windowRect =  GUI.Window(
            0,
            windowRect,
            new GUI.WindowFunction(DoWindow),
            new GUIContent("Catalog",  string.Empty));
    }

    void DoWindow(int windowID) {
        string tmpValue = string.Empty;
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        
        GUIStyle labelskin = new GUIStyle(GUI.skin.label);
        labelskin.border = GUI.skin.button.border;
        labelskin.padding = GUI.skin.button.padding;

        GUIStyle skin = new GUIStyle(GUI.skin.button);
        skin.wordWrap = true;
        skin.alignment = TextAnchor.UpperLeft;

        GUILayout.BeginHorizontal();

        if (GUILayout.Button("new", GUILayout.Width(50))) {
            LEGUIHelper.openNameSelector("New key", (name, param) => {
                CatalogManager.addKey(name);
                // Setting the filter to the new key makes the list show it, since nothing is
                // listed while the filter is empty.
                filter = name;
            });
        }

        if (!selectionMode) {
            if (GUILayout.Button("delete", GUILayout.Width(50))) {
                if (selectedKey != string.Empty) {
                    CatalogManager.deleteKey(selectedKey);
                }
            }
        }
        
        GUILayout.Space(50);
        GUILayout.Label("Language:", GUILayout.Width(75));
        if (GUILayout.Button(CatalogManager.currentLanguage, GUILayout.Width(100))) {
            LEGUIHelper.openNameSelector("Language", (name,param) => {
                CatalogManager.loadCatalog(name);
                // Clearing the key keeps a key chosen under the old language from being carried
                // into the newly loaded catalog.
                selectedKey = string.Empty;
            }, CatalogManager.languages);
        }

        if(!selectionMode) {
            if (GUILayout.Button("Export", GUILayout.Width(70))) {
                EvilFileBrowser.Open(
                    Application.streamingAssetsPath,
                    EvilFileBrowserMode.newFile,
                    (path) => {
                        CatalogManager.export(path);
                    },
                    string.Empty,
                    "Export Catalog");
            }

            if (GUILayout.Button("Import", GUILayout.Width(70))) {
                EvilFileBrowser.Open(
                    Application.streamingAssetsPath,
                    EvilFileBrowserMode.openFile,
                    (path) => {
                        CatalogManager.import(path);
                    },
                    string.Empty,
                    "Import Catalog");
            }
        }

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Filter", GUILayout.Width(50));
        filter = GUILayout.TextField(filter, GUILayout.Width(100));
        GUILayout.EndHorizontal();

        scrollPos = GUILayout.BeginScrollView(scrollPos);

        // With an empty filter no keys are listed; matching is a case-insensitive substring test.
        if (!filter.IsNullOrEmpty()) {
            foreach (var key in CatalogManager.Self.getKeys()) {
                if (!key.ToLower().Contains(filter.ToLower())) {
                    continue;
                }
                GUILayout.BeginHorizontal();

                var r = GUILayoutUtility.GetRect(new GUIContent(key, key), labelskin, GUILayout.Width(200));

                if (selectedKey == key) {
                    GUI.color = Color.green;
                }
                if (GUI.Button(r, key, skin)) {
                    selectedKey = key;
                }
                // The colour is reset right after the key button so only the selected key is
                // tinted green.
                GUI.color = Color.white;

                tmpValue = GUILayout.TextArea(CatalogManager.Self[key]);

                // Only changed text is written back, so unchanged frames never call modifyValue.
                if (tmpValue != CatalogManager.Self[key]) {
                    CatalogManager.modifyValue(key, tmpValue);
                }

                GUILayout.Space(10);
                GUILayout.EndHorizontal();
            }
        }
        GUILayout.EndScrollView();

        if (selectionMode) {
            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Ok", GUILayout.Width(70))) {
                // The selected key may still be empty here if nothing was picked.
                callback(selectedKey, param);
                opened = false;
            }

            if (GUILayout.Button("Cancel", GUILayout.Width(70))) {
                opened = false;
            }

            GUILayout.EndHorizontal();
        }


        // The tooltip is read on repaint, then replaced with a fixed marker whenever the mouse is
        // inside the window; y is flipped because Input.mousePosition counts from the bottom while
        // GUI rectangles count from the top.
        if (Event.current.type == EventType.Repaint) mouseOver = GUI.tooltip;


        Vector2 vec = new Vector2(
                Input.mousePosition.x,
                Screen.height - Input.mousePosition.y);

        if (windowRect.Contains(vec)) {
            mouseOver = "catalogInspector";
        }
    }
}

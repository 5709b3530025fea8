/*
 * Draws the "Scene logics" window. It lists the logic-engine dummy units registered with
 * SceneManager under "logicEngineDummy", then the .logic files in the current scene logics folder
 * that no unit refers to. When the selected object is a ScenePrefab unit, only units under that
 * prefab are listed; otherwise units inside any prefab are hidden. For each listed unit, the code
 * checks on disk that its logic file exists, fills in an empty aiFileName when a derived file
 * exists, and offers an X button that queues removal when the file is missing. The Add button
 * opens a second "New logic" window, whose Ok passes the typed name and chosen file to
 * EditorGui.Self.AddSceneLogic.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class GUILogicEngineDummySelector
{
    string mouseOver;
    GUIStyle style;
    public Rect windowRect;
    int width = 150;
    private Vector2 scrollPosition;

    private string newSceneLogicName = string.Empty;

    public GUILogicEngineDummySelector()
    {
        // Zero border, padding and margin let rows drawn with this style pack tightly.
        style = new GUIStyle(GUI.skin.label);
        style.normal.background = new Texture2D(1, 1);
        style.border = new RectOffset(0, 0, 0, 0);
        style.padding = style.border;
        style.margin = style.border;
        if (windowRect.width == 0)
        {
            // The window is a 150-pixel column at the right edge of the editor camera, starting
            // 220 pixels down and ending at the bottom of the camera view.
            windowRect = new Rect(EditorCamera.SelfCam.pixelWidth - width,220, width,
                                 EditorCamera.SelfCam.pixelHeight - 170 - 50);
        }
        
        addWindowRect = new Rect(Screen.width / 2f + 100, 200, 200,100);
    }
    public bool MouseHover()
    {
        Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        if (windowRect.Contains(point))
        {
            return true;
        }
        return false;
    }
    public void OnGui()
    {
        windowRect = GUI.Window(667, windowRect, DoWindow, new GUIContent("Scene logics", "Object"));
        // showAddWindow is set by the Add button and cleared by either Cancel or Ok in the add
        // window.
        if (showAddWindow)
        {
            addWindowRect = GUI.Window(668, addWindowRect, DoAddWindow, new GUIContent("New logic", "Object"));
        }
    }
    private bool showAddWindow;
    public Rect addWindowRect;
    private string logicFile;
    void DoAddWindow(int windowID)
    {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Name", GUILayout.ExpandWidth(false));
        newSceneLogicName = GUILayout.TextField(newSceneLogicName);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Logic", GUILayout.ExpandWidth(false));
        string logic = string.Empty;
        // "<empty>" shows until the file browser callback stores a chosen path on a later frame.
        if (logicFile != null) logic = logicFile;
        else logic = "<empty>";
        if (GUILayout.Button(logic))
        {
            EvilFileBrowser.Open(Application.streamingAssetsPath + "/LogicEngine/", EvilFileBrowserMode.openFile, (file) =>
            {
                logicFile = file;
            }, ".logic");
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Cancel"))
        {
            showAddWindow = false;
        }

        // logicFile is reset here, and the name is reset by the Add button, so each new logic
        // starts blank.
        if (GUILayout.Button("Ok"))
        {
            EditorGui.Self.AddSceneLogic(newSceneLogicName,logicFile);
            showAddWindow = false;
            logicFile = null;
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }
    void DoWindow(int windowIDTag)
    {
        GameUnit selectedGU = null;

        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.BeginVertical();
        // This can be null, so both loops below check for it.
        List<GameUnitConnector> game_units = SceneManager.Self.getRegisteredGameunits("logicEngineDummy");
        var dummy = EditorGui.Self.selectedObject as GameObject;
        GameUnitConnector selectedUC = null;
        if (dummy != null)
        {
            selectedUC = dummy.GetComponent<GameUnitConnector>();
        }
        List<GameUnitConnector> lstRemove = new List<GameUnitConnector>();

        if (game_units != null)
        {
            foreach (var item in game_units)
            {
                if (item == null) continue;
                if (selectedUC == null || selectedUC.gameUnit.gameUnitName != "ScenePrefab")
                {
                    if (SceneManager.Self.GetRootScenePrefab(item.transform) != null)
                    {
                        //this item is part of a prefab, skip this one
                        continue;
                    }
                }
                else
                {
                    //we are editing a scene prefab
                    if (SceneManager.Self.GetRootScenePrefab(item.transform) != selectedUC.GetComponent<ScenePrefab>())
                    {
                        //this item is part of another prefab, skip this one
                        continue;
                    }
                }
                // The selected unit's row is tinted blue, and the tint is reset to white at the
                // end of the row; selectedGU is used by the Add/Delete bar below.
                if (item.gameObject == EditorGui.Self.selectedObject)
                {
                    GUI.backgroundColor = new Color(0.5f, 0.5f, 1);
                    selectedGU = item.gameUnit;
                }
                GUILayout.BeginHorizontal();
                // The label is the extension of the logic ID, so "Foo.Door" shows as ".Door".
                if (GUILayout.Button(Path.GetExtension(item.gameUnit.gameUnitLogicID), style))
                {
                    EditorGui.Self.selectGameObject(item.gameObject, true);
                }
                //fixing
                var fileName = item.aiFileName;
                var fix = false;
                string fullPath;
                // With no aiFileName, the path comes from the second dot-separated part of the
                // logic ID, so "Foo.Door" gives "<relative scene logics path>/Door.logic". The
                // derived name is stored only if that file exists.
                if (string.IsNullOrEmpty(fileName))
                {
                    fix = true;
                    fileName = EditorGui.Self.currentRelativeSceneLogicsPath + "/" + item.gameUnit.gameUnitLogicID.Split('.')[1] + ".logic";
                    var logicFilePath = Application.streamingAssetsPath + "/" + GameOptions.aiPath + "/";
                    fullPath = logicFilePath + fileName;
                }
                else
                {
                    fullPath = Application.streamingAssetsPath + "/" + GameOptions.aiPath + "/" + fileName;
                }
                if (!File.Exists(fullPath))
                {
                    if (GUILayout.Button("X", style))
                    {
                        lstRemove.Add(item);
                    }
                }
                else
                {
                    if (fix)
                    {
                        Debug.LogError("fixed " + item.aiFileName);
                        item.aiFileName = fileName;
                    }
                }
                GUILayout.EndHorizontal();
                GUI.backgroundColor = Color.white;
            }
        }

        GUILayout.Label("-UNLINKED-", style);
        var dir = EditorGui.Self.currentSceneLogicsPath;
        if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
        DirectoryInfo info = new DirectoryInfo(dir);
        // A file counts as linked when its name contains the file-name part of any unit's
        // aiFileName.
        foreach(var f in info.GetFiles("*.logic"))
        {
            bool exists = false;
            if (game_units != null)
            {
                foreach (var item in game_units)
                {
                    var name = item.aiFileName;
                    if (name != null && f.Name.Contains(Path.GetFileName(name)))
                    {
                        exists = true;
                        break;
                    }
                }
            }
            if (!exists)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(f.Name, style);
                if (GUILayout.Button("X", style))
                {
                    f.Delete();
                    // The companion meta path swaps every "logic" in the full path for "meta", so
                    // "a.logic" becomes "a.meta".
                    var m = f.FullName.Replace("logic", "meta");
                    if (File.Exists(m))
                    {
                        File.Delete(m);
                    }
                }
                GUILayout.EndHorizontal();
            }
        }

        GUILayout.EndVertical();
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        // Add and Delete appear only when a scene file is open, the editor is not in play mode,
        // and the selected unit is not inside a scene prefab.
        if (EditorGui.filename != string.Empty && !EditorGui.Self.playMode())
        {
            if ((selectedGU == null || SceneManager.Self.GetRootScenePrefab(selectedGU.gameObject.transform) == null))
            {
                if (GUILayout.Button("Add"))
                {
                    newSceneLogicName = string.Empty;
                    showAddWindow = true;
                }
                GUILayout.FlexibleSpace();
                if (selectedGU != null && GUILayout.Button("Delete"))
                {
                    
                    EditorGui.Self.deselectGameObject(true);
                    game_units.Remove(selectedUC);
                    EditorGui.Self.DeleteSceneLogic(selectedGU);
                }
            }
        }
        GUILayout.EndHorizontal();


        if (Event.current.type == EventType.Repaint)
        {
            mouseOver = GUI.tooltip;
        }
        Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        if (windowRect.Contains(point))
        {
            mouseOver = "logicEngineDummySelector";
        }
        // Queued removals run after both lists are drawn, so game_units is not changed while the
        // loops above enumerate it.
        foreach (var p in lstRemove)
        {
            Debug.LogError("REMOVED BROKEN LOGIC: " + p.aiFileName);
            game_units.Remove(p);
            SceneManager.Self.removeGameUnit(p.gameUnit, false);
        }
    }

    /// <summary>
    /// Selects the connector's object and switches the editor to sub-tool 1.
    /// </summary>
    private void openGraph(GameUnitConnector connector)
    {
        EditorGui.Self.selectGameObject(connector.gameObject, true);
        EditorGui.Self.selectedSubTool = 1;
    }
}

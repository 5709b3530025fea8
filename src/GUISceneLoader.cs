/*
 * Shows a centered window for opening, creating or deleting scene and prefab files kept under
 * StreamingAssets in Scenes and Prefabs. open creates a host GameObject carrying this component
 * and stores the two callbacks; Start lists the *.scene files in both folders and loads any
 * matching .png previews; OnGUI draws the window on each GUI pass through onWindow. Opening or
 * creating an entry goes through getSelection, which destroys the host and returns the relative
 * path passed to onOpen or onNew. Name and confirmation prompts use LEGUIHelper's name selector;
 * while it is open, the window is drawn as an ordinary window instead of a modal one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GUISceneLoader : MonoBehaviour
{
    /// <summary>
    /// The callbacks receive the mode and the relative path from getSelection; for a new file they
    /// also receive the base scene name, or "prefab".
    /// </summary>
    public delegate void OnNewDelegate(EditorGui.Mode mode, string filename, string unityScene);
    public delegate void OnOpenDelegate(EditorGui.Mode mode, string filename);
    
    /// <summary>
    /// preview stays null when no matching .png exists.
    /// </summary>
    struct SceneInfo
    {
        public FileInfo info;
        public Texture2D preview;
    }

    SceneInfo[] scenes;
    SceneInfo[] prefabs;
    int width = 250;
    int height = 350;
    Vector2 slider = Vector2.zero;
    GUIStyle style;
    string selected = string.Empty;
    public string unityScene = string.Empty;
    /// <summary>
    /// Static, so the chosen tab carries over to the next loader.
    /// </summary>
    public static EditorGui.Mode mode = EditorGui.Mode.Scene;
    List<string> baseScenes = new List<string>();
    OnNewDelegate onNew;
    OnOpenDelegate onOpen;
    string searchString = string.Empty;
    /// <summary>
    /// listToShow caches the filtered list and is rebuilt only when the search text differs from
    /// oldSearchString; setting oldSearchString to empty and listToShow to null forces a rebuild.
    /// </summary>
    string oldSearchString = string.Empty;
    bool initModal;
    private List<SceneInfo> listToShow;
    private EditorGui.Mode oldMode;

    /// <summary>
    /// The callbacks must be set before the first frame, since only the window's buttons invoke
    /// them.
    /// </summary>
    public static void open(OnNewDelegate onNew, OnOpenDelegate onOpen)
    {
        GameObject go = new GameObject("SceneLoader");
        GUISceneLoader gui = go.AddComponent<GUISceneLoader>();
        gui.onNew = onNew;
        gui.onOpen = onOpen;
    }

    void Start()
    {
        width = 500;
        // Replaces the field defaults: 500 px wide and 220 px shorter than the screen.
        height = Screen.height - 220;
        string folder = Application.streamingAssetsPath + "/Scenes/";
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        DirectoryInfo dir = new DirectoryInfo(folder);
        FileInfo[] info = dir.GetFiles("*.scene");
        scenes = new SceneInfo[info.Length];
        for (int i = 0; i < info.Length; i++)
        {
            scenes[i].info = info[i];
            // A preview is named after the full file name plus .png, so level1.scene pairs with
            // level1.scene.png; LoadImage resizes the 1x1 texture to the image.
            if (File.Exists(folder + info[i].Name + ".png"))
            {
                scenes[i].preview = new Texture2D(1, 1);
                scenes[i].preview.LoadImage(File.ReadAllBytes(folder + info[i].Name + ".png"));
                scenes[i].preview.filterMode = FilterMode.Point;
            }
        }

        folder = Application.streamingAssetsPath + "/Prefabs/";
        dir = new DirectoryInfo(folder);
        info = dir.GetFiles("*.scene");
        prefabs = new SceneInfo[info.Length];
        for (int i = 0; i < info.Length; i++)
        {
            prefabs[i].info = info[i];
            if (File.Exists(folder + info[i].Name + ".png"))
            {
                prefabs[i].preview = new Texture2D(1, 1);
                prefabs[i].preview.LoadImage(File.ReadAllBytes(folder + info[i].Name + ".png"));
                prefabs[i].preview.filterMode = FilterMode.Point;
            }
        }
        gameObject.name = "SceneSelector";
    }

    void OnGUI()
    {
        // Built here because GUI.skin is only available inside OnGUI.
        if (style == null)
        {
            style = new GUIStyle(GUI.skin.button);
            style.padding = new RectOffset(2, 2, 2, 2);
        }

        // Centers the window: on a 1920x1080 screen with width 500 and height 860, this gives x
        // 710 and y 110.
        Rect rect = new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height);

        if (!LEGUIHelper.nameSelectorOpened)
        {
            GUI.ModalWindow(99201, rect, onWindow,string.Empty);
        }
        else
        {
            GUI.Window(99202, rect, onWindow,string.Empty);
            // On the first frame with the selector open, only initModal is set; from the next
            // frame on, updateGUI runs on every OnGUI call.
            if (initModal)
            {
                LEGUIHelper.updateGUI();
            }
            else
            {
                initModal = true;
            }
        }
    }

    void onWindow(int id)
    {
        GUILayout.BeginVertical();
        // The toolbar index is cast directly to EditorGui.Mode, so indices 0 and 1 must match
        // Scene and Prefab.
        mode = (EditorGui.Mode)GUILayout.Toolbar((int)mode, new string[] { "Scenes", "Prefabs" });
        if (mode != oldMode)
        {
            // With an empty search, the comparison below finds no change, and the null list falls
            // back to the new tab's full list; with a non-empty search, clearing oldSearchString
            // makes it re-filter.
            oldSearchString = string.Empty;
            oldMode = mode;
            listToShow = null;
        }

        GUILayout.BeginHorizontal();
        GUILayout.Label("Search");
        GUI.SetNextControlName("searchField");
        searchString = GUILayout.TextField(searchString);
        if (!LEGUIHelper.nameSelectorOpened)
        {
            GUI.FocusControl("searchField");
        }
        GUILayout.EndHorizontal();

        slider = GUILayout.BeginScrollView(slider);
        SceneInfo[] curScenes = scenes;        
        if (mode == EditorGui.Mode.Prefab)
        {
            curScenes = prefabs;
        }
        // Splits the search on spaces and keeps names that contain every term, ignoring case:
        // "forest night" keeps Night_Forest.scene and drops forest.scene.
        if(searchString != oldSearchString)
        {
            oldSearchString = searchString;
            listToShow = curScenes.ToList<SceneInfo>();
            string[] searchArgs = searchString.Split(new char[]{' '},StringSplitOptions.RemoveEmptyEntries);
            for(int i = 0; i < curScenes.Length; i++){
                for(int j = 0; j < searchArgs.Length; j++){
                    if(!curScenes[i].info.Name.ToLower().Contains(searchArgs[j].ToLower())){                        
                        listToShow.Remove(curScenes[i]);
                        break;
                    }
                }
            }
        }
        if(listToShow == null){
            listToShow = curScenes.ToList<SceneInfo>();
        }
        foreach (SceneInfo scene in listToShow)
        {
            // Files whose names start with a dot are skipped.
            if (scene.info.Name[0] == '.')
                continue;
            // The name without the extension, e.g. a.b.scene shows as a.b.
            string sceneName = Path.GetFileNameWithoutExtension(scene.info.Name);
            GUILayout.BeginHorizontal();
            // Clicking a preview opens that entry; getSelection destroys the loader.
            if (GUILayout.Button(scene.preview, style, GUILayout.Width(64), GUILayout.Height(64)))
            {
                selected = sceneName;
                onOpen.Invoke(mode, getSelection());
            }
            GUILayout.Label(sceneName);
            GUILayout.FlexibleSpace();

            if (GUILayout.Button("Delete", GUILayout.Width(50)))
            {
                LEGUIHelper.openNameSelector("Delete " + sceneName, delegate (string name, object param)
                {
                    // The delete runs only when the single "yes" choice is picked.
                    if (name == "yes")
                    {
                        EditorGui.deleteScene(sceneName + ".scene", mode);
                        // Rerunning Start reloads both lists, and the cached filtered list is
                        // rebuilt from them.
                        Start();
                        oldSearchString = string.Empty;
                        listToShow = null;
                    }
                }, new string[] { "yes" });
            }

            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Create new"))
        {
            if (mode == EditorGui.Mode.Scene)
            {
                // Creating a scene chains two prompts, first the base scene and then the file
                // name, and calls onNew only after the second.
                LEGUIHelper.openNameSelector("Base scene", delegate (string name, object param)
                {
                    unityScene = name;
                    LEGUIHelper.openNameSelector("Name", delegate (string filename, object param2)
                    {
                        selected = filename;
                        onNew.Invoke(mode, getSelection(), unityScene);
                    });
                }, baseScenes.ToArray());
            }
            if (mode == EditorGui.Mode.Prefab)
            {
                LEGUIHelper.openNameSelector("Name", delegate (string name, object param)
                {
                    selected = name;
                    // Prefabs pass "prefab" in place of a base scene.
                    unityScene = "prefab";
                    onNew.Invoke(mode, getSelection(), unityScene);
                });
            }

        }
        if (GUILayout.Button("Cancel"))
        {
            // Cancel closes the loader without calling either callback.
            Destroy(gameObject);
        }
        GUILayout.EndHorizontal();

        GUILayout.Space(5);
        GUILayout.EndVertical();
    }

    public string getSelection()
    {
        // Unity's Destroy takes effect after the current frame, so the path is still returned;
        // Scene mode with "level1" selected gives "Scenes/level1.scene", and an empty selection
        // gives an empty string.
        Destroy(gameObject);
        if (selected == string.Empty)
            return string.Empty;

        if (mode == EditorGui.Mode.Scene)
        {
            return "Scenes/" + selected + ".scene";
        }
        else
        {
            return "Prefabs/" + selected + ".scene";
        }
    }
}

/*
 * Shows an IMGUI window for browsing and picking from three catalogues: game units built from
 * factory blueprints, prefabs named in the editor resource index, and *.scene files in the
 * streaming-assets Prefabs folder. The constructor loads units and scene files at once and starts
 * a coroutine that loads prefabs in batches sized to the frame time. The live text field and the
 * pinned filters are turned by RebuildFilter into filtered arrays. DoWindow draws the filtered
 * array for the current tab as a virtualised grid of icon buttons. A click stores the element's
 * index in its full catalogue and fires the matching delegate; OnGui must be called from a Unity
 * OnGUI pass.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class GUIGameObjectSelector
{
    #region Private members

    /// <summary>
    /// Read once by the constructor as the initial window height.
    /// </summary>
    public float height;
    /// <summary>
    /// Recomputed on every DoWindow call as window height minus 50; it sets how many grid rows are
    /// drawn.
    /// </summary>
    private float scrollViewHeight;

    private string mouseOver = "";
    /// <summary>
    /// Scroll position of the grid; reset to zero whenever the tab changes.
    /// </summary>
    private Vector2 slider = Vector2.zero;

    public Rect windowRect;

    const string eraseString = "x";
    const string applyString = "v";

    const string filterString = "Filter:";

    private bool previewRotation;
    /// <summary>
    /// Frame index into a multi-frame preview sheet; driven by time while previewRotation is on,
    /// otherwise stepped by the arrow buttons.
    /// </summary>
    private int previewRotationI = 0;

    /// <summary>
    /// Each holds the selected element's i, its index in the full catalogue, not in the filtered
    /// array; -1 means nothing is selected.
    /// </summary>
    private int selectedGameUnitI = -1;
    private int selectedGamePrefabI = -1;
    private int selectedScenePrefabI = -1;

    private int buttonsPerLine = 2;
    private float buttonSize = 107;

    public List<GamePrefabInfo> gamePrefabs;
    /// <summary>
    /// Full catalogues; the *Filtered arrays below are rebuilt from them by RebuildFilter, and only
    /// those are drawn.
    /// </summary>
    private GameUnitInfo[] gameUnits;
    private ScenePrefabInfo[] scenePrefabs;

    private GamePrefabInfo[] gamePrefabsFiltered;
    private GameUnitInfo[] gameUnitsFiltered;
    private ScenePrefabInfo[] scenePrefabsFiltered;

    /// <summary>
    /// Toolbar labels; the toolbar's index becomes mode, where 0, 1 and 2 pick units, prefabs and
    /// scene files.
    /// </summary>
    private string[] modes = new string[]{"GUnits", "Statics", "Prefabs"};
    /// <summary>
    /// Pinned filter strings; each is split into words that feed the tag filter lists.
    /// </summary>
    private List<string> staticFilters;
    private string filter = string.Empty;

    List<string> allInclusiveTagFilters = new List<string>();
    List<string> allExclusiveTagFilters = new List<string>();

    /// <summary>
    /// Words from the live text field, matched against element names rather than tags.
    /// </summary>
    private string[] splitTmpFilters = new string[0];

    /// <summary>
    /// Buffer for pinned filters clicked this pass, so staticFilters is not changed while it is
    /// being iterated.
    /// </summary>
    private List<string> toRemove = new List<string>();

    #endregion

    private int mode;
    
    public GameUnitSelectorDelegate onGameUnitSelection;
    public GamePrefabSelectorDelegate onGamePrefabSelection;
    public ScenePrefabSelectionDelegate onScenePrefabSelection;

    public GUIGameObjectSelector(GameUnitSelectorDelegate _onGameUnitSelection, GamePrefabSelectorDelegate _onGamePrefabSelection,ScenePrefabSelectionDelegate _onScenePrefabSelection)
    {
        staticFilters = new List<string>();
        
        onGameUnitSelection = _onGameUnitSelection;
        onGamePrefabSelection = _onGamePrefabSelection;
        onScenePrefabSelection = _onScenePrefabSelection;

        // Each blueprint gets a GameUnitInfo whose i equals its array index, which selectGameUnit
        // relies on.
        string[] blueprints = GameUnitFactory.getBlueprintsList();
        gameUnits = new GameUnitInfo[blueprints.Length];
        for (int i = 0; i < blueprints.Length; ++i)
        {
            GameObject obj = (GameObject)Resources.Load(GameUnitFactory.getBlueprintPrefabName(blueprints[i]));
            gameUnits[i] = new GameUnitInfo(blueprints[i], obj);
            gameUnits[i].i = i;

            string pvName = Path.GetFileName(GameUnitFactory.getBlueprintPrefabName(blueprints[i]));

            // Icon lookup tries Items/Icons/<name>_Icon first, then Preview/<name>; the icon stays
            // null if neither exists.
            string resource_path = "Items/Icons/" + pvName + "_Icon";
            gameUnits[i].icon = (Texture2D)Resources.Load(resource_path, typeof(Texture2D));
            if (gameUnits[i].icon == null)
            {
                resource_path = "Preview/" + pvName;
                gameUnits[i].icon = (Texture2D)Resources.Load(resource_path, typeof(Texture2D));
            }
           
            
        }

        gamePrefabs = new List<GamePrefabInfo>();
        // The prefab list starts empty and fills across later frames; the coroutine is hosted on
        // EasingManager.Self because StartCoroutine needs a MonoBehaviour.
        EasingManager.Self.StartCoroutine(LoadGamePrefabsCoroutine());

        string path = Application.streamingAssetsPath + "/Prefabs/";
        // File.Exists is false for a directory, so CreateDirectory runs every time; it does
        // nothing when the folder already exists.
        if (!File.Exists(path)) { Directory.CreateDirectory(path); }
        
        DirectoryInfo dir = new DirectoryInfo(path);
        FileInfo[] scenes = dir.GetFiles("*.scene");

        scenePrefabs = new ScenePrefabInfo[scenes.Length];
        for (int i = 0; i < scenes.Length; ++i)
        {
            scenePrefabs[i] = new ScenePrefabInfo();
            scenePrefabs[i].i = i;
            scenePrefabs[i].idPath = scenes[i].Name;

            // An optional thumbnail is the scene file name with .png appended, e.g.
            // level.scene.png.
            if(File.Exists(path+scenes[i].Name+".png"))
            {
                // The 1x1 texture is a placeholder; LoadImage resizes it to the PNG's dimensions.
                scenePrefabs[i].icon = new Texture2D(1, 1);
                scenePrefabs[i].icon.LoadImage(File.ReadAllBytes(path + scenes[i].Name + ".png"));
                scenePrefabs[i].icon.filterMode = FilterMode.Point;
            }
        }

        // With 2 buttons of 107 px: 15 + 112 * 2 + 20 = 259 px wide, placed flush with the right
        // screen edge.
        float width = 15 + (5 + buttonSize) * buttonsPerLine + 20;

        windowRect = new Rect(Screen.width - width, 10, width, height);

        // Builds the filtered arrays before the first draw, while gamePrefabs may still be empty.
        RebuildFilter();
    }

    /// <summary>
    /// Resets only the unit and prefab selections.
    /// </summary>
    public void clearSelection()
    {
        selectedGamePrefabI = -1;
        selectedGameUnitI = -1;
    }

    /// <summary>
    /// These properties map the stored full-catalogue index back to its element.
    /// </summary>
    public string selectedGameUnitName { get { return selectedGameUnitI >= 0 ? gameUnits[selectedGameUnitI].idPath : string.Empty; } }
    public GameObject selectedGamePrefab { get { return selectedGamePrefabI >= 0 ? (GameObject)gamePrefabs[selectedGamePrefabI].obj : null; } }
    public string selectedScenePrefab { get { return selectedScenePrefabI >= 0 ? scenePrefabs[selectedScenePrefabI].idPath : string.Empty; } }

    IEnumerator LoadGamePrefabsCoroutine()
    {


        // counter counts only prefabs that loaded, so each stored i equals that prefab's index in
        // gamePrefabs.
        int counter = 0;
        int loadedPerFrame = 10;
        int loadedCounter = 0;
        int framesCounter = 0;

        foreach (string line in EditorResourcesIndexer.Self.editorPrefabIndex)
        {
            if (line == string.Empty) continue;

            // After 30 batches the filter is rebuilt so prefabs loaded so far show up, and an
            // extra frame is yielded.
            if(framesCounter>=30)
            {
                framesCounter = 0;
                RebuildFilter();
                yield return Yielders.EndOfFrame;
            }

            // Resources.Load takes paths without the file extension, hence the .prefab suffix is
            // removed.
            GamePrefabInfo gpi = new GamePrefabInfo(Resources.Load<GameObject>(line.Replace(".prefab", string.Empty)));
            gpi.i = counter;

            // Failed loads are logged and skipped without advancing counter, keeping i aligned
            // with the list.
            if (gpi.obj == null)
            {
                Debug.LogError("cant load resource: " + line);
                continue;
            }

            string uri = "Preview/" + gpi.obj.name;
            gpi.icon = Resources.Load<Texture2D>(uri);

            counter++;

            gamePrefabs.Add(gpi);

            loadedCounter++;
            // The batch size adapts to frame time: above 40 ms it drops by one (floor 1), below 25
            // ms it rises by one; e.g. 10 becomes 9 after a 50 ms frame.
            if (loadedCounter >= loadedPerFrame){
                loadedCounter = 0;
                yield return Yielders.EndOfFrame;
                framesCounter++;
                if (Time.deltaTime > 0.04f) loadedPerFrame = Mathf.Max(loadedPerFrame - 1, 1);
                else if (Time.deltaTime < 0.025f) loadedPerFrame++;
            }

        }
        // Final rebuild so the last partial batch becomes visible.
        RebuildFilter();
        Debug.Log("Loaded all Elements: " + counter);
    }

    /// <summary>
    /// Fields shared by every catalogue entry: i is the index in the owning full catalogue, tags
    /// are kept upper-case, and hide removes the entry from every filter.
    /// </summary>
    public class GameElementInfo
    {
        public int i;
        public UnityEngine.Object obj;
        public string idPath;
        public Texture2D icon;

        public List<string> tags;
        public EditorPrefabType prefabType;

        public bool hide;

        public GameElementInfo(UnityEngine.Object _obj, EditorPrefabType _prefabType)
        {
            obj = _obj;
            prefabType = _prefabType;
            tags = new List<string>();
        }

        /// <summary>
        /// Exact, case-sensitive lookup; callers upper-case the query to match the stored tags.
        /// </summary>
        public bool isTaggedAs(string tag) { return tags.Contains(tag); }
        protected void setTags(List<string> tg)
        {
            tags.Clear();
            foreach (string str in tg)
            {
                tags.Add(str.ToUpper());
            }
        }

        /// <summary>
        /// Merges this element's tags into the given list, adding each only if its upper-case form
        /// is not already there.
        /// </summary>
        public void fillTagCollection(List<string> oldTagList)
        {
            foreach(string tag in tags)
            {
                if (!oldTagList.Contains(tag.ToUpper())) oldTagList.Add(tag.ToUpper());
            }
        }
    }

    /// <summary>
    /// Tags come from a ResourceTag component on the prefab if present, else from
    /// ResourceTag.getGuTags(id), else none; with a null object only idPath is set.
    /// </summary>
    public class GameUnitInfo : GameElementInfo
    {
        public GameUnitInfo(string id, GameObject _obj) : base(_obj,EditorPrefabType.GameUnit)
        {
            idPath = id;
            if (_obj == null)
            {
                return;
            }

            ResourceTag rTag = _obj.GetComponent<ResourceTag>();
            if (rTag != null)
            {
                setTags(rTag.tags);
                return;
            }
            List<string> tags = ResourceTag.getGuTags(id);
            if(tags != null)
            {
                setTags(tags);
                return;
            }
        }
    }

    /// <summary>
    /// Tags come only from a ResourceTag component; prefabs that GameUnitFactory.isGameUnitPrefab
    /// accepts are flagged hide and never pass filtering.
    /// </summary>
    public class GamePrefabInfo : GameElementInfo
    {
        public GamePrefabInfo( GameObject _obj) : base(_obj, EditorPrefabType.GamePrefab)
        {

            if (_obj == null)
            {
                return;
            }

            ResourceTag rTag = _obj.GetComponent<ResourceTag>();
            if (rTag != null)
            {

                setTags(rTag.tags);
            }

            if(GameUnitFactory.isGameUnitPrefab(_obj.name)) hide = true;

        }
    }

    /// <summary>
    /// Scene entries have no object and no tags, so any inclusive tag filter excludes them.
    /// </summary>
    public class ScenePrefabInfo : GameElementInfo
    {
        public ScenePrefabInfo() : base(null, EditorPrefabType.ScenePrefab)
        {
            prefabType = EditorPrefabType.ScenePrefab;
        }
    }

    public delegate void GamePrefabSelectorDelegate(UnityEngine.Object selected);
    public delegate void GameUnitSelectorDelegate(string selected);
    /// <summary>
    /// Shared signature of the three private select methods, letting drawElement fire whichever
    /// fits the tab.
    /// </summary>
    public delegate int GenericPrefabSelectFunction(GameElementInfo info);
    public delegate void  ScenePrefabSelectionDelegate(string filename);

    /// <summary>
    /// Linear search; the first matching id is selected and its callback fired, and nothing happens
    /// when none matches.
    /// </summary>
    public void SelectGameUnit(string id)
    {
        foreach (GameElementInfo info in gameUnits)
        {

            if (info.idPath == id)
            {
                selectGameUnit(info);
                return;
            }
        }
    }

    /// <summary>
    /// Compares against the file-name part of each object's name and only sees prefabs the
    /// coroutine has loaded so far.
    /// </summary>
    public void SelectGamePrefab(string id)
    {
        foreach (GameElementInfo info in gamePrefabs)
        {

            if (Path.GetFileName(info.obj.name) == id)
            {
                selectGamePrefab(info);
                return;
            }
        }
    }

    /// <summary>
    /// Stores the element's full-catalogue index and reports the selection through the delegate
    /// given to the constructor.
    /// </summary>
    private int selectGameUnit(GameElementInfo info)
    {
        selectedGameUnitI = info.i;
        onGameUnitSelection.Invoke(gameUnits[selectedGameUnitI].idPath);
        return selectedGameUnitI;
    }

    private int selectGamePrefab(GameElementInfo info)
    {
        selectedGamePrefabI = info.i;
        onGamePrefabSelection.Invoke(gamePrefabs[selectedGamePrefabI].obj);
        return selectedGamePrefabI;
    }

    private int selectScenePrefab(GameElementInfo info)
    {
        selectedScenePrefabI = info.i;
        onScenePrefabSelection(scenePrefabs[selectedScenePrefabI].idPath);
        return selectedScenePrefabI;
    }

    public bool MouseHover()
    {

        // Input.mousePosition measures y from the bottom, GUI rects from the top, so y is flipped
        // before the hit test.
        Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

        if (windowRect.Contains(mousePosition))
        {
            return true;
        }
        return false;
    }

    public void OnGui()
    {  
        // GUI.Window returns the rect after any dragging, so it must be stored back for the move
        // to persist.
        windowRect = GUI.Window(666, windowRect, DoWindow, new GUIContent("Game Units", "Game Units"));
    }


    /// <summary>
    /// Splits on spaces; words starting with '-' become exclusive tags with every leading dash
    /// removed, the rest inclusive; e.g. "TREE -DEAD" gives inclusive TREE and exclusive DEAD. It
    /// appends, so callers clear the lists first.
    /// </summary>
    private void generateFilters(string filterLine)
    {
        string[] splittedFilter = filterLine.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < splittedFilter.Length; ++i)
        {
            if (splittedFilter[i].StartsWith("-")) allExclusiveTagFilters.Add(splittedFilter[i].TrimStart(new char[] { '-' }));
            else allInclusiveTagFilters.Add(splittedFilter[i]);
        }

    }

    /// <summary>
    /// An element passes only if not hidden, has no exclusive tag, has every inclusive tag, and its
    /// name, ignoring case, contains each live word and none of the '-' words; e.g. "rock -big"
    /// keeps SmallRock and drops BigRock.
    /// </summary>
    private bool checkFilterInclusion(GameElementInfo element, string elementName)
    {
        if (element.hide) return false;

        foreach (var exFilter in allExclusiveTagFilters)
        {
            if (element.isTaggedAs(exFilter.ToUpper())) return false;
        }

        foreach (var inFilter in allInclusiveTagFilters)
        {
            if (!element.isTaggedAs(inFilter.ToUpper())) return false;
        }

        for (int i = 0; i < splitTmpFilters.Length; ++i)
        {
            if (splitTmpFilters[i].StartsWith("-"))
            {
                if (elementName.ToLower().Contains(splitTmpFilters[i].TrimStart(new char[] { '-' }).ToLower())) return false;
            }
            else
            {
                if (!elementName.ToLower().Contains(splitTmpFilters[i].ToLower())) return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Must run after any change to staticFilters, filter or the catalogues, since drawing only
    /// reads the filtered arrays.
    /// </summary>
    private void RebuildFilter( )
    {
        allInclusiveTagFilters.Clear();
        allExclusiveTagFilters.Clear();

        foreach (string exFilter in staticFilters)
        {
            generateFilters(exFilter);
        }

        splitTmpFilters = filter.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

        List<GameUnitInfo> gameUnitsList = new List<GameUnitInfo>();
        for (int i = 0; i < gameUnits.Length; ++i)
        {
            // The unit with this id is never listed.
            if(gameUnits[i].idPath == "LogicEngineDummy") continue;

            if (checkFilterInclusion(gameUnits[i], gameUnits[i].idPath)) gameUnitsList.Add(gameUnits[i]);
        }
        gameUnitsFiltered = gameUnitsList.ToArray();

        List<GamePrefabInfo> gamePrefabsList = new List<GamePrefabInfo>();
        for (int i = 0; i < gamePrefabs.Count; ++i)
        {
            // Every loaded prefab has a non-null obj because the loader skips failed loads.
            if (checkFilterInclusion(gamePrefabs[i], gamePrefabs[i].obj.name)) gamePrefabsList.Add(gamePrefabs[i]);
        }
        gamePrefabsFiltered = gamePrefabsList.ToArray();

        List<ScenePrefabInfo> scenePrefabsList = new List<ScenePrefabInfo>();
        for (int i = 0; i < scenePrefabs.Length; ++i)
        {
            if (checkFilterInclusion(scenePrefabs[i], scenePrefabs[i].idPath)) scenePrefabsList.Add(scenePrefabs[i]);
        }
        scenePrefabsFiltered = scenePrefabsList.ToArray();
    }

    /// <summary>
    /// One list holds both kinds of tag ('-' marks exclusion), and nameFilter is a single
    /// substring, not split into words; null or empty passes every name.
    /// </summary>
    public static bool FilterElement(GameElementInfo element, string name,IEnumerable<string> tagFilters, string nameFilter)
    {

        bool tagMatches = true;
        foreach (var tag in tagFilters)
        {
            if (tag.StartsWith("-"))
            {
                tagMatches &= !element.isTaggedAs(tag.TrimStart(new char[] { '-' }).ToUpper());
            }
            else
            {
                tagMatches &= element.isTaggedAs(tag.ToUpper());
            }
        }

        if (element.hide) return false;
        if (!tagMatches) return false;

        if (!string.IsNullOrEmpty(nameFilter) && !name.ToUpper().Contains(nameFilter.ToUpper())) return false;
        
        return true;
    }

    /// <summary>
    /// Lays elements out in rows of buttonsPerLine: column 0 opens a horizontal group and the last
    /// column closes it; DoWindow closes a partly filled final row.
    /// </summary>
    public void drawElement(GameElementInfo element,string name, int position, int gameUnitIndex, int selectedIndex,GenericPrefabSelectFunction onSelectPrefab)
    {
        int currentButtonInLine = position % buttonsPerLine;

        if (currentButtonInLine == 0)
        {
            GUILayout.BeginHorizontal();
        }

        Color tmp = GUI.color;

        // Selection is detected by comparing full-catalogue indices, so it survives refiltering.
        if (selectedIndex == gameUnitIndex)
        {
            GUI.color = Color.green;
        }

        GUILayout.BeginVertical();


        // The button is drawn empty; the icon is then painted over its rect, taken from
        // GetLastRect.
        if (GUILayout.Button("",GUILayout.Width(buttonSize), GUILayout.Height(buttonSize)))
        {
            // Clears keyboard focus, e.g. from the filter text field.
            GUI.FocusControl("");
            if (onSelectPrefab != null) onSelectPrefab(element);
        }

        // A multi-frame sheet is a square grid with side sqrt(frameCount); if frameCount were 16:
        // side 4, tsize 512, cell 128.
        int framecount = 1;
        float tsize = 256;
        if(element.obj != null && PrefabPreviewGenerator.MultiFramePreview((GameObject)element.obj))
        {
            framecount = PrefabPreviewGenerator.frameCount;
            tsize = 128 * (int)Mathf.Sqrt(framecount);
        } 

        // While rotating, the frame advances ten times per second.
        if (previewRotation) previewRotationI = (int)(Time.time * 10f);
        // Continuing that example with previewRotationI 6: frame 6 gives x = (6 % 4) * 128 = 256
        // and y = floor(6 / 4) * 128 = 128, so UV rect (0.5, 0.25, 0.25, 0.25); a single-frame
        // icon always uses (0, 0, 1, 1).
        int currentXOffset = (previewRotationI % framecount % (int)Mathf.Sqrt(framecount)) * ((int)tsize / (int)Mathf.Sqrt(framecount));
        int currentYOffset = Mathf.FloorToInt(previewRotationI % framecount / Mathf.Sqrt(framecount)) * ((int)tsize / (int)Mathf.Sqrt(framecount));

        if (element.icon != null)
        {
            GUI.DrawTextureWithTexCoords(GUILayoutUtility.GetLastRect(), element.icon, new Rect(currentXOffset / tsize, currentYOffset / tsize, (tsize / (int)Mathf.Sqrt(framecount)) / tsize, (tsize / (int)Mathf.Sqrt(framecount)) / tsize));
        }

        // Restored before the label so only the button area is tinted.
        GUI.color = tmp;

        GUILayout.Label(name, GUILayout.Width(buttonSize), GUILayout.Height(25));

        GUILayout.EndVertical();

        if (currentButtonInLine == buttonsPerLine - 1)
        {
            GUILayout.EndHorizontal();
        }
    }

    private void DoWindow(int windowID)
    {
        // Only the top 20 px strip drags the window.
        GUI.DragWindow(new Rect(0f, 0f, 10000f, 20f));

        int prevMode = mode;

        GUILayout.BeginVertical();

        mode = GUILayout.Toolbar(mode, modes, GUILayout.ExpandWidth(true));
        GUILayout.BeginHorizontal();

        GUILayout.Label(filterString, GUILayout.Width(40));

        string newFilter =  GUILayout.TextField(filter, GUILayout.Width(windowRect.width -30 - 40 -60));
        // The filter is rebuilt on every edit of the text.
        if (newFilter != filter) { filter = newFilter; RebuildFilter(); }

        // Apply, or Return in an event already marked used, pins the current text unless it is
        // empty or already pinned, then clears the field.
        if (GUILayout.Button(applyString, GUILayout.Width(20)) || Event.current.type == EventType.Used && Event.current.keyCode == KeyCode.Return)
        {
            if(!staticFilters.Contains(filter) && filter != string.Empty)staticFilters.Add(filter);
            filter = string.Empty;
            RebuildFilter();
        }

        if (GUILayout.Button(eraseString, GUILayout.Width(20)))
        {
            filter = string.Empty;
            RebuildFilter();
        }

        GUILayout.EndHorizontal();

        // Each pinned filter is shown as a button; a click removes it after the loop, since
        // removing inside foreach would throw.
        toRemove.Clear();
        foreach (string staticFilter in staticFilters)
        {
            if(GUILayout.Button(staticFilter)) toRemove.Add(staticFilter);
        }
        if (toRemove.Count > 0)
        {
            foreach (string removeStr in toRemove)
            {
                staticFilters.Remove(removeStr);   
            }
            toRemove.Clear();
            RebuildFilter();
        }

        if (mode != prevMode) slider = Vector2.zero;

        int fontSize = GUI.skin.label.fontSize;
        // Label font shrinks to 10 for the grid and is restored at the end of the window.
        GUI.skin.label.fontSize = 10;

        scrollViewHeight = windowRect.height - 50;

        // Both branches open the scroll view so every event sees the same controls; only
        // non-Repaint events write the position back.
        if (Event.current.type != EventType.Repaint)
            slider = GUILayout.BeginScrollView(slider, GUILayout.Width(windowRect.width - 15));
        else
            GUILayout.BeginScrollView(slider, GUILayout.Width(windowRect.width - 15));

        int currentButtonPosition = 0;
        // Assumed row height for virtualisation: only visible rows are drawn, and spacers stand in
        // for the rest.
        int buttonSizeSum = 90;

        // E.g. slider.y 400 and window height 500: first row 4, slidingIndex 8, top spacer 360;
        // (500 - 50) / 90 = 5 rows, so maxIndex 10.
        int slidingIndex = Mathf.FloorToInt(slider.y / buttonSizeSum) * buttonsPerLine;
        int maxIndex = Mathf.FloorToInt(scrollViewHeight) / buttonSizeSum * buttonsPerLine;

        int scrollHeightCounter = 0;

        GUILayout.Space((slidingIndex / buttonsPerLine) * buttonSizeSum);

        // Each tab passes the full-catalogue index and its own select method so the click updates
        // the right selection.
        if (mode == 0)
        {
            for (int i = slidingIndex; i < gameUnitsFiltered.Length; ++i)
            {
                string name = gameUnitsFiltered[i].idPath;
                drawElement(gameUnitsFiltered[i], name, currentButtonPosition, gameUnitsFiltered[i].i, selectedGameUnitI, selectGameUnit);
            
                currentButtonPosition++;
                if (currentButtonPosition >= maxIndex)
                {
                    // Spacer for the rows left undrawn; e.g. 100 elements breaking at i 17 gives
                    // 83 / 2 = 41 rows, 3690 px.
                    scrollHeightCounter = ((gameUnitsFiltered.Length - i) / buttonsPerLine) * buttonSizeSum;  
                    break;
                }
            }
        }
        if (mode == 1)
        {
            for (int i = slidingIndex; i < gamePrefabsFiltered.Length; ++i)
            {
                string name = gamePrefabsFiltered[i].obj.name;
                drawElement(gamePrefabsFiltered[i], name, currentButtonPosition, gamePrefabsFiltered[i].i, selectedGamePrefabI, selectGamePrefab);

                currentButtonPosition++;
                if (currentButtonPosition >= maxIndex)
                {
                    scrollHeightCounter = ((gamePrefabsFiltered.Length - i) / buttonsPerLine) * buttonSizeSum;
                    break;
                }
            }
        }
        if (mode == 2)
        {
            for (int i = slidingIndex; i < scenePrefabsFiltered.Length; ++i)
            {
                string name = scenePrefabsFiltered[i].idPath;
                drawElement(scenePrefabsFiltered[i], name, currentButtonPosition, scenePrefabsFiltered[i].i, selectedScenePrefabI, selectScenePrefab);

                currentButtonPosition++;
                if (currentButtonPosition >= maxIndex)
                {
                    scrollHeightCounter = ((scenePrefabsFiltered.Length - i) / buttonsPerLine) * buttonSizeSum;
                    break;
                }
            }
        }

        // Closes a row that drawElement left open when the last drawn element was not in the final
        // column.
        if (currentButtonPosition > 0 && currentButtonPosition % buttonsPerLine != 0)
            GUILayout.EndHorizontal();

        GUILayout.Space(scrollHeightCounter);

        GUILayout.EndScrollView();

        // rotation stuff

        GUILayout.BeginHorizontal();
        // Manual steps are overwritten by time-driven frames while ROTATION is on.
        if (GUILayout.Button("<")) previewRotationI--;
        if (previewRotation) GUI.color = Color.green;
        if (GUILayout.Button("ROTATION")) previewRotation = !previewRotation;
        GUI.color = Color.white;
        if (GUILayout.Button(">")) previewRotationI++;
        GUILayout.EndHorizontal();

        GUILayout.EndVertical();

        GUI.skin.label.fontSize = fontSize;

        // GUI.tooltip is read only during Repaint.
        if (Event.current.type == EventType.Repaint)
            mouseOver = GUI.tooltip;
    }

}

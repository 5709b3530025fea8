/*
 * A spawn marker that, at play time, rolls a chance, picks one game unit from the categorizer by
 * tier and tags, and creates it at its own position. Outside the editor, OnSceneLoaded either
 * destroys the marker, hooks spawn to the tile map's load completion, or leaves it to the
 * logic-engine method spawnContent. Both spawn paths call the static getSpanwedObjectID, which
 * fills a metadata list the caller then turns into units. In the editor it draws a settings window
 * and a preset window. Settings persist under "RoomSingleSpawnPoint.*" keys, and a named preset
 * replaces most of them when loaded.
 */
using Rewired;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[LogicEngineClass]
public class RoomSingleSpawnPointBehaviour : RoomSpawnPointBehaviour
{
    /// <summary>
    /// File names (with extension) of the presets found on disk, shared by every instance and
    /// overwritten by refreshPresets; refresh walks this array, and Awake fills it whenever the
    /// editor exists.
    /// </summary>
    static string[] presets = null;

    /// <summary>
    /// Chance out of 100, checked against an integer roll of 0..99: 30 spawns on rolls 0..30 (31 in
    /// 100), 100 or more always spawns, and 0 still spawns on a roll of 0.
    /// </summary>
    [HideInInspector] public float spawnPercentual = 100;
    [HideInInspector] public bool forceSpawn = false;
    [HideInInspector] public bool boss = false;
    [HideInInspector] public Color color = Color.red;
    /// <summary>
    /// Chooses how the marker's categories combine with the level's tag set in getSpanwedObjectID.
    /// </summary>
    [HideInInspector] public GUSingleSpawnMetadata.Mode mode;
    /// <summary>
    /// Yaw in degrees applied to each spawned unit and to rotationMarker in the editor.
    /// </summary>
    [HideInInspector] public float rotation = 0f;
    [HideInInspector] public int tierModifier = 0;

    public Transform rotationMarker = null;
    public GameObject bossMarker = null;

    /// <summary>
    /// Taken in Awake from the child named "0"; refresh tints it with color.
    /// </summary>
    Material material = null;
    /// <summary>
    /// Built lazily as a 1x1 white texture so GUI.color can tint it into a colour swatch.
    /// </summary>
    Texture2D blankTexture = null;

    Rect windowRect = new Rect(100, 100, 400, 600);
    Rect presetWindowRect = new Rect(550, 100, 400, 600);
    Vector2 scrollPos = Vector2.zero;
    String filter = String.Empty;
    Vector2 presetScroll = Vector2.zero;
    String newPreset = String.Empty;
    String searchPreset = String.Empty;
    /// <summary>
    /// Last search text applied; the search field is drawn from this value, so resetting it in
    /// refreshPresets also clears the box.
    /// </summary>
    String oldSearchPreset = String.Empty;

    /// <summary>
    /// names is built and sorted once, on the first draw of the settings window.
    /// </summary>
    bool init = false;
    string[] names = null;

    /// <summary>
    /// Subset of presets matching the current search; rebuilt whenever the search text changes.
    /// </summary>
    List<string> presetsShown = null;

    public override bool isPack()
    {
        return false; //Singles are not packs.
    }

    /// <summary>
    /// Every entry gets a trailing comma, so ["a","b"] gives "a,b," and an empty list gives "".
    /// Readers split with RemoveEmptyEntries, which drops the trailing empty piece.
    /// </summary>
    public string getGameUnitCategoriesString()
    {
        string s = string.Empty;
        foreach (string str in this.gameUnitCategories)
            s += str + ",";
        return s;
    }

    void OnSceneLoaded()
    {
        if (RoomEditorBehaviour.Self == null)
        {
            if (!EditorGui.singletonExists)
            {
                if (LevelGeneratorBehaviour.Self != null && !this.isLogicSpawn)
                {
                    // Outside the editor, with a level generator present, markers not flagged as
                    // logic spawns are removed without spawning.
                    GameObject.DestroyImmediate(gameObject);
                }
                else
                {
                    // Only a marker without a GameUnitConnector hooks spawn to the tile map's load
                    // completion; one with a connector is not hooked here.
                    connector = GetComponent<GameUnitConnector>();
                    if (connector == null)
                    {
                        TileMap3dManager.Self.onLoadComplete += spawn;
                    }
                }
            }
            else if (preset == string.Empty && gameUnitCategories.Count == 0)
            {
                // In the editor, a marker with neither a preset nor categories is reported with
                // the active level's id.
                Debug.LogError("Spawner Empty in level/room: " + BelsalorGameplay.Self.activeLevel.levelConfiguration.levelId);
            }
        }
    }

    [LogicEngineMethod(typeof(void), new string[] { "onComplete" })]
    public void sendMsg1(LEBCallMethod.MessageCallback callback)
    {
        // Each message goes from this marker's connector unit to each spawned unit, so connector
        // must be set; the callback fires even when the list is empty.
        foreach (GameUnit targetGu in this.allSpawnedGameUnits)
        {
            MessageDispatcher.Self.sendMessage(this.connector.gameUnit.getID(), targetGu.getID(), "MSG1", string.Empty);
        }
        callback("onComplete", null);
    }
    
    [LogicEngineMethod(typeof(void), new string[] { "onComplete" })]
    public void sendMsg2(LEBCallMethod.MessageCallback callback)
    {
        foreach (GameUnit targetGu in this.allSpawnedGameUnits)
        {
            MessageDispatcher.Self.sendMessage(this.connector.gameUnit.getID(), targetGu.getID(), "MSG2", string.Empty);
        }
        callback("onComplete", null);
    }

    [LogicEngineMethod(typeof(void), new string[] { "onComplete" })]
    public void spawnContent(LEBCallMethod.MessageCallback callback)
    {
        // Runs the base spawn step before choosing a unit, as spawn does.
        base.spawn();

        List<GUMetadata> metadata = new List<GUMetadata>();

        // The spawn cost modifier returned through f is not used here.
        float f = 1;
        // False means the chance roll failed. On true the list holds the chosen unit, or nothing
        // when no candidate was found, and the loop below then runs zero times.
        if (getSpanwedObjectID(new GUSingleSpawnMetadata(transform.position + Vector3.up, this.rotation, this.mode, forceSpawn, boss, spawnPercentual, getGameUnitCategoriesString(), tierModifier), BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, metadata, out f))
        {
            if (metadata == null)
            {
                Debug.LogError("Null object generated!");
            }
            else
            {
                for (int i = 0; i < metadata.Count; i++)
                {
                    //offsetting to avoid going through a nav-mesh border.
                    Vector3 spawnCenter = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);

                    // Goes through the loot system with the level's tags and tier instead of
                    // ObjectController.create, and keeps only the first unit returned.
                    GameUnit gu = LootSystem.rollAndDropLoot(metadata[i].id, spawnCenter, null, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, -1, false)[0];
                    gu.connector.transform.Rotate(0, this.rotation, 0);
                    // Boss markers tag their unit so it can be recognised as a boss encounter.
                    if (this.boss)
                        gu.tag("bossEncounter");
                    this.addGameUnitToCount(gu);
                }
            }
        }

        callback("onComplete", null);
    }

    /// <summary>
    /// Same selection as spawnContent, but the unit is created straight from its metadata at the
    /// exact marker position, is not added to the count, and no callback is made.
    /// </summary>
    protected override void spawn()
    {
        base.spawn();

        List<GUMetadata> metadata = new List<GUMetadata>();

        float f = 1;
        if (getSpanwedObjectID(new GUSingleSpawnMetadata(transform.position + Vector3.up, this.rotation, this.mode, forceSpawn, boss, spawnPercentual, getGameUnitCategoriesString(), tierModifier), BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, metadata, out f))
        {
            if (metadata == null)
            {
                Debug.LogError("Null object generated!");
            }
            else
            {
                for (int i = 0; i < metadata.Count; i++)
                {
                    Vector3 spawnCenter = new Vector3(transform.position.x, transform.position.y, transform.position.z);

                    GameUnit gu = ObjectController.create(metadata[i], spawnCenter, null);
                    gu.connector.transform.Rotate(0, this.rotation, 0);
                    if (this.boss)
                        gu.tag("bossEncounter");
                }
            }
        }
    }

    /// <summary>
    /// Editor-only setup. It requires a child named "0" with a MeshRenderer. Reading .material
    /// gives this renderer its own material instance, so tinting changes only this marker.
    /// </summary>
    void Awake()
    {
        if (EditorGui.singletonExists)
        {
            Transform tr = transform.Find("0");
            material = tr.gameObject.GetComponent<MeshRenderer>().material;
            refreshPresets();
        }
    }

    /// <summary>
    /// Keeps the room editor's spawn point list free of destroyed markers.
    /// </summary>
    void OnDestroy()
    {
        if (RoomEditorBehaviour.Self != null)
        {
            RoomEditorBehaviour.Self.spawnPoints.Remove(this);
        }
    }

    /// <summary>
    /// Returns false only when the chance roll fails. Otherwise it adds at most one metadata entry
    /// and returns true, even when the candidate set is empty. startingTags is the level's
    /// comma-separated tag set.
    /// </summary>
    public static bool getSpanwedObjectID(GUSingleSpawnMetadata spawn, int tier, string startingTags, List<GUMetadata> outMetadata, out float spawnCostMod)
    {
        int targetTier = tier;

        // A tier override of 0 means the level's tier is used.
        if (spawn.tierOverride != 0)
        {
            targetTier = spawn.tierOverride;
        }

        spawnCostMod = 1;

        // Forced spawns skip the chance roll entirely.
        if (!spawn.forceSpawn)
        {
            float roll = UnityEngine.Random.Range(0, 100);
            if (roll > spawn.spawnPercentage)
            {
                outMetadata = null;
                return false;
            }
        }
        // Unknown modes fall through with this empty set.
        GUSet mySet = new GUSet();
        switch (spawn.mode)
        {
            // Override ignores the level's tags: units must carry every category at the target
            // tier.
            case GUSingleSpawnMetadata.Mode.@override:
                {
                    mySet = GameUnitCategorizer.getSetByTierAndTags(targetTier, spawn.categories, setsExtractMode.AND);
                    break;
                }
            case GUSingleSpawnMetadata.Mode.intersection:
                {
                    // When the level's tags match the special-tier option, the search drops to
                    // tier 0.
                    if (startingTags.Split(',').matchOne(GameOptions.Self.spawnSpecialTier))
                    {
                        targetTier = 0;
                    }
                    // Intersection starts from units carrying any level tag, then keeps only those
                    // that also carry every marker category.
                    mySet = GameUnitCategorizer.getSetByTierAndTags(targetTier, startingTags, setsExtractMode.OR);
                    mySet = mySet.getByTags(string.Join(",", spawn.categories), setsExtractMode.AND);
                    break;
                }
            case GUSingleSpawnMetadata.Mode.union:
                {
                    if (startingTags.Split(',').matchOne(GameOptions.Self.spawnSpecialTier))
                    {
                        targetTier = 0;
                    }
                    // Union merges units carrying any level tag with units carrying all marker
                    // categories, widening the pool.
                    mySet = GameUnitCategorizer.getSetByTierAndTags(targetTier, startingTags, setsExtractMode.OR);
                    GUSet myOverrideSet = GameUnitCategorizer.getSetByTierAndTags(targetTier, spawn.categories, setsExtractMode.AND);
                    mySet.merge(myOverrideSet); //para piu radomicita grazie.
                    break;
                }
            default:
                break;
        }

        // One random candidate is drawn; null means the mode and tags left nothing to pick.
        GUMetadata data = mySet.extractRandomElement();
        if (data == null)
        {
            // On an empty set nothing is added to the caller's list, and the method still returns
            // true.
            Debug.LogWarning("SPAWN LIST EMPTY FOR SETTING: " + String.Join(",", spawn.categories) + " " + logicModeParsingForErrorLog(spawn.mode) + " " + startingTags + " at rolled tier: " + targetTier);
            outMetadata = null;
        }
        else
        {
            outMetadata.Add(data);
        }
        return true;
    }

    /// <summary>
    /// Readable mode label used only in the empty-spawn warning.
    /// </summary>
    private static string logicModeParsingForErrorLog(GUSingleSpawnMetadata.Mode mode)
    {
        switch (mode)
        {
            case GUSingleSpawnMetadata.Mode.@override:
                return "<OVERRIDE>";
            case GUSingleSpawnMetadata.Mode.intersection:
                return "<INTERSECT>";
            case GUSingleSpawnMetadata.Mode.union:
                return "<UNION>";
        }
        return "<ERROR>";
    }

    //--------------------------------------------------------EDITOR

    public override void OnSaveScene(SavedataProperties properties)
    {
        // The colour is stored as RGB only; alpha is dropped and comes back as 1 on load.
        properties.setString("RoomSingleSpawnPoint.preset", preset);
        properties.setBool("RoomSingleSpawnPoint.forceSpawn", forceSpawn);
        properties.setBool("RoomSingleSpawnPoint.boss", boss);
        properties.setInt("RoomSingleSpawnPoint.mode", (int)mode);
        properties.setFloat("RoomSingleSpawnPoint.rotation", rotation);
        properties.setInt("RoomSingleSpawnPoint.tierModifier", tierModifier);
        properties.setFloat("RoomSingleSpawnPoint.spawnPercentual", spawnPercentual);
        properties.setVector3("RoomSingleSpawnPoint.color", new Vector3(color.r, color.g, color.b));

        string gameUnitCategoriesString = getGameUnitCategoriesString();
        properties.setString("RoomSingleSpawnPoint.gameUnitCategories", gameUnitCategoriesString);
    }
    /// <summary>
    /// Preset and rotation always come from this placement's own data. If a preset loads, the
    /// remaining fields are read from it instead, so rotation stays per placement. A missing or
    /// failed preset leaves the placement's own values in use.
    /// </summary>
    public override void OnLoadScene(SavedataProperties properties)
    {
        preset = properties.getString("RoomSingleSpawnPoint.preset", string.Empty);
        rotation = properties.getFloat("RoomSingleSpawnPoint.rotation", 0);
        if (preset != string.Empty)
        {
            var p = loadPreset(preset);
            if (p != null)
                properties = p;
        }

        forceSpawn = properties.getBool("RoomSingleSpawnPoint.forceSpawn", false);
        boss = properties.getBool("RoomSingleSpawnPoint.boss", false);
        mode = (GUSingleSpawnMetadata.Mode)properties.getInt("RoomSingleSpawnPoint.mode", (int)GUSingleSpawnMetadata.Mode.@override);
        tierModifier = properties.getInt("RoomSingleSpawnPoint.tierModifier", 0);
        // A missing key yields 0, not the field's default of 100.
        spawnPercentual = properties.getFloat("RoomSingleSpawnPoint.spawnPercentual", 0);
        // When no colour is saved, the current colour is kept.
        Vector3 rgb = properties.getVector3("RoomSingleSpawnPoint.color", new Vector3(color.r, color.g, color.b));
        color = new Color(rgb.x, rgb.y, rgb.z);
        string gameUnitCategoriesString = properties.getString("RoomSingleSpawnPoint.gameUnitCategories", null);
        // Categories are replaced only when the key exists; otherwise the current list stays.
        if (gameUnitCategoriesString != null)
        {
            gameUnitCategories = new List<string>(gameUnitCategoriesString.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
        }

        refresh();
    }

    /// <summary>
    /// Editor-only: syncs the rotation and boss markers, the floating label and the tint with the
    /// current fields.
    /// </summary>
    void refresh()
    {
        if (EditorGui.singletonExists)
        {
            rotationMarker.localRotation = Quaternion.Euler(0, rotation, 0);
            bossMarker.SetActive(boss);

            string newPreset = preset;
            // Without a preset, the label shows the categories wrapped in "!", e.g. ["orc"] gives
            // "!orc,!", or "!EMPTY!" when there are none.
            if (preset.IsNullOrEmpty())
            {
                string st = getGameUnitCategoriesString();
                if (st.IsNullOrEmpty())
                {
                    newPreset = "!EMPTY!";
                }
                else
                {
                    newPreset = "!" + st + "!";
                }
            }
            else
            {
                bool found = false;
                // Entries in presets carry ".preset" and are compared without it, so a preset name
                // typed with its extension shows as not found.
                foreach (string p in presets)
                {
                    if (Path.GetFileNameWithoutExtension(p) == preset)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    newPreset = "!PRESET NOT FOUND!";
                }
            }

            GetComponentInChildren<TextMesh>().text = newPreset;
            material.color = this.color;
        }

    }

    public override void OnEditorGUI()
    {
        // Fixed ids 674 and 675 keep the two windows separate across frames.
        windowRect = GUI.Window(674, windowRect, window, "Spawn");
        presetWindowRect = GUI.Window(675, presetWindowRect, presetWindow, "Presets");
    }

    void window(int id)
    {
        if (!init)
        {
            // Tags are sorted with culture-aware compare for the category list.
            names = GameUnitCategorizer.linearTags.ToArray();
            System.Array.Sort(names, (string a, string b) => { return string.Compare(a, b); });
            init = true;
        }


        // Only the top 20 pixels drag the window.
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Preset");
        // Local that hides the newPreset field; it holds this frame's edit of the preset name.
        String newPreset = GUILayout.TextField(preset);
        if (GUILayout.Button("X"))
        {
            newPreset = String.Empty;
            color = Color.red;
        }

        // The refresh near the end of this window runs every draw anyway, so the label catches up
        // with the new name in the same frame.
        if (newPreset != preset)
        {
            refresh();
        }

        preset = newPreset;

        // Writes this marker's current values, rotation included, over the named preset file,
        // adding ".preset" when missing.
        if (GUILayout.Button("SAVE CHANGES TO PRESET"))
        {
            if (preset != String.Empty)
            {
                SavedataProperties properties = new SavedataProperties();
                OnSaveScene(properties);
                string pname = preset;
                if (Path.GetExtension(preset) != ".preset")
                {
                    pname = pname + ".preset";
                }
                properties.serializeToFile(Application.streamingAssetsPath + "/editorRoomSpawnPresets/single/" + pname);
                refreshPresets();
            }
        }
        GUILayout.EndHorizontal();


        GUILayout.BeginHorizontal();
        if (blankTexture == null)
        {
            blankTexture = new Texture2D(1, 1);
            blankTexture.SetPixel(0, 0, Color.white);
            blankTexture.Apply();
        }
        GUILayout.Label("Color: ");
        // Tint only the swatch, then reset GUI.color to white so later controls are drawn
        // untinted.
        GUI.color = color;
        GUILayout.Box(blankTexture, GUILayout.Width(50), GUILayout.Height(25));
        GUI.DrawTexture(GUILayoutUtility.GetLastRect(), blankTexture);
        GUI.color = Color.white;
        if (GUILayout.Button("...", GUILayout.Width(50)))
        {
            // The picker sets color later through the callback; the next refresh pushes it to the
            // material.
            ColorPicker.Open(color, (Color selected) =>
                {
                    color = selected;
                });
        }

        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        forceSpawn = GUILayout.Toggle(forceSpawn, "Force spawn");
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        bool oldboss = boss;
        boss = GUILayout.Toggle(boss, "Boss Encounter");
        if (oldboss != boss)
        {
            refresh();
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        spawnPercentual = LEGUIHelper.floatField("Spawn Chance", spawnPercentual);
        GUILayout.EndHorizontal();

        float oldRotation = rotation;
        rotation = LEGUIHelper.floatField("rotation", rotation);
        if (oldRotation != rotation)
        {
            refresh();
        }

        GUILayout.BeginHorizontal();
        float oldTierModifier = tierModifier;
        tierModifier = LEGUIHelper.intField("tierModifier", tierModifier);
        if (oldTierModifier != tierModifier)
        {
            refresh();
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Mode: ");
        // Find the current mode's position in the enum. A saved value outside the enum leaves
        // index past the end, which falls back to the first mode.
        var list = Enum.GetValues(typeof(GUSingleSpawnMetadata.Mode));
        int index = 0;
        foreach (GUSingleSpawnMetadata.Mode mode in list)
        {
            if (mode == this.mode)
                break;
            ++index;
        }
        if (index >= list.Length)
        {
            index = 0;
        }
        mode = (GUSingleSpawnMetadata.Mode)(list.GetValue(GUILayout.Toolbar(index, Enum.GetNames(typeof(GUSingleSpawnMetadata.Mode)))));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Selection: " + getGameUnitCategoriesString(), GUILayout.ExpandWidth(true));
        if (GUILayout.Button("clear", GUILayout.Width(50)))
        {
            gameUnitCategories.Clear();
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        GUILayout.Label("Search:");
        filter = GUILayout.TextField(filter, GUILayout.ExpandWidth(true));
        if (GUILayout.Button("X", GUILayout.Width(20)))
        {
            filter = String.Empty;
        }

        GUILayout.EndHorizontal();
        scrollPos = GUILayout.BeginScrollView(scrollPos);
        GUILayout.BeginHorizontal();
        GUILayout.Label("Category: ");
        GUILayout.BeginVertical();
        // Empty tags are skipped, and the filter matches case-insensitively anywhere in the tag.
        for (int i = 0; i < names.Length; ++i)
        {
            if (names[i].Length == 0)
                continue;
            

            if (filter != String.Empty && !names[i].ToUpper().Contains(filter.ToUpper()))
            {
                continue;
            }

            var val = gameUnitCategories.Contains(names[i]);
            // Toggle returns the new state; comparing it with val adds or removes only on a
            // change. Ticking a tag that starts with "_" switches the mode to override.
            if (GUILayout.Toggle(val, names[i]))
            {
                if (!val)
                {
                    gameUnitCategories.Add(names[i]);
                    if (names[i].StartsWith("_"))
                    {
                        this.mode = GUSingleSpawnMetadata.Mode.@override;
                    }
                }

            }
            else
            {
                if (val)
                {
                    gameUnitCategories.Remove(names[i]);
                }
            }
        }
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        // Runs every draw, so the label and tint always match the latest edits.
        refresh();

        GUILayout.EndScrollView();

        GUILayout.EndVertical();

    }

    /// <summary>
    /// Lists the preset folder, keeping names with extension. A missing folder makes
    /// Directory.GetFiles throw. It also resets the search so every preset is shown.
    /// </summary>
    void refreshPresets()
    {
        presets = Directory.GetFiles(Application.streamingAssetsPath + "/editorRoomSpawnPresets/single/", "*.preset");
        for (int i = 0; i < presets.Length; i++)
        {
            presets[i] = Path.GetFileName(presets[i]);
        }
        presetsShown = presets.ToList();
        oldSearchPreset = String.Empty;
    }

    /// <summary>
    /// In game with bundle loading on, the preset is read from the asset bundle and any exception
    /// is logged and yields null. Otherwise it comes from the streaming-assets file, with any
    /// extension swapped for ".preset".
    /// </summary>
    public static SavedataProperties loadPreset(string preset)
    {
        SavedataProperties properties = null;

        if (!EditorGui.singletonExists && GameOptions.Self.loadSpawnPresetsFromAssetBundle)
        {
            try
            {
                AssetBundle bundle = DaldaDexManager.Self.spawnPresetsBundle;

                var t_name = "assets/assetbundlesgenerators/roomspawnpresets/single^" + preset + ".bytes";

                TextAsset text = bundle.LoadAsset<TextAsset>(t_name);

                properties = SavedataProperties.deserializeFromMemory(text.bytes);
            }
            catch
            {
                Debug.LogError("Failes to load Spawn Preset from Asset Bundle: " + preset);
            }
        }
        else
        {
            properties = SavedataProperties.deserializeFromFile(Application.streamingAssetsPath + "/editorRoomSpawnPresets/single/" + Path.GetFileNameWithoutExtension(preset) + ".preset");
        }

        // Callers get null on failure and keep their own values.
        if (properties == null)
        {
            Debug.LogError("RoomSingleSpawnPoint: preset '" + preset + "' not found");
        }

        return properties;
    }

    void presetWindow(int id)
    {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        presetScroll = GUILayout.BeginScrollView(presetScroll);

        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();
        GUILayout.Label("New preset:");
        newPreset = GUILayout.TextField(newPreset, GUILayout.ExpandWidth(true));
        // Saves the current values as a new preset file and makes it this marker's preset.
        if (GUILayout.Button("create"))
        {
            if (newPreset != String.Empty)
            {
                preset = newPreset;
                SavedataProperties properties = new SavedataProperties();
                OnSaveScene(properties);
                string pname = newPreset;
                if (Path.GetExtension(newPreset) != ".preset")
                {
                    pname = pname + ".preset";
                }
                properties.serializeToFile(Application.streamingAssetsPath + "/editorRoomSpawnPresets/single/" + pname);
                refreshPresets();
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Search preset:");
        // Drawn from oldSearchPreset, so text only sticks after it has been applied below.
        searchPreset = GUILayout.TextField(oldSearchPreset, GUILayout.ExpandWidth(true));

        //filter list.
        if (searchPreset != oldSearchPreset)
        {
            oldSearchPreset = searchPreset;
            presetsShown = presets.ToList();
            string[] words = searchPreset.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < presets.Length; ++i)
            {
                for (int j = 0; j < words.Length; ++j)
                {
                    if (!presets[i].ToLower().Contains(words[j].ToLower()))
                    {
                        presetsShown.Remove(presets[i]);
                        break;
                    }
                }
            }
        }

        GUILayout.EndHorizontal();

        GUILayout.Label("LOAD PRESET:");

        bool presetCanged = false;
        foreach (string p in presetsShown)
        {
            GUILayout.BeginHorizontal();

            if (GUILayout.Button(Path.GetFileNameWithoutExtension(p)))
            {
                // Loads the file into this marker, then stores the preset name without extension
                // so refresh finds it.
                SavedataProperties properties = SavedataProperties.deserializeFromFile(Application.streamingAssetsPath + "/editorRoomSpawnPresets/single/" + p);
                OnLoadScene(properties);
                preset = Path.GetFileNameWithoutExtension(p);
            }

            if (GUILayout.Button("X", GUILayout.Width(30)))
            {
                // The list is reloaded after the loop, because refreshPresets replaces
                // presetsShown while it is being enumerated.
                File.Delete(Application.streamingAssetsPath + "/editorRoomSpawnPresets/single/" + p);
                presetCanged = true;
            }
            GUILayout.EndHorizontal();
        }
        if (presetCanged)
        {
            refreshPresets();
        }


        GUILayout.EndVertical();

        GUILayout.EndScrollView();
    }
}

/*
 * Lets the editor pick several tiles of each type from the loaded tilesets, and save or load those
 * picks as named presets. A Preset holds only tile names and is written with BinaryFormatter under
 * the streaming assets editorTilePresets folder. The window keeps a selection dictionary of
 * per-type tile lists that the grid buttons and the selection strip both toggle through select and
 * deselect. Applying a preset rebuilds that dictionary from tile names, and saving flattens it
 * back into names. OnWindow redraws everything every GUI pass, so the caches of icons and prefab
 * info keyed by tile name keep lookups to the first draw of each tile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;



public class MultiselectTileWindow : EditorGui.EditorExtension {



    /// <summary>
    /// Holds only tile names, so tiles are looked up again by name when the preset is applied.
    /// </summary>
    [Serializable] public class Preset {

        public string[] tiles;

        /// <summary>
        /// Expects the bare preset name without folder or extension; the folder and the .preset
        /// suffix are added here.
        /// </summary>
        public static Preset load( string name ) {


            if (GameOptions.Self.debugFileSystem) Debug.Log( "MULTISELECTTILEWINDOWS -> load: " + name );



            var stream = File.Open(Application.streamingAssetsPath + "/editorTilePresets/" + name + ".preset", FileMode.Open, FileAccess.Read);
            BinaryFormatter bformatter = new BinaryFormatter();
            bformatter.Binder = new VersionDeserializationBinder();
            Preset preset = (Preset)bformatter.Deserialize( stream );
            stream.Close();


            if (GameOptions.Self.debugFileSystem) Debug.Log( "MULTISELECTTILEWINDOWS -> load (end)" );


            return preset;
        }

        public void save( string name ) {


            if (GameOptions.Self.debugFileSystem) Debug.Log( "MULTISELECTTILEWINDOWS -> save: " + name );



            // Strips any extension, so passing a list entry such as forest.preset writes
            // forest.preset rather than forest.preset.preset.
            name = Path.GetFileNameWithoutExtension( name );

            // Creates the folder on the first save.
            if (!Directory.Exists( Application.streamingAssetsPath + "/editorTilePresets" ))
                Directory.CreateDirectory( Application.streamingAssetsPath + "/editorTilePresets" );
            // FileMode.Create overwrites an existing preset of the same name.
            Stream stream = File.Open( Application.streamingAssetsPath + "/editorTilePresets/" + name + ".preset", FileMode.Create );
            BinaryFormatter bformatter = new BinaryFormatter();
            bformatter.Binder = new VersionDeserializationBinder();
            bformatter.Serialize( stream, this );
            stream.Close();


            if (GameOptions.Self.debugFileSystem) Debug.Log( "MULTISELECTTILEWINDOWS -> save (end)" );

        }
        /// <summary>
        /// Returns file names that keep their .preset extension but lose the folder; callers strip
        /// the extension before calling load.
        /// </summary>
        public static string[] getPresetsList() {


            if (GameOptions.Self.debugFileSystem) Debug.Log( "MULTISELECTTILEWINDOWS -> getPresetList" );



            var l = Directory.GetFiles( Application.streamingAssetsPath + "/editorTilePresets", "*.preset" );
            for (int i = 0; i < l.Length; i++)
                l[i] = Path.GetFileName(l[i]);


            if (GameOptions.Self.debugFileSystem) Debug.Log( "MULTISELECTTILEWINDOWS -> getPresetList (end)" );


            return l;
        }
    }


    // options


    public bool isOpen = false;
    Rect windowRect = new Rect( 0, 0, 900, 800 );



    // editor memory


    Dictionary<string, Texture2D> icons = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Prefab info per tile name is built the first time a tile is drawn and reused by the search
    /// filter on later passes.
    /// </summary>
    Dictionary<string, GUIGameObjectSelector.GamePrefabInfo> infos = new Dictionary<string, GUIGameObjectSelector.GamePrefabInfo>();

    /// <summary>
    /// One list per tile type, created on first use; select keeps each list free of duplicates, and
    /// SaveNewPreset flattens all lists in key order.
    /// </summary>
    public Dictionary<TileMap3dManager.TileMetadata.Type, List<TileMap3dManager.TileMetadata>> selectedTiles = new Dictionary<TileMap3dManager.TileMetadata.Type, List<TileMap3dManager.TileMetadata>>( new TileMap3dManager.TileMetadata.TypeComparer() );

    int previewRotationI = 0;
    TileMap3dManager.TileMetadata.Type selectedTab = TileMap3dManager.TileMetadata.Type.ground;
    Vector2 scrollPos = Vector2.zero;
    Vector2 selectedScrollPos = Vector2.zero;
    Vector2 presetsScrollPos = Vector2.zero;
    /// <summary>
    /// Preset file names with extension, refreshed after every save and delete.
    /// </summary>
    string[] presets = new string[ 0 ];

    /// <summary>
    /// Name of the highlighted preset; while it is empty, the SAVE and DELETE buttons are not
    /// drawn.
    /// </summary>
    string preset = string.Empty;
    string filter = string.Empty;
    /// <summary>
    /// Committed search terms, passed together with the live filter text to FilterElement.
    /// </summary>
    List<string> tagFilters = new List<string>();

    /// <summary>
    /// Centers the window horizontally at construction time and reads the preset list once; it is
    /// read again only after save or delete.
    /// </summary>
    public MultiselectTileWindow() {
        windowRect.x = Screen.width / 2f - windowRect.width / 2f;
        windowRect.y = 50;

        presets = Preset.getPresetsList();
    }


    public void OnMouseDown () {


    }

    /// <summary>
    /// Returns null while the window is closed, otherwise its single rect.
    /// </summary>
    public Rect[] GetWindowRects () {
        if (!isOpen) return null;
        return new Rect[] { windowRect };
    }

    public void onGui () {
        if (!isOpen) return;
        // GUI.Window returns the rect after any drag, so assigning it back keeps the window where
        // it was moved.
        windowRect = GUI.Window( 0x1588C, windowRect, OnWindow, "Tiles" );
    }

    void select (TileMap3dManager.TileMetadata tile) {


        // The list for a type is created the first time a tile of that type is selected.
        if (!selectedTiles.ContainsKey( tile.type ))
            selectedTiles.Add( tile.type, new List<TileMap3dManager.TileMetadata>() );

        if (!selectedTiles[tile.type].Contains( tile ))
            selectedTiles[tile.type].Add( tile );
    }
    void deselect (TileMap3dManager.TileMetadata tile) {

        if (isSelected( tile ))
            selectedTiles[tile.type].Remove( tile );
    }
    bool isSelected (TileMap3dManager.TileMetadata tile) {

        return selectedTiles.ContainsKey( tile.type ) && selectedTiles[tile.type].Contains( tile );
    }

    /// <summary>
    /// Replaces the whole selection; names missing from the tile metadata are skipped, and unlike
    /// select, repeated names are not filtered out.
    /// </summary>
    void applyPreset (Preset p) {
        selectedTiles.Clear();

        foreach (var tileName in p.tiles) {
            if (!TileMap3dManager.Self.tilesetsMetadata.tilesMetadatas.ContainsKey( tileName )) continue;

            var tile = TileMap3dManager.Self.tilesetsMetadata.tilesMetadatas[tileName];

            if (!selectedTiles.ContainsKey( tile.type ))
                selectedTiles.Add( tile.type, new List<TileMap3dManager.TileMetadata>() );

            selectedTiles[tile.type].Add( tile );
        }
    }

    /// <summary>
    /// Every Begin call in the layout below needs a matching End in the same pass; the grid's row
    /// counter depends on this.
    /// </summary>
    void OnWindow (int id) {

        int tilesetWidth = 6;

        GUILayout.BeginHorizontal();


        #region LEFT PANEL
        GUILayout.BeginVertical();

        GUILayout.Label( "Type" );
        foreach (TileMap3dManager.TileMetadata.Type type in Enum.GetValues( typeof( TileMap3dManager.TileMetadata.Type ) )) {
            // The untagged type never gets a tab.
            if (type == TileMap3dManager.TileMetadata.Type.untagged) continue;

            if (type == selectedTab)
                GUI.color = Color.green;

            if (GUILayout.Button( type.ToString(), GUILayout.Width( 180 ) ))
                selectedTab = type;
            GUI.color = Color.white;
        }

        GUILayout.Label( "Search" );
        GUILayout.BeginHorizontal();
        filter = GUILayout.TextField( filter );

        // The v button commits the current text as a tag filter when it is non-empty and new, and
        // clears the text field either way.
        if (GUILayout.Button( "v", GUILayout.Width( 20 ) )) {
            if (!tagFilters.Contains( filter ) && filter != "")
                tagFilters.Add( filter );
            filter = "";
        }
        if (GUILayout.Button( "x", GUILayout.Width( 20 ) ))
            filter = "";
        GUILayout.EndHorizontal();
        // Iterates a copy, because clicking a tag removes it from the list being drawn.
        foreach (var filterItem in tagFilters.ToArray())
            if (GUILayout.Button( filterItem )) tagFilters.Remove( filterItem );


        GUILayout.EndVertical();
        #endregion


        #region RIGHT PANEL TOP PART
        scrollPos = GUILayout.BeginScrollView( scrollPos, GUILayout.ExpandHeight( true ) );
        GUILayout.BeginVertical();
        // Counts tiles in the current row: a row opens at zero and closes when it reaches
        // tilesetWidth.
        int i = 0;
        foreach (var tileset in TileMap3dManager.Self.tilesetsMetadata.tilesetMetadatas.Keys) {
            foreach (var tile in TileMap3dManager.Self.tilesetsMetadata.tilesetMetadatas[tileset].tiles) {
                if (tile.type != selectedTab) continue;

                if (!infos.ContainsKey( tile.name ))
                    infos.Add( tile.name, new GUIGameObjectSelector.GamePrefabInfo( GamePrefabEditorSavedata.searchResource( tile.name ) ) );
                // Tiles that fail the filter are skipped before counting, so the visible tiles
                // pack into full rows.
                if (!GUIGameObjectSelector.FilterElement( infos[tile.name], tile.name, tagFilters, filter ))
                    continue;


                if (i == 0)
                    GUILayout.BeginHorizontal();
                DrawTileButton( tile );
                i++;

                if (i == tilesetWidth) {
                    i = 0;
                    GUILayout.EndHorizontal();
                }
            }
        }
        // Closes a partial last row. With 8 visible tiles and a width of 6, i ends at 2 and counts
        // up to 6 for one EndHorizontal; with i at 0 nothing is closed.
        for (; i > 0 && i <= tilesetWidth; i++)
            if (i == tilesetWidth) GUILayout.EndHorizontal();



        GUILayout.EndVertical();
        GUILayout.EndScrollView();
        #endregion


        GUILayout.EndHorizontal();


        #region SELECTED PANEL
        GUILayout.BeginHorizontal();
        GUILayout.Label( "Selection",GUILayout.Width( 80 ) );
        selectedScrollPos = GUILayout.BeginScrollView( selectedScrollPos, GUILayout.Height( 98 ) );
        GUILayout.BeginHorizontal();
        foreach (var type in selectedTiles.Keys) {
            // Copies the list, because clicking a button here deselects the tile during the loop.
            var list = selectedTiles[type].ToArray();
            foreach (var tile in list) {
                // The white selection color leaves the strip untinted, since every tile in it is
                // selected.
                DrawTileButton( tile : tile, size : 64, selectionColor : Color.white );
            }
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndScrollView();
        GUILayout.EndHorizontal();
        #endregion


        #region PRESETS PANEL
        GUILayout.BeginHorizontal();
        GUILayout.Label( "Presets", GUILayout.Width( 80 ) );
        presetsScrollPos = GUILayout.BeginScrollView( presetsScrollPos, GUILayout.Height( 45 ) );
        GUILayout.BeginHorizontal();
        foreach (string p in presets) {

            if (p == preset)
                GUI.color = Color.green;
            // The button shows the name without extension, and load needs the same form.
            if (GUILayout.Button( Path.GetFileNameWithoutExtension( p ) )) {
                preset = p;
                applyPreset( Preset.load( Path.GetFileNameWithoutExtension( p ) ) );
            }
            GUI.color = Color.white;
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndScrollView();
        GUILayout.EndHorizontal();
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        // SAVE overwrites the highlighted preset with the current selection.
        if (preset != "") {
            if (GUILayout.Button( "SAVE", GUILayout.Width( 200 ) ))
                SaveNewPreset(preset);
        }
        // The name given in the selector becomes the highlighted preset and is saved at once from
        // the current selection.
        if (GUILayout.Button( "CREATE", GUILayout.Width( 200 ) ))
            LEGUIHelper.openNameSelector( "name", (selecNameDelegate)delegate ( string name, System.Object param ) {
                preset = name;
                SaveNewPreset( name );
            }, null, null );
        GUILayout.EndHorizontal();
        if (preset != "") {
            if (GUILayout.Button( "DELETE", GUILayout.Width( 200 ) ))
                LEGUIHelper.openNameSelector( "DELETE PRESET?", (selecNameDelegate)delegate ( string name, System.Object param ) {
                    // Deletes only when the answer is YES; the preset name comes through param as
                    // it was when the button was pressed.
                    if (name == "YES") {
                        DeletePreset( (string)param );
                        preset = "";
                    }
                }, new string[] { "YES" }, preset );
        }
        GUILayout.EndVertical();
        #endregion

        #region CLOSE BUTTON
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        if (GUILayout.Button( "Close", GUILayout.Width( 100 ) ))
            isOpen = false;
        GUILayout.EndHorizontal();
        #endregion
    }

    void SaveNewPreset (string name) {
        Preset preset = new Preset();
        List<string> tileNames = new List<string>();
        foreach (var type in selectedTiles.Keys) {
            foreach (var tile in selectedTiles[type])
                tileNames.Add( tile.name );
        }
        preset.tiles = tileNames.ToArray();
        preset.save( name );
        presets = Preset.getPresetsList();
    }
    void DeletePreset (string name) {


        if (GameOptions.Self.debugFileSystem) Debug.Log( "MULTISELECTTILEWINDOWS -> DeletePreset: " + name );



        File.Delete( Application.streamingAssetsPath + "/editorTilePresets/" + Path.GetFileNameWithoutExtension( name ) + ".preset" );
        presets = Preset.getPresetsList();


        if (GameOptions.Self.debugFileSystem) Debug.Log( "MULTISELECTTILEWINDOWS -> DeletePreset (end)" );


    }
    /// <summary>
    /// Draws an empty square button that toggles selection, then paints the current frame of the
    /// tile's preview texture over it.
    /// </summary>
    void DrawTileButton (TileMap3dManager.TileMetadata tile, int size = 108, Color? selectionColor = null) {
        if (selectionColor == null)
            selectionColor = Color.green;

        // Preview textures are cached per tile name; the cached value may be null when no resource
        // exists, and drawing checks for that.
        if (!icons.ContainsKey( tile.name )) {
            var path = "Preview/" + tile.name;

            icons.Add( tile.name, ( Texture2D)Resources.Load( path, typeof( Texture2D ) ) );
        }


        // Tints selected tiles; the color is reset to white at the end.
        if (isSelected( tile ))
            GUI.color = (Color)selectionColor;

        GUILayout.BeginVertical();
        if (GUILayout.Button( string.Empty, GUILayout.Width( size ), GUILayout.Height( size ) )) {
            if (isSelected( tile ))
                deselect( tile );
            else
                select( tile );
        }
        // Ground previews are one 256-pixel frame. Other previews are square sheets of frameCount
        // frames in 128-pixel cells, laid out in a grid of sqrt(frameCount) columns.
        int frameCount = 1;
        float realTextureSize = 256;
        if (TileMap3dManager.Self.tilesetsMetadata.GetTileType( tile.name ) != TileMap3dManager.TileMetadata.Type.ground) {
            frameCount = PrefabPreviewGenerator.frameCount;
            realTextureSize = 128 * ( int )Mathf.Sqrt( ( float ) frameCount );

        }
        // Advances the preview frame ten times a second.
        previewRotationI = (int)(Time.time * 10);
        // With 4 frames the sheet is 256 wide in 2 columns of 128. At frame index 7, 7 % 4 = 3
        // gives column 1 and row 1, so x = y = 128 and the UV rect is (0.5, 0.5, 0.5, 0.5).
        var x = ((previewRotationI % frameCount) % ((int)Mathf.Sqrt( frameCount ))) * (  ( int )realTextureSize / ( int )Mathf.Sqrt( frameCount ) );
        var y = Mathf.FloorToInt( (previewRotationI % frameCount) / Mathf.Sqrt(frameCount))* ((int)realTextureSize/(int)Mathf.Sqrt(frameCount));
        // GetLastRect is the button just drawn, so the frame covers it exactly.
        if (icons[tile.name] != null)
            GUI.DrawTextureWithTexCoords( GUILayoutUtility.GetLastRect(), icons[tile.name], new Rect( x/realTextureSize, y/ realTextureSize, ( int )( realTextureSize / Mathf.Sqrt( frameCount ) )/ realTextureSize, ( int )( realTextureSize / Mathf.Sqrt( frameCount ) ) / realTextureSize ) );
        // The name label appears only for buttons larger than 60 pixels.
        if (size > 60)
            GUILayout.Label( tile.name );

        GUILayout.EndVertical();

        GUI.color = Color.white;
    }

    public string GetToolbarName () => null;
    public void ToggleWindow () { }
}

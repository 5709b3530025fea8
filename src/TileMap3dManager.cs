/*
 * Keeps a set of named 3D tile maps. Each map has its own root GameObject and a dictionary from
 * grid cell to the tiles in that cell. AddTile is the single entry point for placing tiles: it
 * grows or enforces the extents, instantiates the prefab (or defers that to the quadtree), and
 * indexes the tile, while the delete methods remove emptied cells from the dictionary. Saving
 * packs every tile into fixed-size binary records plus a name table. Loading stores the
 * properties, then OnSceneLoaded and LoadAdditive re-add the tiles at an offset and queue height
 * maps, which GenerateTree merges a few frames later from LateUpdate. The editor part handles
 * rectangle selection, fill, copy, cut, paste and tile replacement.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using System.Linq;


/// <summary>
/// Singleton-like component. A second instance disables itself in Awake, and after OnSceneLoaded it
/// removes its own GamePrefab once it has handed its loaded data to Self.
/// </summary>
public class TileMap3dManager : MonoBehaviour, EditorGui.EditorExtension {
	

	/// <summary>
	/// Built in Awake with the subdivision count from GameOptions. Its clip area is reset every
	/// LateUpdate, and tiles only register with it when useTileQuadtree is true.
	/// </summary>
	public EvilQuadTree quadtree;
	/// <summary>
	/// Keyed by map name. "Default" is created in Awake and re-created by GenerateTree if it is
	/// missing, and the editor GUI offers no delete button for it.
	/// </summary>
	public System.Collections.Generic.Dictionary<string, TileMap> maps = new System.Collections.Generic.Dictionary<string, TileMap> ();
	/// <summary>
	/// Only this map's renderers and colliders are enabled. SelectMap, RegisterObject and
	/// RegisterTile disable the renderers and colliders of any other map.
	/// </summary>
	public string currentMap = "Default";

	/// <summary>
	/// Grid coordinates are floor(world / tileSize). With a size of 1, world x 3.7 falls in cell 3.
	/// </summary>
	public const float tileSize = 1f;

	/// <summary>
	/// Grid bounds: left and right hold the minimum and maximum x, top and bottom the minimum and
	/// maximum y (world z). Awake starts them inverted, so the first tile added sets all four; a
	/// tile at (3,5) gives left=right=3 and top=bottom=5.
	/// </summary>
	public RectOffset extents = new RectOffset();

	/// <summary>
	/// While true, AddTile rejects any tile outside extents instead of widening them.
	/// </summary>
	private bool lockExtents = false;
	/// <summary>
	/// Dirty flag. EditorUpdate clears it and redraws the extents outline, but only while extents
	/// are locked.
	/// </summary>
	private bool updateExtentsMarker = false;
	
	/// <summary>
	/// Frame counter for the delayed GenerateTree. LoadAdditive resets it to 0, and LateUpdate then
	/// counts 0→1→2 and calls GenerateTree on the third frame. Starting at 10, it only climbs away
	/// from 2, so nothing fires until a load resets it.
	/// </summary>
	private int _init = 10;

	public Material selectionMaterial;
	private Mesh[] meshes;
	private GameObject[] layers;
	/// <summary>
	/// Set in OnApplicationQuit so that OnDestroy skips its cleanup during shutdown.
	/// </summary>
	private bool quitting;

	private static TileMap3dManager _self = null;
	private static bool _useQuadtree = true;
	private static bool _useTileQuadtree = false;
	/// <summary>
	/// Prefab lookup by tile name, filled by Tile.LoadResource so each name is searched once. Names
	/// that were not found are not cached and are searched again next time.
	/// </summary>
	private Dictionary<string, GameObject> tileResourcesCache = new Dictionary<string, GameObject>(); 
	#region singleton alike
	/// <summary>
	/// False in the editor or when no CameraController exists, so clip-area culling only runs in
	/// game with a camera.
	/// </summary>
	public static bool useQuadtree { get {
			if (EditorGui.singletonExists || !CameraController.singletonExists)
				return false;
			return _useQuadtree;
	} }

	/// <summary>
	/// Same editor and camera gating as useQuadtree. When false, Tile.Instantiate creates objects
	/// directly instead of waiting for quadtree area events.
	/// </summary>
	public static bool useTileQuadtree		{ get {
		if (EditorGui.singletonExists || !CameraController.singletonExists)
			return false;
		return _useTileQuadtree;
	} }

	/// <summary>
	/// Loaded from disk on first access and kept afterwards.
	/// </summary>
	public MetadataSavedata tilesetsMetadata {
		get {
			if (_tilesetsMetadata == null)
				_tilesetsMetadata = MetadataSavedata.LoadFromFile ();
			return _tilesetsMetadata;
		}
	}

	private MetadataSavedata _tilesetsMetadata;

	public static bool singletonExists = false;
	/// <summary>
	/// Spawns the manager prefab through SceneManager on first access. It returns null while
	/// SceneManager.Self is null. Awake never assigns _self, so only this getter makes an instance
	/// the singleton.
	/// </summary>
	public static TileMap3dManager Self {
		get {
			if (!singletonExists && _self == null) {
				if (SceneManager.Self == null) {
					return null;
				}
				_self = SceneManager.Self.addGamePrefabViaResourceManager ("StaticObjects/_TileMap3dManager", Vector3.zero, Quaternion.identity, false).GetComponent<TileMap3dManager> ();
				singletonExists = true;
			}
			return _self;
		}
	}
	#endregion

	/// <summary>
	/// Returns false until GenerateTree has run. After that it tests the point (x, y), where y is
	/// world z, against the quadtree's current clip rectangle.
	/// </summary>
	public bool CheckVisibility(float x, float y) {
		if (!_generateTree)
			return false;
		return quadtree.getClipArea().Contains(new Vector2(x, y));
	}

	#region extents visualization

	/// <summary>
	/// RectOffset takes its arguments as (left, right, top, bottom), matching the parameter order
	/// here. Once locked, AddTile drops tiles outside this box.
	/// </summary>
	public void EnableLockExtents(int left, int right, int top, int bottom) {
		lockExtents = true;
		extents = new RectOffset (left, right, top, bottom);
		updateExtentsMarker = true;
	}

	public void disableLockExtents () {
		this.lockExtents = false;
	}

	#endregion


	
	/// <summary>
	/// The multiselect window is created before the duplicate check, so even a disabled second
	/// instance has one.
	/// </summary>
	void Awake() {
		multiselectTilesWindow = new MultiselectTileWindow();
		if (_self != null) {
			this.enabled = false;
			return;
		}

		// AddMap("Default") adds no tiles, so it does not matter that the extents sentinels are
		// set only after it.
		quadtree = new EvilQuadTree(GameOptions.Self.quadTreeSubdivisions);
		AddMap( "Default" );
		
		if (EditorGui.singletonExists) {
			EditorGui.Self.editorExtensions.Add(this);
			EditorGui.Self.editorExtensions.Add(multiselectTilesWindow);
			EditorGui.Self.editorExtensions.Add(deleteTilesWindow);
		}

		// Sentinel values: any real tile position is below the minimum markers and above the
		// maximum markers, so AddTile overwrites all four on the first tile.
		extents.left = int.MaxValue;
		extents.right = int.MinValue;
		extents.top = int.MaxValue;
		extents.bottom = int.MinValue;

		extentsMarker = new Lines3D();
	}

	/// <summary>
	/// Does nothing if the name already exists. With a source map, every source tile is copied
	/// through AddTile, so the copies obey the extents lock and are instantiated again under the
	/// new root. An unknown source name makes maps[source] throw KeyNotFoundException.
	/// </summary>
	public void AddMap( string name, string source="" ) {
		if (maps.ContainsKey (name))
			return;
		var go = new GameObject (name);
		go.transform.parent = this.transform;
		maps.Add (name, new TileMap (go));
		if (source != String.Empty) {
			foreach (var key in maps[source].tiles.Keys) {
				foreach (var tile in maps[source].tiles[key].tiles) {
					AddTile( tile, name );
				}
			}
		}

	}

	/// <summary>
	/// Destroying the root object also destroys the tile objects under it. If the deleted map was
	/// current, the selection falls back to "Default".
	/// </summary>
	public void DeleteMap( string name ) {
		if (!maps.ContainsKey (name))
			return;
		GameObject.Destroy (maps [name].rootObject);
		maps.Remove (name);
		if (currentMap == name)
			SelectMap ("Default");
	}

	/// <summary>
	/// The ContainsKey check covers a current map that was just removed by DeleteMap. The target
	/// name must exist, otherwise maps[currentMap] throws.
	/// </summary>
	public void SelectMap(string name) {
		if (maps.ContainsKey (currentMap))
			DeactiveRendererAndCollider (maps [currentMap].rootObject, true);
		currentMap = name;
		DeactiveRendererAndCollider (maps [currentMap].rootObject, false);
	}

	/// <summary>
	/// Matching tiles are collected first and replaced afterwards, because DeleteTile and AddTile
	/// change the dictionary and lists being enumerated. Layer, rotation and position are kept;
	/// only the resource name changes.
	/// </summary>
	public void ReplaceTileSet( string target, string replaceWith, string map=null ) {
		if (map == null)
			map = currentMap;

		List<Tile> ff = new List<Tile > ();

		foreach ( var k in maps[map].tiles.Keys) {
			foreach (var t in maps[map].tiles[k].tiles) {
				if (t.name == target)
					ff.Add(t);
			}
		}
		

		foreach (var t in ff) {
			// DeleteTile works by type, so this removes every tile of the same type on that cell
			// and layer, not only t.
			DeleteTile(t.position.x, t.position.y, t.layer, t.type, map);
			AddTile(new Tile(replaceWith, t.layer, t.rotation, t.position), map);
		}

	}

	
	bool _generateTree = false;

	/// <summary>
	/// Places the editor window 260 px plus its width from the right edge and 100 px above the
	/// bottom, and switches the editor grid to 3D snapping mode.
	/// </summary>
	void Start() {		
		windowRect.x = Screen.width - 260 - windowRect.width*1;
		windowRect.y = Screen.height - windowRect.height - 100;

		

		if (EditorGui.singletonExists) {
			EditorGui.Self.set2Dmode(false);
			EditorGui.Self.editorGrid.currentMode = 1;
			EditorGui.Self.editorGrid.snapOnGrid = true;
			EditorGui.Self.editorGrid.set2Dmode(false);
		}




		#region copypaste renderer
		var quadsRendererGo = new GameObject ();
		quadsRendererGo.name = "quadsRenderer";
		quadsRendererGo.transform.position = Vector3.up*0;
		quadsRendererGo.transform.rotation = Quaternion.identity;
		quadsRendererGo.AddComponent<MeshRenderer>();
		quadsRendererGo.AddComponent<MeshFilter>();

		quadsRenderer = quadsRendererGo.AddComponent<QuadsRenderer>();

		// Rotating 90° about x lays the selection quads flat on the ground plane. quadSize 1
		// matches tileSize.
		quadsRenderer.rotation = Quaternion.Euler (90, 0, 0);
		quadsRenderer.quadSize = 1;
		quadsRenderer.material = selectionMaterial;
		#endregion
	}



	public delegate void OnLoadCompleteDelegate();
	public event OnLoadCompleteDelegate onLoadComplete;

	/// <summary>
	/// Builds and updates the quadtree, merges the loaded height maps and runs the onLoadComplete
	/// subscribers. The event is then cleared, so each handler runs at most once per generation.
	/// </summary>
	public void GenerateTree( ) {
		_generateTree = true;
		if (!maps.ContainsKey ("Default")) {
			AddMap( "Default" );
		}
		quadtree.generateTree();

		quadtree.updateTree();



		OnLoadComplete ();

		onLoadComplete = null;
	}

	/// <summary>
	/// EditorUpdate runs only in the editor outside play mode. In game, the clip area is a square
	/// centred on the camera's ground point.
	/// </summary>
	void LateUpdate() {
		if ( EditorGui.singletonExists && !EditorGui.Self.playMode () )
			EditorUpdate ();

		if (CameraController.singletonExists && TileMap3dManager.useQuadtree) {
			Vector3 watchedPoint = CameraController.Self.groundWatchedPoint;

			// Half-size of the clip square. For example, an overlook of 20 plus a boundary of 5
			// gives a 50×50 rect from (x−25, z−25).
			var offset = CameraController.Self.maxOverlookSize + GameOptions.Self.cameraCullBoundary;

			float clipx = offset;
			float clipy = clipx;

			quadtree.setClipArea (new Rect (watchedPoint.x - clipx, watchedPoint.z - clipy, clipx * 2, clipy * 2));
			quadtree.updateTree ();

			//avoid "pop-in"
			if (!_generateTree && LevelGeneratorBehaviour.Self == null) {
				// Delays tree generation by two frames after a load reset _init to 0, and only
				// when no level generator is running.
				if (_init == 2) {
					GenerateTree ();
				} else
					_init++;
			}
		}
	}

	[System.Serializable]
	public class TileInfo
	{
		public string type;
		public Grounds groundType;
		public bool isShallow;

		public TileInfo( string type, Grounds groundType) {
			this.type = type;
			this.groundType = groundType;
		}
	}

	/// <summary>
	/// Searches in order: a TileInfoBehaviour on the collider, then one on its ancestors, then a
	/// Tile3dBehaviour on the collider or its direct parent. Returns false with a null out value
	/// when none of these is found.
	/// </summary>
	public static bool GetTileInfoFromCollider(Collider coll, out TileInfo outTileInfo) {
		var details = coll.GetComponent<TileInfoBehaviour>();
		if (details != null) { //might be a completely different type of surface
			outTileInfo = details.tileInfo;
			return true;
		}

		details = coll.transform.GetComponentInParent<TileInfoBehaviour>();
		if (details != null) { //might be a completely different type of surface
			outTileInfo = details.tileInfo;
			return true;
		}

		outTileInfo = null;

		var gamePref = (coll.GetComponent<Tile3dBehaviour>() as Tile3dBehaviour);
		if (gamePref == null) {
			if (coll.transform.parent == null)
				return false;
			gamePref = (coll.transform.parent.GetComponent<Tile3dBehaviour>() as Tile3dBehaviour);
			if (gamePref == null)
				return false;
		}

		outTileInfo = gamePref.tile.tileInfo;
		return true;
	}

	/// <summary>
	/// Returns the dictionary's own list, so changes to it change the map. Returns null rather than
	/// an empty list when the cell has no entry. A null map means the current map.
	/// </summary>
	public List<Tile> GetTiles( int x, int y, string map = null ) {
		if (map == null)
			map = currentMap;
		TileDescriptor descriptor;
		if (!maps[map].tiles.TryGetValue (new TileSelector (x, y), out descriptor))
			return null;
		return descriptor.tiles;
	}

	/// <summary>
	/// Returns a new list filtered by layer, so callers can delete tiles while iterating the
	/// result. This overload does not default map; a null map makes the dictionary lookup throw.
	/// </summary>
	public List<Tile> GetTiles( int x, int y, short layer, string map ) {
		TileDescriptor descriptor;
		if (!maps[map].tiles.TryGetValue (new TileSelector (x, y), out descriptor))
			return null;
		List<Tile> result = new List<Tile> ();
		foreach (var t in descriptor.tiles.ToArray ()) {
			if (t.layer == layer)
				result.Add (t);
		}
		return result;
	}

	/// <summary>
	/// Returns the first tile matching both layer and type, or null.
	/// </summary>
	public Tile GetTile( int x, int y, short layer, string type, string map ) {
		var list = GetTiles (x, y, map);
		if (list == null)
			return null;
		for (int i = 0; i < list.Count; i++) {
			if (list[i].layer == layer && list[i].type == type)
				return list[i];
		}
		return null;
	}

	/// <summary>
	/// Destroys every tile on the layer and removes the cell key once its list is empty. That keeps
	/// the rule that a missing key means an empty cell, which GetTiles relies on to return null.
	/// </summary>
	public void DeleteTiles( int x, int y, short layer, string map ) {
		var mapTiles = maps[map].tiles;
		var toDelete = GetTiles (x, y, layer, map);
		if (toDelete == null)
			return;
		var selector = new TileSelector (x, y);
		var descriptor = mapTiles[selector];
		foreach (var t in toDelete) {
			t.Destroy ();
			descriptor.tiles.Remove (t);
		}
		if (descriptor.tiles.Count == 0)
			mapTiles.Remove (selector);
	}

	/// <summary>
	/// Removes only tiles whose resource type matches. Tiles on other layers or of other types
	/// stay, and the cell key goes once nothing is left.
	/// </summary>
	public void DeleteTile( int x, int y, short layer, string type, string map = "Default" ) {
		var tileMap = maps[map];
		var mapTiles = tileMap.tiles;
		var candidates = GetTiles (x, y, layer, map);
		if (candidates == null)
			return;
		var selector = new TileSelector (x, y);
		var descriptor = mapTiles[selector];
		foreach (var t in candidates) {
			if (t.type == type) {
				t.Destroy ();
				descriptor.tiles.Remove (t);
			}
		}
		if (descriptor.tiles.Count == 0)
			mapTiles.Remove (selector);
	}

	/// <summary>
	/// Reparents a scene-placed object under its map's root, creating the map if needed, and hides
	/// it when that map is not current.
	/// </summary>
	public void RegisterObject( Tilemap3dObjectBehaviour obj ) {
		if (StringExt.IsNullOrEmpty (obj.map))
			obj.map = "Default";
		if (!maps.ContainsKey (obj.map))
			AddMap (obj.map, string.Empty);
		obj.transform.parent = maps[obj.map].rootObject.transform;
		maps[obj.map].objects.Add (obj);
		if (obj.map != currentMap)
			DeactiveRendererAndCollider (obj.gameObject, true);
	}

	/// <summary>
	/// The placed behaviour's own object is only reparented and maybe hidden. AddTile then builds a
	/// fresh Tile from the name, which instantiates a separate copy of the resource prefab.
	/// </summary>
	public void RegisterTile( Tile3dBehaviour tile ) {
		if (StringExt.IsNullOrEmpty (tile.map))
			tile.map = "Default";
		if (!maps.ContainsKey (tile.map))
			AddMap (tile.map, string.Empty);
		tile.transform.parent = maps[tile.map].rootObject.transform;
		if (tile.map != currentMap)
			DeactiveRendererAndCollider (tile.gameObject, true);
		AddTile (new Tile (tile), tile.map);
	}

	/// <summary>
	/// Each bound is checked in turn. When locked, the method returns before changing anything;
	/// when unlocked, each exceeded bound grows. For example, with left=0 a tile at x=−2 sets
	/// left=−2.
	/// </summary>
	public Tile AddTile( Tile tile, string map = "Default" ) {
		var tileMap = maps[map];
		if (tile.position.x < extents.left) {
			if (lockExtents)
				return null;
			updateExtentsMarker = true;
			extents.left = tile.position.x;
		}
		if (tile.position.y < extents.top) {
			if (lockExtents)
				return null;
			updateExtentsMarker = true;
			extents.top = tile.position.y;
		}
		if (tile.position.x > extents.right) {
			if (lockExtents)
				return null;
			updateExtentsMarker = true;
			extents.right = tile.position.x;
		}
		if (tile.position.y > extents.bottom) {
			if (lockExtents)
				return null;
			updateExtentsMarker = true;
			extents.bottom = tile.position.y;
		}

		// The stored tile is a new Tile, not the argument, so the caller's object (such as a
		// pasted Clone) never enters the map. If instantiation fails this returns null, but the
		// extents may already have grown.
		Tile newTile = new Tile (tile.name, tile.layer, tile.rotation, tile.position);
		if (!newTile.Instantiate (tileMap.rootObject.transform))
			return null;

		if (useTileQuadtree) {
			// Cell centre on the ground plane. Cell (3,5) gives (3.5, 0, 5.5).
			Vector3 center = new Vector3 (Mathf.Floor (newTile.position.x / tileSize) * tileSize, 0, Mathf.Floor (newTile.position.y / tileSize) * tileSize) + new Vector3 (1, 0, 1) * tileSize * 0.5f;
			newTile.initStatic (center);
			quadtree.RegisterElement (newTile);
		}

		// In the editor, painting replaces existing tiles of the same type on that cell and layer,
		// while at runtime they stack. newTile is not in the list yet, so it is never deleted
		// here.
		if (EditorGui.singletonExists) {
			var existing = GetTiles (tile.position.x, tile.position.y, tile.layer, map);
			if (existing != null) {
				foreach (var t in existing) {
					if (t.type == newTile.type)
						DeleteTile (t.position.x, t.position.y, t.layer, t.type, map);
				}
			}
		}

		// Creates the cell's descriptor on first use, matching the delete methods, which remove it
		// when it is emptied.
		var selector = new TileSelector (tile.position.x, tile.position.y);
		if (!tileMap.tiles.ContainsKey (selector))
			tileMap.tiles.Add (selector, new TileDescriptor ());
		tileMap.tiles[selector].tiles.Add (newTile);
		return newTile;
	}

	/// <summary>
	/// Recursive over the whole hierarchy. On each object only the first Renderer and first
	/// Collider found are toggled.
	/// </summary>
	protected void DeactiveRendererAndCollider( GameObject gameObject, bool deactivate ) {
		if (gameObject.GetComponent<Renderer> ())
			gameObject.GetComponent<Renderer> ().enabled = !deactivate;
		if (gameObject.GetComponent<Collider> ())
			gameObject.GetComponent<Collider> ().enabled = !deactivate;
		foreach (Transform child in gameObject.transform)
			DeactiveRendererAndCollider (child.gameObject, deactivate);
	}

	public void OnApplicationQuit() {
		if (EditorGui.singletonExists) {
			EditorGui.Self.editorExtensions.Remove (multiselectTilesWindow);
			EditorGui.Self.editorExtensions.Remove (deleteTilesWindow);
		}
		quitting = true;
	}

	/// <summary>
	/// The child list is copied first because reparenting while iterating a Transform changes its
	/// children. Children carrying a GamePrefab are only detached, not destroyed; all others are
	/// destroyed immediately.
	/// </summary>
	public void OnDestroy() {
		if (_self == this) {
			_self = null;
			singletonExists = false;
		}
		if (quitting)
			return;
		if (quadsRenderer != null)
			GameObject.Destroy (quadsRenderer.gameObject);
		foreach (var mapName in maps.Keys) {
			List<Transform> children = new List<Transform> ();
			foreach (Transform child in maps[mapName].rootObject.transform)
				children.Add (child);
			foreach (var child in children) {
				child.parent = null;
				if (child.GetComponent<GamePrefab> () == null)
					GameObject.DestroyImmediate (child.gameObject);
			}
		}
		if (quadtree != null) {
			quadtree.destroyTreeElements ();
			quadtree = null;
		}
		if (heightMap != null)
			heightMap.Destroy ();
	}

	/// <summary>
	/// Per-tileset list of tile metadata. getTile does a linear search by tile name and returns
	/// null when there is no match.
	/// </summary>
	[System.Serializable]
	public class TilesetMetadata {
		public string name;
		public List<TileMetadata> tiles = new List<TileMetadata>();

		public TilesetMetadata() {
		}

		public TileMetadata getTile(string tileName) {
			foreach (var t in tiles) {
				if (t.name == tileName)
					return t;
			}
			return null;
		}
	}


	[System.Serializable]
	public class MetadataSavedata
	{
		private const string filename = "TilesetMetadatas";
		
		public SerializableDictionary<string, TilesetMetadata> tilesetMetadatas = new SerializableDictionary<string, TilesetMetadata> ();
		
		[System.NonSerialized]
		public Dictionary<string, TileMetadata> tilesMetadatas = new Dictionary<string, TileMetadata> ();
		
		/// <summary>
		/// Returns an empty instance when the file does not exist. The stream is read with
		/// BinaryFormatter using a VersionDeserializationBinder.
		/// </summary>
		public static MetadataSavedata LoadFromFile() {
			if (GameOptions.Self.debugFileSystem) Debug.Log("TILEMAP3DMANAGER -> LoadFromFile (start)");
			
			if (!File.Exists(Application.streamingAssetsPath + "/"+filename)) {
				if (GameOptions.Self.debugFileSystem) Debug.Log("TILEMAP3DMANAGER -> LoadFromFile (return)");
				return new MetadataSavedata();
			}
			
			string filePath = Path.Combine (Application.streamingAssetsPath, filename);
			Stream TestFileStream = File.Open(filePath, FileMode.Open, FileAccess.Read);
			
			BinaryFormatter serializer = new BinaryFormatter();
			
			VersionDeserializationBinder vss = new VersionDeserializationBinder();
			serializer.Binder = vss;
			
			MetadataSavedata Graph = (MetadataSavedata)serializer.Deserialize(TestFileStream);
			
			TestFileStream.Close();
			
			// BinaryFormatter does not run field initializers, so the non-serialized index is null
			// after deserialization and must be rebuilt. A tile name that appears in two tilesets
			// makes Add throw.
			Graph.tilesMetadatas = new Dictionary<string, TileMetadata> ();
			foreach (var k in Graph.tilesetMetadatas.Keys) {
				foreach (var t in Graph.tilesetMetadatas [k].tiles) {
					Graph.tilesMetadatas.Add (t.name, t);
				}
			}
			
			if (GameOptions.Self.debugFileSystem) Debug.Log("TILEMAP3DMANAGER -> LoadFromFile (end)");
			return Graph;
		}

		/// <summary>
		/// FileMode.Create truncates any existing file. Exceptions are logged rather than
		/// propagated.
		/// </summary>
		public void Save () {

			if (GameOptions.Self.debugFileSystem) Debug.Log("TILEMAP3DMANAGER -> Save (start)");
			#region filesystem
			string f = filename;
			string filePath = Path.Combine (Application.streamingAssetsPath, f);
			
			try {
				Stream TestFileStream = File.Open(filePath, FileMode.Create, FileAccess.ReadWrite);
				
				BinaryFormatter bf = new BinaryFormatter();
				VersionDeserializationBinder vss = new VersionDeserializationBinder();
				bf.Binder = vss;
				
				bf.Serialize(TestFileStream, this);
				
				TestFileStream.Close();
			} catch (System.Exception e) {
				Debug.LogException(e);
			}
			#endregion
			if (GameOptions.Self.debugFileSystem) Debug.Log("TILEMAP3DMANAGER -> Save (end)");
		}


		/// <summary>
		/// Unknown names give a height of 0, and GetTileType gives untagged.
		/// </summary>
		public short GetTileHeight( string name ) {
			if (!tilesMetadatas.ContainsKey (name))
				return 0;
			return tilesMetadatas[name].height;
		}

		public TileMetadata.Type GetTileType( string name ) {
			if (!tilesMetadatas.ContainsKey (name))
				return TileMetadata.Type.untagged;
			return tilesMetadatas[name].type;
		}

	}
	
	[System.Serializable]
	public class TileMetadata {
		public string name;

		public Type type;
		public bool generateOccluders;
		public short height;

		public TileMetadata(string _name) {
			name = _name;
		}

		/// <summary>
		/// Copies every field except name.
		/// </summary>
		public  void ReadFrom( TileMetadata origin ) {
			this.type = origin.type;
			this.generateOccluders = origin.generateOccluders;
			this.height = origin.height;
		}

		public enum Type {
			untagged,
			ground,
			wall,
			cornerI,
			cornerE
		}

		/// <summary>
		/// Equality and hashing on the enum's integer value, for use as a dictionary comparer.
		/// </summary>
		public struct TypeComparer : IEqualityComparer<TileMetadata.Type> {
			public bool Equals( TileMetadata.Type x, TileMetadata.Type y ) {
				return  x == y;
			}
			public int GetHashCode(TileMetadata.Type x) {
				return (int)x;
			}
		}
	}

	/// <summary>
	/// A tile's grid position, layer, rotation and resource name. tileBehaviour is the live scene
	/// instance and is valid only while hasTileBehaviour is true.
	/// </summary>
	public class Tile : EQTElement {

		

		/// <summary>
		/// LoadResource goes through TileMap3dManager.Self, so constructing a Tile can spawn the
		/// manager. tileInfo is built afterwards because type and groundType read from the resolved
		/// resource.
		/// </summary>
		public Tile(string name, short layer, float rotation, Tile3dBehaviour.Coord position) {
			this.name = name;
			this.layer = layer;
			this.rotation = rotation;
			this.position = position;
			resourceBehaviour = LoadResource ();
			tileInfo = new TileInfo (type, groundType);
		}

		/// <summary>
		/// Grid position is the floor of world x and z divided by tileSize; world (3.7, 0, −0.2)
		/// gives (3, −1). Rotation keeps only the y Euler angle.
		/// </summary>
		public Tile ( Tile3dBehaviour beh ) {
			name = beh.name;
			layer = beh.layer;
			rotation = beh.transform.rotation.eulerAngles.y;
			position.x = Mathf.FloorToInt (beh.transform.position.x / tileSize);
			position.y = Mathf.FloorToInt (beh.transform.position.z / tileSize);
			resourceBehaviour = LoadResource ();
			tileInfo = new TileInfo (type, groundType);
		}

		/// <summary>
		/// Copies position into a new Coord so the two tiles do not share it. It resolves the
		/// resource again and creates no scene instance.
		/// </summary>
		public Tile Clone () {
			return new Tile (name, layer, rotation, new Tile3dBehaviour.Coord(position.x, position.y));
		}

		public Tile3dBehaviour.Coord position = new Tile3dBehaviour.Coord ();

		public Tile3dBehaviour resourceBehaviour;
		public Tile3dBehaviour tileBehaviour;

		public bool hasTileBehaviour;

		public short layer;
		public float rotation;
		
		public string name;

		public TileInfo tileInfo;

		/// <summary>
		/// Without a resolved resource, ground type is the enum default and type is "none".
		/// </summary>
		public Grounds groundType {
			get {
				if (resourceBehaviour == null)
					return default(Grounds);
				return resourceBehaviour.groundType;
			}
		}

		public string type {	
			get {
				if (resourceBehaviour == null)
					return "none";
				return resourceBehaviour.type;
			}
		}

		/// <summary>
		/// Does nothing when no instance exists. An instance that is a GamePrefab is removed
		/// through SceneManager; anything else is destroyed directly.
		/// </summary>
		public void Destroy () {
			if (!hasTileBehaviour)
				return;
			var gmObj = tileBehaviour.GetComponent<GamePrefab> ();
			if (gmObj != null)
				SceneManager.Self.removeGamePrefab (gmObj, false);
			else
				GameObject.Destroy (tileBehaviour.gameObject);
		}

		/// <summary>
		/// Looks in the manager's cache first, then searches for the resource and caches a hit. In
		/// game with a camera, it also preloads the prefab into ResourceManager.
		/// </summary>
		private Tile3dBehaviour LoadResource()
		{
			GameObject resourceObj = null;

			if (!TileMap3dManager.Self.tileResourcesCache.TryGetValue (name, out resourceObj)) {
				resourceObj = GamePrefabEditorSavedata.searchResource (name);

				if (resourceObj == null) {
					Debug.LogError ("Tile not found: "+name);
					return null;
				}
			
				TileMap3dManager.Self.tileResourcesCache.Add (name, resourceObj);
				
				if( !EditorGui.singletonExists && CameraController.singletonExists )
					ResourceManager.preloadGameObject( name, resourceObj );
			
			}
			
			if (resourceObj == null)
				return null;
			
			Tile3dBehaviour resBeh = resourceObj.GetComponent<Tile3dBehaviour>();
			return resBeh;
		}



		/// <summary>
		/// With the tile quadtree active it only returns true, because instances are created later
		/// by OnEnterArea. Otherwise it instantiates once at local (x·tileSize, 0, y·tileSize) with
		/// y rotation. It returns false only when no resource was found.
		/// </summary>
		public bool Instantiate(Transform parent) {

			if (!TileMap3dManager.useTileQuadtree)
			{
				if (hasTileBehaviour)
					return true;

				if (resourceBehaviour == null)
					return false;
				GameObject resourceObj = resourceBehaviour.gameObject;
					
				if (resourceObj == null)
				{
					Debug.LogError("cant find resource '" + name + "'");
				}

				GameObject givenObject = GameObject.Instantiate(resourceObj);

				givenObject.transform.parent = parent;
				
				givenObject.transform.localPosition = new Vector3(position.x * TileMap3dManager.tileSize, 0 , position.y * TileMap3dManager.tileSize);
				
				givenObject.transform.localRotation = Quaternion.Euler(0, rotation, 0);

				tileBehaviour = givenObject.GetComponent<Tile3dBehaviour>();
				hasTileBehaviour = true;

				tileBehaviour.layer = layer;
				tileBehaviour.tile = this;
			}
			return true;
		}


		
		/// <summary>
		/// Quadtree callback when the tile enters the clip area. It creates the instance in world
		/// space with layer as the height, offset by positionFixVector.
		/// </summary>
		public override void OnEnterArea () {
			if (hasTileBehaviour)
				return;
			tileBehaviour = ResourceManager.loadAndInstantiateGameObject (name, new Vector3 (position.x*tileSize, (float)layer, position.y*tileSize) + 
																		 Tile3dBehaviour.positionFixVector, Quaternion.Euler(0, rotation, 0), false).GetComponent<Tile3dBehaviour>();
			hasTileBehaviour = true;

			tileBehaviour.layer = layer;
			tileBehaviour.tile = this;
		}

		
		/// <summary>
		/// Returns the instance to ResourceManager and clears the flag, so a later OnEnterArea can
		/// load it again.
		/// </summary>
		public override void OnExitArea () {
			if (!hasTileBehaviour)
				return;
			ResourceManager.freeGameObject (tileBehaviour.gameObject, true, false);
			tileBehaviour = null;
			hasTileBehaviour = false;

		}
	}


	/// <summary>
	/// All tiles in one cell, across layers and types.
	/// </summary>
	public class TileDescriptor {
		public List<Tile> tiles = new List<Tile>();

		public TileDescriptor () {

		}
	}

	/// <summary>
	/// Committed selection. selectedTilesTmp holds the rectangle being dragged and is merged into
	/// it on mouse-up.
	/// </summary>
	public TilesShape selectedTiles = new TilesShape();
	private TilesShape selectedTilesTmp = new TilesShape();

	

	/// <summary>
	/// Dictionary key with value equality on x and y. Equals casts its argument, so it throws for a
	/// non-TileSelector.
	/// </summary>
	public struct TileSelector {
		public int x, y;

		public TileSelector( int x, int y ) {
			this.x = x;
			this.y = y;
		}

		public static bool operator ==(TileSelector c1, TileSelector c2) {
			return (c1.x == c2.x && c1.y == c2.y);
		}
		
		public static bool operator !=(TileSelector c1, TileSelector c2) {
			return !(c1.x == c2.x && c1.y == c2.y);
		}
		
		public override bool Equals(object obj) {
			return this == (TileSelector)obj;
		}
		
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		
		public override string ToString() {
			return "("+x+","+y+")";
		}
	}

	/// <summary>
	/// A map's root object, its cell index, and the objects registered through RegisterObject.
	/// </summary>
	public class TileMap {
		public GameObject rootObject;
		public Dictionary<TileSelector, TileDescriptor> tiles = new Dictionary<TileSelector, TileDescriptor>();
		public List<Tilemap3dObjectBehaviour> objects = new List<Tilemap3dObjectBehaviour>();

		public TileMap(GameObject obj) {
			rootObject = obj;
		}
	}

	private struct MeshColliderStr {
		public MeshCollider collider;
		public Tile3dBehaviour tile;

		public MeshColliderStr( MeshCollider collider, Tile3dBehaviour tile ) {
			this.collider = collider;
			this.tile = tile;
		}
	}
		
	/// <summary>
	/// Packed fields total 16 bytes, but Size pads each record to 32, which is the stride
	/// LoadAdditive reads with. name is an index into the saved tile-name table, so it holds at
	/// most 65536 distinct ids.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 32)]
	struct TileSavedata
	{
		public short layer;
		public int x;
		public int y;
		
		public float rotation;
		
		public ushort name;
	};


	/// <summary>
	/// Both are toggled in the editor window and read by FillSelection.
	/// </summary>
	[SerializeField]
	bool randomRotation = true;

	[SerializeField]
	bool deleteFill = true;

	DeleteTilesWindow deleteTilesWindow = new DeleteTilesWindow();

	Lines3D extentsMarker;

	/// <summary>
	/// Pins the array so the GC cannot move it while it is marshalled. bytes must hold at least
	/// SizeOf(T).
	/// </summary>
	private T ByteArrayToStructure<T>(byte[] bytes) where T: struct
	{
		GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
		T stuff = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
		handle.Free();
		return stuff;
	}
	
	/// <summary>
	/// Marshals the struct into a temporary unmanaged buffer of Marshal.SizeOf bytes, copies it
	/// out, then frees the buffer.
	/// </summary>
	byte[] StructureToByteArray(object obj)
	{
		int len = Marshal.SizeOf(obj);
		
		byte [] arr = new byte[len];
		
		IntPtr ptr = Marshal.AllocHGlobal(len);
		
		Marshal.StructureToPtr(obj, ptr, true);
		
		Marshal.Copy(ptr, arr, 0, len);
		
		Marshal.FreeHGlobal(ptr);
		
		return arr;
	}

	#region event listeners for scene saving/loading


	/// <summary>
	/// During a play-mode save, only extents, scene name, height map and spatial data are written.
	/// </summary>
	public void OnSaveScene(SavedataProperties properties) {
		if (GameOptions.Self.debugFileSystem) Debug.Log("TILEMAP3DMANAGER -> OnSaveScene (start)");
		//INFO: name all tiles and store names in names-table
		if (!SceneManager.playmodeSaveProcess) {
		Dictionary<string, ushort> tileIdNames = new Dictionary<string, ushort>();
		ushort tMClast = 0;
		
		string stMNames = string.Empty;
		string tileSets = string.Empty;
		
		
		foreach (var mk in maps.Keys) {
			stMNames += "," + mk;
			MemoryStream ms = new MemoryStream();
			BinaryWriter byw = new BinaryWriter(ms);
			foreach (var key in maps[mk].tiles.Keys) {
				foreach (var tile in maps[mk].tiles[key].tiles) {
					TileSavedata sTile = new TileSavedata();
					sTile.layer = tile.layer;
					sTile.rotation = tile.rotation;
					
					
					sTile.x = tile.position.x;
					sTile.y = tile.position.y;
					
					
					// Ids follow first-seen order, and tileSets lists names in that same order
					// with a leading comma. For tiles grass, rock, grass, the ids are 0,1,0 and
					// the list is ",grass,rock"; splitting with RemoveEmptyEntries restores index
					// = id.
					if (tileIdNames.ContainsKey(tile.name)) {
						sTile.name = tileIdNames[tile.name];
					} else {
						sTile.name = tMClast;
						tileIdNames.Add(tile.name, tMClast);
						tileSets+= ","+tile.name;
						tMClast++;
					}
					byw.Write(StructureToByteArray(sTile));
					
				}
			}
			// One byte blob per map, keyed by map name. The list of map names is stored with the
			// same comma prefixing.
			properties.setByteData ("TileMap3dManager.MAP:" + mk, ms.ToArray ());
		}
		properties.setString("TileMap3dManager.maps", stMNames);
		properties.setString("TileMap3dManager.tileNames", tileSets);
		}
		properties.setInt ("TileMap3dManager.extents.left", extents.left);
		properties.setInt ("TileMap3dManager.extents.right", extents.right);
		properties.setInt ("TileMap3dManager.extents.top", extents.top);
		properties.setInt ("TileMap3dManager.extents.bottom", extents.bottom);

		// OnSceneLoaded uses this name to find the baked level mesh.
		properties.setString ("TileMap3dManager.scene", EditorGui.filename);

		if (heightMap != null)
			heightMap.Destroy ();
		// The height map is regenerated from the current tiles on every save, after the previous
		// one is destroyed.
		heightMap = new HeightMap (this);
		heightMap.Generate ();
		properties.setByteData ("TileMap3dManager.heightMap", heightMap.GetData ());

		var sp = SpatialPartitioner.Self.Generate ();
		properties.setByteData("TileMap3dManager.spatialPartitionerData", sp.GetData ());

		if (GameOptions.Self.debugFileSystem) Debug.Log("TILEMAP3DMANAGER -> OnSaveScene (end)");
	}

	private SavedataProperties loadedProperties;

	/// <summary>
	/// Only stores the properties. The actual loading waits for OnSceneLoaded.
	/// </summary>
	public void OnLoadScene(SavedataProperties properties) {
		loadedProperties = properties;
	}

	/// <summary>
	/// First value wins for each name. The lock guards the shared static dictionary.
	/// </summary>
	public static void cacheBakedLevel(string levelName, GameObject loadedBakedLevelResouce )
	{
		lock (cachedBakedLevels)
		{
			if (!cachedBakedLevels.ContainsKey(levelName))
				cachedBakedLevels.Add(levelName, loadedBakedLevelResouce);
		}
	}

	static Dictionary<string, GameObject> cachedBakedLevels = new Dictionary<string, GameObject>();

	/// <summary>
	/// The baked-mesh path runs only in game in LevelBakedMesh pooling mode. The mesh name comes
	/// from the saved scene, or from the level id plus ".scene". When the mesh is found,
	/// LoadAdditive skips the tile records but still loads maps, height map and spatial data.
	/// </summary>
	public void OnSceneLoaded() {
		CodeTimer.Start("LOAD: loadBakedMesh", true);
		bool flagBakedMeshLoaded = false;
		if (EditorGui.Self == null
		    && GameOptions.Self.tilesPoolingMode == GameOptions.TilesPoolingModes.LevelBakedMesh)
		{
			var basedMesh = loadedProperties.getString("TileMap3dManager.scene", null);
			if (string.IsNullOrEmpty(basedMesh))
			{
				basedMesh = BelsalorGameplay.Self.activeLevel.levelConfiguration.levelId + ".scene";
			}
			GameObject resourceObj = null;
			// The cache key is lower-cased. The Resources path below still uses the original case.
			var path = basedMesh.ToLower();
			if (GameOptions.Self.loadbakedMeshesFromAssetBundle && !LevelGeneratorBehaviour.singletonExits)
			{
				lock (cachedBakedLevels)
				{
					if (!cachedBakedLevels.TryGetValue(path, out resourceObj))
					{
						resourceObj = DaldaDexManager.Self.delayedBakedLevelMeshesBundle.LoadAsset<GameObject>(path);
						cacheBakedLevel(path, resourceObj);
					}
				}
			}
			else
			{
				if (!cachedBakedLevels.TryGetValue(path, out resourceObj))
				{
					resourceObj = Resources.Load<GameObject>("BakedLevels/" + basedMesh);
					cacheBakedLevel(path, resourceObj);
				}
			}

			if (resourceObj != null)
			{
				flagBakedMeshLoaded = true;
				SceneManager.Self.addGamePrefab(resourceObj, this.transform.position, Quaternion.identity, true);
				
				var localextents = TileMap3dManager.Self.extents;
				var globalpos = this.transform.position;

				// Saved extents are shifted by this instance's position and merged into Self's
				// extents. For example, saved left −4 with position x 10 gives 6, and left becomes
				// min(current, 6).
				var ntEx = loadedProperties.getInt("TileMap3dManager.extents.left", 0) + globalpos.x;
				TileMap3dManager.Self.extents.left = Mathf.FloorToInt(Mathf.Min(localextents.left, ntEx));
				ntEx = loadedProperties.getInt("TileMap3dManager.extents.right", 0) + globalpos.x;
				TileMap3dManager.Self.extents.right = Mathf.CeilToInt(Mathf.Max(localextents.right, ntEx));
				ntEx = loadedProperties.getInt("TileMap3dManager.extents.top", 0) + globalpos.z;
				TileMap3dManager.Self.extents.top = Mathf.FloorToInt(Mathf.Min(localextents.top, ntEx));
				ntEx = loadedProperties.getInt("TileMap3dManager.extents.bottom", 0) + globalpos.z;
				TileMap3dManager.Self.extents.bottom = Mathf.CeilToInt(Mathf.Max(localextents.bottom, ntEx));

				Debug.Log("LOADING BAKED LEVEL MESH");
			}
			else if (State_Game.gameplay.activeLevel.levelConfiguration.scene != "TestGenerator")
			{
				Debug.LogError("LEVEL HAS NO BAKED MESH: "+basedMesh);
			}
		}

		if (loadedProperties != null) {
			// Always loads into the singleton, even when this is a secondary instance about to
			// remove itself.
			Self.LoadAdditive (loadedProperties, this.transform.position, flagBakedMeshLoaded );
		}
		
		if (this != _self) {
			SceneManager.Self.removeGamePrefab (this.gameObject.GetComponent<GamePrefab>(), true);
		}
		CodeTimer.Stop("LOAD: loadBakedMesh");
	}
	
	/// <summary>
	/// Resetting _init schedules GenerateTree for LateUpdate. Each record's cell is shifted by
	/// floor(position.x) and floor(position.z); record (2,3) with position (10.6, 0, −1.2) lands at
	/// (12, −2).
	/// </summary>
	public void LoadAdditive(SavedataProperties properties, Vector3 position, bool disableLoad = false) {
		_init = 0;
		List<string> knownTileNames = new List<string>();

		var resumenTilesetName = properties.getString("TileMap3dManager.tileNames", string.Empty);
		foreach (var cTN in resumenTilesetName.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries)) {
			knownTileNames.Add (cTN);
		}

		string mapNames = properties.getString("TileMap3dManager.maps", string.Empty);
		foreach (var mapName in mapNames.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries)) {
			AddMap(mapName);
			if (!disableLoad) {
				var mapData = properties.getByteData ("TileMap3dManager.MAP:" + mapName);

			int size = Marshal.SizeOf(typeof(TileSavedata));
			byte[] buffer = new byte[size];
			for (int i = 0; i < mapData.Length; i += size) {
				System.Buffer.BlockCopy(mapData, i, buffer, 0, size);
				TileSavedata ntile = ByteArrayToStructure<TileSavedata>(buffer);
				AddTile( new Tile(knownTileNames[ntile.name], ntile.layer, ntile.rotation, new Tile3dBehaviour.Coord(ntile.x + Mathf.FloorToInt(position.x), ntile.y + Mathf.FloorToInt(position.z))), mapName );
			}
		}
		}

		byte[] hmdata = properties.getByteData ("TileMap3dManager.heightMap");
		if (hmdata != null) {
			// Height maps from each additive load are stacked and merged into one in
			// OnLoadComplete.
			loadedHeightMaps.Push (new HeightMap (hmdata, position, false));
		}

		byte[] spatialPartitionerData = properties.getByteData ("TileMap3dManager.spatialPartitionerData");
		if (spatialPartitionerData != null) {
			SpatialPartitioner.Self.PushSavedata (new SpatialPartitioner.Savedata (spatialPartitionerData, position));
		}
	}

	#endregion

	Stack<HeightMap> loadedHeightMaps = new Stack<HeightMap>();

	/// <summary>
	/// Builds the combined height map before firing onLoadComplete, so subscribers can query
	/// heights. The console commands are registered again on every call.
	/// </summary>
	void OnLoadComplete() {
		heightMap = new HeightMap (loadedHeightMaps.ToArray (), false);

		if (onLoadComplete != null)
			onLoadComplete.Invoke ();

		EvilConsole.registerCommand( "showHeightmap", delegate( string command,  string param,  string[] parArray ) {
			if( heightMap != null )
				heightMap.ShowDebugPlane();
		}, "enable the heightmap debug plane", null);
		EvilConsole.registerCommand( "hideHeightmap", delegate( string command,  string param,  string[] parArray ) {
			if( heightMap != null )
				heightMap.HideDebugPlane();
		}, "disable the heightmap debug plane", null);
	}
	


	#region EditorGui
	
	/// <summary>
	/// The this == null test uses Unity's overloaded equality, so a destroyed component returns
	/// null.
	/// </summary>
	public string GetToolbarName() {
		if (this == null || !this.enabled)
			return null;
		return "Tilemap";
	}

	Vector2 guiScrollPos;

	bool invertFill;
	int fillOffset;

	QuadsRenderer quadsRenderer;

	bool duplicateFunction = false;
	Vector3 duplicateOrigin;
	int duplicateHeight;
	Quaternion duplicateRotation = Quaternion.identity;
	List<Tile> duplicateToAdd = new List<Tile>();
	Tilemap3dCopyMarker duplicateMarker = new Tilemap3dCopyMarker();
	bool leftControl;

	/// <summary>
	/// Lists maps with the current one in green. Delete asks for "YES" and passes the map name as
	/// param to the callback. Default gets a spacer instead of an X so the rows stay aligned.
	/// </summary>
	public void DrawEditorGui () {
		GUILayout.BeginVertical ("box");

		GUILayout.Label("Maps");
		guiScrollPos = GUILayout.BeginScrollView (guiScrollPos);
		foreach (var map in Self.maps.Keys) {
			if (map == Self.currentMap)
				GUI.color = Color.green;
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button (map)) {
				Self.SelectMap (map);
				
			}
			if (GUILayout.Button ("CLONE", GUILayout.Width (70))) {
				LEGUIHelper.openNameSelector ("New map", delegate(string name, object param) {
					Self.AddMap (name, map);
				});
			}
			if (map != "Default") {
				if (GUILayout.Button ("X", GUILayout.Width (20))) {
					LEGUIHelper.openNameSelector ("DELETE MAP?", delegate(string name, object param) {
						if (name == "YES")
							Self.DeleteMap ((string)param);
					}, new string[]{"YES"}, map);
				}
			} else
				GUILayout.Space (23);
			GUILayout.EndHorizontal ();
			GUI.color = Color.white;
		}
		GUILayout.EndScrollView ();

		if (GUILayout.Button ("ADD MAP", GUILayout.Width (100))) {
			LEGUIHelper.openNameSelector ("New map", delegate(string name, object param) {
				Self.AddMap (name, string.Empty);
				
			});
		}
		
		GUILayout.EndVertical ();

		GUILayout.BeginHorizontal ();
		// Three chained prompts: target tile, replacement, then a confirmation. Both tile lists
		// come from editor prefabs that carry a Tile3dBehaviour.
		if (GUILayout.Button ("REPLACE TILES")) {
			List<string> options = new List<string> ();
			foreach (GUIGameObjectSelector.GamePrefabInfo gpInfo in EditorGui.Self.gameObjectSelector.gamePrefabs) {
				var tilebeh = ((GameObject)gpInfo.obj).GetComponent<Tile3dBehaviour>();
				if (tilebeh != null)
					options.Add (tilebeh.name);
			}
			LEGUIHelper.openNameSelector ("Target tile:", delegate(string originalTileset, object param) {
				LEGUIHelper.openNameSelector ("Replace with:", delegate(string newTileset, object _param) {
					
					LEGUIHelper.openNameSelector ("Replacing '" + originalTileset + "' with '" + newTileset + "'", delegate(string yesno, object p) {
						if (yesno == "YES")
							Self.ReplaceTileSet (originalTileset, newTileset, null);
					}, new string[]{"YES"});
					
				}, options.ToArray ());
			}, options.ToArray ());
		}
		if (GUILayout.Button ("...")) {
			string[] files = System.IO.Directory.GetFiles (Application.streamingAssetsPath + "/EditorTilesReplaceMask/", "*.txt");
			string[] files2 = new string[files.Length];
			for (int i = 0; i < files.Length; i++) {
				files2[i] = System.IO.Path.GetFileNameWithoutExtension (files [i]);
			}
			LEGUIHelper.openNameSelector ("Select replace mask:", delegate(string replaceMask, object param) {
				var text = System.IO.File.ReadAllText (Application.streamingAssetsPath + "/EditorTilesReplaceMask/"+replaceMask+".txt");
				// Each mask line is "target,alt,alt...". Random.Range(int, int) excludes its
				// maximum, so for "rock,a,b,c" it picks a or b, and a two-token line always picks
				// the second token.
				foreach (var line in text.Split('\n')) {
					var tok = line.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
					if(tok.Length >= 2)
						Self.ReplaceTileSet(tok[0].Trim(), tok[UnityEngine.Random.Range(1, tok.Length-1)].Trim(), null);
				}
			}, files2);


		}
		GUILayout.EndHorizontal ();
		
		GUILayout.BeginVertical ("box");
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("FILL SELECTION")) {
			FillSelection ();
		}
		if (GUILayout.Button ("...")) {
				multiselectTilesWindow.isOpen = true;
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		invertFill = GUILayout.Toggle (invertFill, "invert");
		randomRotation = GUILayout.Toggle (randomRotation, "rand rot");
		deleteFill = GUILayout.Toggle (deleteFill, "del");
		int aux = 0;
		GUILayout.FlexibleSpace();
		GUILayout.Label ("offset");
		// Non-numeric input keeps the previous offset.
		if (int.TryParse(GUILayout.TextField (fillOffset+"", GUILayout.Width(25)), out aux)) {
			fillOffset = aux;
		}
		GUILayout.EndHorizontal ();
		GUILayout.EndVertical ();

		// Collects distinct tile names in the selection. Several names open a chooser; exactly one
		// is selected directly. The double Escape leaves duplicate mode and then clears the
		// selection.
		if (GUILayout.Button ("SELECT PREFAB")) {
			HashSet<string> hs = new HashSet<string>();
			foreach (Tile3dBehaviour.Coord c in selectedTiles) {
				var list = GetTiles(c.x, c.y, currentMap);
				if (list == null)
					continue;
				foreach (Tile t in list) {
					if (!hs.Contains(t.name))
						hs.Add(t.name);
				}
			}
			string[] prefabs = new string[hs.Count];
			hs.CopyTo(prefabs);

			if (hs.Count > 1) {
				LEGUIHelper.openNameSelector("PREFABS IN SELECTION:", delegate(string name, object param) {
					this.Escape();
					this.Escape();
					EditorGui.Self.gameObjectSelector.SelectGamePrefab(System.IO.Path.GetFileName(name));
				}, prefabs);
			}

			if (hs.Count == 1) {
				this.Escape();
				this.Escape();
				EditorGui.Self.gameObjectSelector.SelectGamePrefab(System.IO.Path.GetFileName(prefabs[0]));
			}
		}

		if (GUILayout.Button ("BAKE"))
			Bake ();
	}

	/// <summary>
	/// Interior cells get a random ground tile, and perimeter cells get wall or corner tiles picked
	/// by how many of their four doubled sub-points lie on the doubled shape's perimeter.
	/// </summary>
	private void FillSelection() {
		TilesShape edges = selectedTiles.Perimeter ();
		TilesShape corners = selectedTiles.DoubleSize ().Perimeter();
		short grnLayer = (short)EditorGui.Self.editorGrid.position.y;
		
		
		foreach (var tC in selectedTiles) {
			// With no ground tiles chosen, the whole interior pass stops.
			if (!multiselectTilesWindow.selectedTiles.ContainsKey (TileMetadata.Type.ground)
			     || multiselectTilesWindow.selectedTiles [TileMetadata.Type.ground].Count == 0)
				break;
			float rotation = UnityEngine.Random.Range (0, 4) * 90f;
			if (!randomRotation)
				rotation = 0;
			int i = UnityEngine.Random.Range (0, multiselectTilesWindow.selectedTiles [TileMetadata.Type.ground].Count);
			string tile = multiselectTilesWindow.selectedTiles [TileMetadata.Type.ground] [i].name;
			short grnLayerOffset = 0;
				grnLayerOffset = (short)fillOffset;
			// Inverted fill leaves edge cells out of the ground pass. Otherwise edges get ground
			// at grnLayer+fillOffset and, later, a wall or corner at grnLayer.
			if (!invertFill || (invertFill && !edges.Contains (tC))) {
				var sTiles = GetTiles (tC.x, tC.y, null);
				
				if (deleteFill && sTiles != null) {
					foreach (var sTile in sTiles.ToArray()) {
						DeleteTile (sTile.tileBehaviour.x, sTile.tileBehaviour.y, sTile.tileBehaviour.layer, sTile.tileBehaviour.type, currentMap);
					}
				}
				AddTile (new Tile (tile, (short)(grnLayer + grnLayerOffset), rotation, tC), currentMap);
			}
		}
		
		foreach (var tC in edges) {
			TileMetadata.Type type = TileMetadata.Type.ground;
			float rotation = 0f;
			Vector2 dir = Vector2.zero;
			int count = 0;
			for (int _x = 0; _x <= 1; _x++) {
				for (int _y = 0; _y <= 1; _y++) {
					if (corners.Contains (tC * 2 + new Vector2 (_x, _y))) {
						dir += new Vector2 (_x * 2 - 1, _y * 2 - 1);
						count++;
					}
				}
			}
			
			// One hit gives an outer corner and three give an inner one; invert swaps the two. A
			// single hit at (1,1) gives dir (1,1), atan2(−1,−1) = −135°, and +225 gives 90°.
			if (count == 1) {
				type = TileMetadata.Type.cornerE;
				if (invertFill)
					type = TileMetadata.Type.cornerI;
				rotation = Mathf.Atan2 (-dir.x, -dir.y) * Mathf.Rad2Deg;
				rotation += 225;
			} else if (count == 3) {
				type = TileMetadata.Type.cornerI;
				if (invertFill)
					type = TileMetadata.Type.cornerE;
				rotation = Mathf.Atan2 (-dir.x, -dir.y) * Mathf.Rad2Deg;
				rotation += 225;
			} else {
				// Walls face the summed direction. Hits at (1,0) and (1,1) give dir (2,0) and
				// atan2(2,0) = 90°.
				type = TileMetadata.Type.wall;
				rotation = Mathf.Atan2 (dir.x, dir.y) * Mathf.Rad2Deg;
			}
			if (invertFill)
				rotation += 180;
			if (!multiselectTilesWindow.selectedTiles.ContainsKey (type) || multiselectTilesWindow.selectedTiles [type].Count == 0)
				continue;
			
			var j = UnityEngine.Random.Range (0, multiselectTilesWindow.selectedTiles [type].Count);
			string tile = multiselectTilesWindow.selectedTiles [type] [j].name;
			
			AddTile (new Tile (tile, grnLayer, rotation, tC), currentMap);
			
		}
	}

	/// <summary>
	/// leftControl is tracked from key events because the later copy and paste checks combine it
	/// with other key presses. The extents outline is shown only while locked and follows the grid
	/// height.
	/// </summary>
	void EditorUpdate() {
		if (Input.GetKeyDown (KeyCode.LeftControl))
			leftControl = true;
		if (Input.GetKeyUp (KeyCode.LeftControl))
			leftControl = false;

		if (!lockExtents && extentsMarker.lineGameObject != null)
			extentsMarker.clear ();

		if (lockExtents && extentsMarker.lineGameObject != null ) {
			extentsMarker.lineGameObject.transform.localPosition = Vector3.up*EditorGui.Self.editorGrid.position.y;
		}

		if (updateExtentsMarker && lockExtents) {
			updateExtentsMarker = false;

			// Skips drawing absurd rectangles, including the int sentinel extents before any tile
			// exists. Right and bottom get +1 so the outline encloses the last cells.
			if (new Vector3 (extents.right - extents.left, extents.top - extents.bottom, 0.00001f).magnitude > 10000.0f)
				extentsMarker.clear ();
			else {
				Vector3[] spline = new Vector3[5];
				spline [0] = new Vector3 (extents.left, 0.04f, extents.top);
				spline [1] = new Vector3 (extents.right + 1, 0.04f, extents.top);
				spline [2] = new Vector3 (extents.right + 1, 0.04f, extents.bottom + 1);
				spline [3] = new Vector3 (extents.left, 0.04f, extents.bottom + 1);
				spline [4] = new Vector3 (extents.left, 0.04f, extents.top);

				extentsMarker.drawLineStrip (spline);
				extentsMarker.lineGameObject.transform.parent = transform;
				extentsMarker.lineGameObject.transform.localPosition = Vector3.zero;
			}
			
		}
		
		if (selectedTiles.Count > 0)
			EditorGui.Self.editorGrid.cellWidth = TileMap3dManager.tileSize;

		// Tile selection only works in Normal select mode. Any other mode clears it and returns
		// before drag, copy and paste handling.
		switch (EditorGui.Self.selectMode)
		{
			case EditorGui.SelectMode.Normal:
			if (selectedTiles.Count > 0 && EditorGui.Self.selectedObject != null)
				EditorGui.Self.deselectGameObject (true);
			break;
			default:
				if (selectedTiles.Count > 0) { 
					selectedTiles.Clear ();
					RebuildSelection();
				}
				return;
		}
		Vector3 qp = quadsRenderer.transform.position;
		qp.y = EditorGui.Self.editorGrid.position.y;
		quadsRenderer.transform.position = qp;

		// The drag rectangle is inclusive in either direction. Click (2,5) to cursor (0,6) gives
		// dif (−2,1), x in 2,1,0 and y in 5,6, so six cells. On mouse-up, holding Alt subtracts
		// the cells and otherwise adds them.
		if (selectionClickPos != null) {
			Vector2 pos = RaycastGrid();
			selectedTilesTmp.Clear();
			var dif = pos - ( Vector2)selectionClickPos;
			for (int i = 0; i < Mathf.Abs(dif.x)+1; i++) {
				for (int j = 0; j < Mathf.Abs(dif.y)+1; j++) {
					selectedTilesTmp.Add(((int)selectionClickPos.Value.x + i*(int)Mathf.Sign(dif.x) ), ((int)selectionClickPos.Value.y + j*(int)Mathf.Sign(dif.y)));
				}
			}

			if (Input.GetMouseButtonUp(0)) {
				foreach (var t in selectedTilesTmp) { 
						if (!Input.GetKey(KeyCode.LeftAlt))
						{
							if (!selectedTiles.Contains(t))
								selectedTiles.Add(t);
						}
						else
						{
							selectedTiles.Remove(t);
						}
				}
				selectionClickPos = null;
				selectedTilesTmp.Clear();
			}

		
			RebuildSelection();
		}
	

		if (Input.GetKeyDown(KeyCode.Escape) || EditorGui.Self.getMarker() != null)
			Escape ();

		// Ctrl+Delete opens the type-filtered delete window. A plain Delete removes the selected
		// cells' tiles on the current grid layer only.
		if (!duplicateFunction && Input.GetKeyDown (KeyCode.Delete)) {
			if (Input.GetKey (KeyCode.LeftControl) && selectedTiles.Count > 0) {
				deleteTilesWindow.isOpen = true;
			}
			else {
				foreach (var t in selectedTiles) {
					var grnLayer = (short)EditorGui.Self.editorGrid.position.y;
					DeleteTiles (t.x, t.y, grnLayer, currentMap);
				}
			}
		}

		// Ctrl+C or Ctrl+X captures the Tile objects of every layer in the selection and the grid
		// height. The origin is the selection centre snapped plus half a cell. Cut then deletes
		// the cells, but the captured Tile objects keep the fields used for cloning.
		if (!duplicateFunction && selectedTiles.Count > 0 && leftControl) {
			if (Input.GetKeyDown (KeyCode.X) || Input.GetKeyDown (KeyCode.C)) {
				selectionClickPos = null;
				
				duplicateFunction = true;
				duplicateOrigin = quadsRenderer.GetCenter ().SnapToGrid(TileMap3dManager.tileSize)+ new Vector3(0.5f, 0, 0.5f);
				duplicateMarker.center = duplicateOrigin;
				duplicateRotation = Quaternion.identity;
				duplicateToAdd.Clear ();
				foreach (var t in selectedTiles) {
					var list = GetTiles(t.x, t.y, currentMap);
					if (list != null) {
						foreach (var k in list) {
							
							duplicateToAdd.Add(k);
						}
					}
				}
				duplicateHeight = Mathf.FloorToInt(EditorGui.Self.editorGrid.position.y);
				
				foreach (var t in selectedTiles) {
					duplicateMarker.AddTile(t);
				}
				
				if (Input.GetKeyDown (KeyCode.X)) {
					foreach (var t in selectedTiles) {
						
						var s = Self.GetTiles(t.x, t.y, null);
						if (s != null) {
							foreach (var sTile in s.ToArray()) {
								DeleteTile (t.x, t.y, sTile.layer, sTile.type, currentMap);
							}
						}
					}
				}
			
			}
		}
		
		// The marker follows the cursor and R adds 90°. Pasting happens on Ctrl+V or any left
		// click: destination cells are cleared on all layers, then clones are added. Layers shift
		// by the grid change, so layer 3 copied at grid 2 and pasted at grid 5 becomes 6.
		if (duplicateFunction) {
			var pos = EditorGui.Self.RaycastGrid ().SnapToGrid(TileMap3dManager.tileSize);
			duplicateMarker.position = new Vector3(pos.x, quadsRenderer.transform.position.y, pos.z);
			
			if (Input.GetKeyDown (KeyCode.R)) {
				duplicateRotation *= Quaternion.Euler (0, 90, 0);
			}
			duplicateMarker.rotation = duplicateRotation;
			if (leftControl && Input.GetKeyDown (KeyCode.V) || Input.GetMouseButtonDown(0)) {
				if (EditorGui.Self.validMousePosition ()) {
					foreach (var t in selectedTiles) {
					
						var v = new Tile3dBehaviour.Coord(t.x, t.y);
						
						v = duplicateMarker.ConvertCoord(v);
						
						
						var s = Self.GetTiles(v.x, v.y, null);
						if (s != null) {
							foreach (var sTile in s.ToArray()) {
								DeleteTile (v.x, v.y, sTile.layer, sTile.type, currentMap);
							}
						}
					
					}
					List<Tile> newTiles = new List<Tile>();
					foreach (var tileDuplicate in duplicateToAdd)
					{
						var pasted = tileDuplicate.Clone();
						pasted.position = duplicateMarker.ConvertCoord(pasted.position);
						pasted.layer -= (short)duplicateHeight;
						pasted.layer += (short)Mathf.FloorToInt(EditorGui.Self.editorGrid.position.y);
						pasted.rotation += duplicateRotation.eulerAngles.y;
						newTiles.Add(pasted);
					}

					foreach (var pasted in newTiles)
					{
						AddTile(pasted, currentMap);
					
					}

				}
			}
		}
	}

	/// <summary>
	/// Works in two stages: the first call leaves duplicate mode, and a later call clears the
	/// selection and restores the grid settings.
	/// </summary>
	void Escape() {
		if (duplicateFunction) {
			quadsRenderer.transform.position = new Vector3( 0, quadsRenderer.transform.position.y, 0);
			duplicateFunction = false;
			duplicateMarker.Clear();
			return;
		}
		if (selectedTiles.Count > 0) {
			selectedTiles.Clear();
			RebuildSelection();

			EditorGui.Self.set2Dmode(false);
			EditorGui.Self.editorGrid.currentMode = 1;
			EditorGui.Self.editorGrid.snapOnGrid = true;
			EditorGui.Self.editorGrid.set2Dmode(false);

			return;
		}
	}

	bool showWindow = false;
	Rect windowRect = new Rect (0,0,250,320);
	
	/// <summary>
	/// Draws only while the editor has tool 0 and subtool 0 selected.
	/// </summary>
	void OnGUI() {

		if (!EditorGui.singletonExists || EditorGui.Self.selectedTool != 0 || EditorGui.Self.selectedSubTool != 0)
			return;
		LEGUIHelper.updateGUI ();

		multiselectTilesWindow.onGui ();

		deleteTilesWindow.onGui ();

		if (showWindow) {
			windowRect = GUI.Window (22483, windowRect, EditorWindow, "Tilemap3d");
		}
	}

	int lastGridY = 0;
	/// <summary>
	/// The top 20 px drag the window. Overlays are rebuilt when the grid layer changes, because
	/// their material depends on it.
	/// </summary>
	void EditorWindow(int id) {
		GUI.DragWindow (new Rect (0, 0, 10000, 20));
		if (lastGridY != Mathf.FloorToInt(EditorGui.Self.editorGrid.position.y)) {
			RebuildSelection();
			lastGridY = Mathf.FloorToInt(EditorGui.Self.editorGrid.position.y);
		}
		DrawEditorGui ();
	}

	/// <summary>
	/// Converts the editor's grid hit to cell coordinates; hit (3.6, y, −0.4) gives (3, −1).
	/// </summary>
	Vector2 RaycastGrid() {
		var p = EditorGui.Self.RaycastGrid ();
		p /= tileSize;
		p.x = Mathf.FloorToInt (p.x);
		p.z = Mathf.FloorToInt (p.z);
		return new Vector2 (p.x, p.z);
	}

	Vector2? selectionClickPos;
	MultiselectTileWindow multiselectTilesWindow;

	/// <summary>
	/// Starts a drag at the clicked cell. Without Ctrl or Alt the previous selection is dropped, so
	/// the drag replaces it instead of adding or subtracting.
	/// </summary>
	public void OnMouseDown() {
		if (duplicateFunction)
			return;

		selectionClickPos = RaycastGrid();
		if (!Input.GetKey (KeyCode.LeftControl) && !Input.GetKey (KeyCode.LeftAlt))
		{
			selectedTiles.Clear();
		}
	}
	private List<ObjectOverlay> overlayes = new List<ObjectOverlay>();

	/// <summary>
	/// Replaces all overlays. Instantiated tiles in both the committed and the dragged set get an
	/// ObjectOverlay: soft for other layers, red for cells being Alt-subtracted. The quads are then
	/// redrawn for the same cells.
	/// </summary>
	private void RebuildSelection() {
		foreach (var oo in overlayes) {
			if( oo != null )
			GameObject.DestroyImmediate (oo);
		}

		overlayes.Clear ();

		var toShow = new Tile3dBehaviour.Coord[selectedTiles.Count+selectedTilesTmp.Count];
		selectedTiles.CopyTo (toShow);
		selectedTilesTmp.CopyTo (toShow, selectedTiles.Count);

		foreach (var v in toShow) {

			var tList = GetTiles (v.x, v.y, currentMap);
			if (tList == null)
				continue;
			foreach (var t in tList) {
				if (t.hasTileBehaviour) {
						var overlay = t.tileBehaviour.gameObject.GetComponent<ObjectOverlay>();
						if (overlay == null)
							overlay = t.tileBehaviour.gameObject.AddComponent<ObjectOverlay>();
						overlayes.Add(overlay);
						if (t.layer != Mathf.FloorToInt(EditorGui.Self.editorGrid.position.y))
							overlay.material = (Material)Resources.Load ("ObjectOverlayMaterialSoft");
						if (Input.GetKey (KeyCode.LeftAlt) && selectedTilesTmp.Contains (v))
							overlay.material = (Material)Resources.Load ("ObjectOverlayMaterialSoftRed");
				}
			}
		}
		quadsRenderer.Rebuild (toShow);
	}

	/// <summary>
	/// Returns null while the window is hidden, otherwise the single window rect.
	/// </summary>
	public Rect[] GetWindowRects() {
		if (!showWindow)
			return null;
		Rect[] rl = new Rect[1];
		rl [0] = windowRect;
		return rl;
	}

	/// <summary>
	/// A null layer matches every layer. After the first matching type it breaks, because
	/// DeleteTile already removed every tile of that type on the cell and layer.
	/// </summary>
	public void DeleteFromSelection( string[] types, short? layer = null ) {
		foreach (var t in TileMap3dManager.Self.selectedTiles) {
			var s = TileMap3dManager.Self.GetTiles(t.x, t.y, null);
			if (s != null) {
				foreach (var sTile in s.ToArray()) {
					if (layer != null && sTile.layer != (short)layer )
						continue;
					foreach (var type in types) {
						if (sTile.type == type) {
							DeleteTile (t.x, t.y, sTile.layer, sTile.type, currentMap);
							break;
						}
					}
				}
			}
		}
	}

	public void ToggleWindow () {
		showWindow = !showWindow;
	}
	#endregion

	#region height map
	
	public void Bake () {
	}
	
	HeightMap heightMap;

	/// <summary>
	/// Each of these queries returns 0 until a height map exists, which happens after
	/// OnLoadComplete or a save.
	/// </summary>
	public float GetHeight(float x, float z) {
		if (heightMap == null)
			return 0;
		return heightMap.GetHeight(x, z);
	}
	
	public float GetNormalizedHeight( float x, float z ) {
		if (heightMap == null)
			return 0;
		return heightMap.GetNormalizedHeight (x, z);
	}
	
	public float GetNormalizedUnsmoothedHeight( float x, float z ) {
		if (heightMap == null)
			return 0;
		return heightMap.GetNormalizedUnsmoothedHeight (x, z);
	}

	/// <summary>
	/// Returns null while no height map exists or it is not ready.
	/// </summary>
	public HeightMap.DynamicObject AddDynamicObject( Rect rect ) {
		if (heightMap == null || !heightMap.ready)
			return null;
		return heightMap.AddDynamicObject(rect);
	}

	/// <summary>
	/// Rescans the given bounds and returns true only when a ready height map exists.
	/// </summary>
	public bool RefreshHeightmap( Bounds b ) {
		if (heightMap == null)
			return false;
		if (!heightMap.ready)
			return false;
		heightMap.Scan(b, false);
		return true;
	}
	
	public bool HeightmapIsReady () {
		return heightMap != null && heightMap.ready;
	}

	#endregion
}

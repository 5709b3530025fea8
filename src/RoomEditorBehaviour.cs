/*
 * Edits a room prefab inside the level editor. A window edits size, room type, boosts, tier and
 * spawn tags. Clicking a door marker selects that door, and the window toggles its active flag and
 * type bits. OnSaveScene writes all of this plus spawn point data to a .room file, while
 * OnLoadScene only stores the properties; Start, which must run after it, applies them by resizing
 * and restoring each door by index. resize rebuilds the door markers around the room border and
 * keeps the settings of doors that still fit; outside the editor the component removes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class RoomEditorBehaviour : MonoBehaviour, EditorGui.EditorExtension {
	public List<RoomSpawnPointBehaviour> spawnPoints = new List<RoomSpawnPointBehaviour>();
	
	private SavedataProperties loadedProperties;
	private int width = 1;
	private int height = 1;
	private RoomType type = RoomType.normal;
	private float treasureBoost = 1f;
	private float enemyBoost = 1f;
	private int tierBoost = 0;
	private string zoneSpawnTags = string.Empty;
	
	private DoorMetadata[] editorDoorsMetadata = null;
	
	private static RoomEditorBehaviour _self;
	
	public void OnMarker () {
		EditorGui.Self.placeMarker();
		EditorGui.Self.gameObjectSelector.clearSelection();
		EditorGui.Self.destroyMarker();
		DestroyImmediate(this);
	}
	
	public static RoomEditorBehaviour Self {
		get {
			return _self;
		}
	}
	
	void Start () {
		if(EditorGui.singletonExists) {
			_self = this;
			
			// The room sits at the origin so its local marker positions line up with the tile
			// extents that resize locks from 0.
			transform.position = Vector3.zero;
			
			EditorGui.Self.editorExtensions.Add(this);
			
			// The grid draws one-unit cells with macro cells the size of a room unit.
			EditorGui.Self.editorGrid.cellWidth = 1;
			EditorGui.Self.editorGrid.macroCellWidth = RoomBehaviour.unitSize;
			windowRect.x = Screen.width-260 - (windowRect.width*1.5f);
			windowRect.y = Screen.height - windowRect.height-100;
		} else {
			DestroyImmediate(this);
			return;
		}
		
		// Builds default 1x1 markers first so editorDoorsMetadata exists, then a loaded save
		// resizes again. A saved width or height that is missing reads as 0, leaving no door slots
		// on that axis.
		resize(width,height);
		if(loadedProperties != null) {
			resize(loadedProperties.getInt("RoomPrefab.width",0), loadedProperties.getInt("RoomPrefab.height",0));
			type = (RoomType) loadedProperties.getInt("RoomPrefab.type",0);
			treasureBoost = loadedProperties.getFloat("RoomPrefab.treasureBoost",1f);
			enemyBoost = loadedProperties.getFloat("RoomPrefab.enemyBoost",1f);
			tierBoost = loadedProperties.getInt("RoomPrefab.tierBoost",0);
			zoneSpawnTags = loadedProperties.getString("RoomPrefab.zoneSpawnTags",null);
			// Door keys are indexed by slot position, so this relies on the resize above having
			// restored the saved size; a missing type defaults to mask 3.
			for(int i = 0; i < editorDoorsMetadata.Length; i++) {
				editorDoorsMetadata[i].active = loadedProperties.getBool("RoomPrefab.door"+i+".active",false);
				editorDoorsMetadata[i].typeOfDoor = (uint) loadedProperties.getInt("RoomPrefab.door"+i+".type",3);
				editorDoorsMetadata[i].refresh();
			}
		}
	}
	
	/// <summary>
	/// Editor state of one door slot and its marker object. typeOfDoor is a bitmask of DoorType
	/// values, and changing active or the marker object redraws the marker.
	/// </summary>
	private class DoorMetadata {
		private bool _active = false;
		public uint typeOfDoor = 3u;
		private GameObject _obj;
		public DoorMetadata(GameObject _obj) {
			obj = _obj;
		}
		
		public bool active {
			get {
				return _active;
			}
			// Only a real change triggers a redraw.
			set {
				if(value == _active) {
					return;
				}
				_active = value;
				refresh();
			}
		}
		
		/// <summary>
		/// True when any bit of the given flag is set in the mask.
		/// </summary>
		public bool isOfType(DoorType _typeOfDoor) {
			return ((typeOfDoor & (uint) _typeOfDoor) != (uint) 0) ? true : false;
		}
		
		public void setTypeOfDoor(DoorType _typeOfDoor) {
			typeOfDoor = typeOfDoor | (uint) _typeOfDoor;
		}
		
		public void resetTypeOfDoor(DoorType _typeOfDoor) {
			// Clears only the flag's bits and leaves the others set.
			typeOfDoor = typeOfDoor & (~((uint) _typeOfDoor));
		}

		public GameObject obj {
			get {
				return _obj;
			}
			// Moving the state onto a new marker redraws that marker; resize carries settings over
			// this way.
			set {
				_obj = value;
				refresh();
			}
		}
		
		public void select() {
			// A marker needs child objects SELECTION, OPEN and CLOSE, with IN and OUT under OPEN.
			obj.transform.Find("SELECTION").gameObject.SetActive(true);
		}
		
		public void deselect() {
			obj.transform.Find("SELECTION").gameObject.SetActive(false);
		}
		
		public void refresh() {
			// An active door shows OPEN with its IN and OUT arrows set by the type bits; an
			// inactive door shows only CLOSE.
			if(active) {
				obj.transform.Find("OPEN").gameObject.SetActive(true);
				obj.transform.Find("CLOSE").gameObject.SetActive(false);
				obj.transform.Find("OPEN").Find("IN").gameObject.SetActive(isOfType(DoorType.doorIn));
				obj.transform.Find("OPEN").Find("OUT").gameObject.SetActive(isOfType(DoorType.doorOut));
			} else {
				obj.transform.Find("CLOSE").gameObject.SetActive(true);
				obj.transform.Find("OPEN").gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Slots run bottom edge, top edge, left edge, right edge. With width 2 and height 1 there are
	/// six: 0-1 at z=0 facing back, 2-3 on the top edge facing forward, 4 at x=0 facing left, 5 on
	/// the right edge facing right. Markers sit at unit centres, e.g. i=1 with unitSize 6 lands at
	/// 1*6+3=9.
	/// </summary>
	private void resize(int w, int h) {
		// Keeps the size text fields in step with the applied size.
		tmpW = w;
		tmpH = h;
		// The old marker objects are destroyed, but their metadata is reused below.
		if(editorDoorsMetadata != null) {
			for(int i = 0; i < editorDoorsMetadata.Length; i++) {
				Destroy(editorDoorsMetadata[i].obj);
			}
		}
		
		DoorMetadata[] oldEditorDoorsMetadata = editorDoorsMetadata;
		int oldWidth = width;
		int oldHeight = height;
		
		width = w;
		height = h;
		editorDoorsMetadata = new DoorMetadata[width*2+height*2];
		GameObject bbObj = (GameObject) Resources.Load("DoorMarker");
		for(int oset = 0; oset < 2; oset++) {
			for(int i = 0; i < width; i++) {
				int index = width*oset+i;
				
				GameObject o = (GameObject) Instantiate(bbObj);
				o.name = index.ToString();
				o.transform.parent = transform;
				o.transform.localPosition = new Vector3(i*RoomBehaviour.unitSize+RoomBehaviour.unitSize/2,0,height*RoomBehaviour.unitSize*oset);
				switch(oset) {
					case 0:
					o.transform.forward = Vector3.back;
					break;
					case 1:
						o.transform.forward = Vector3.forward;
					break;
				}

				// A slot within the old width keeps its metadata, found with the old width's index
				// formula and moved onto the new marker; new slots start inactive.
				if(i < oldWidth && oldEditorDoorsMetadata != null) {
					editorDoorsMetadata[index] = oldEditorDoorsMetadata[oldWidth*oset+i];
					editorDoorsMetadata[index].obj = o;
				} else {
					editorDoorsMetadata[index] = new DoorMetadata(o);
				}
			}
			for(int i = 0; i < height; i++) {
				int index = width*2+height*oset+i;
				GameObject o = (GameObject) Instantiate(bbObj);
				o.name = index.ToString();
				o.transform.parent = transform;
				o.transform.localPosition = new Vector3(width*RoomBehaviour.unitSize*oset,0,i*RoomBehaviour.unitSize+RoomBehaviour.unitSize/2);
				switch(oset) {
					case 0:
					o.transform.forward = Vector3.left;
					break;
					case 1:
						o.transform.forward = Vector3.right;
					break;
				}

				// Side slots are looked up past the 2*oldWidth edge slots, offset by oldHeight per
				// side.
				if(i < oldHeight && oldEditorDoorsMetadata != null) {
					editorDoorsMetadata[index] = oldEditorDoorsMetadata[oldWidth*2+oldHeight*oset+i];
					editorDoorsMetadata[index].obj = o;
				} else {
					editorDoorsMetadata[index] = new DoorMetadata(o);
				}
			}
		}
		
		// In edit mode the tile map is locked to the room footprint, e.g. width 2 covers tile
		// columns 0 to 11; in play mode the markers are hidden instead.
		if(EditorGui.singletonExists && !EditorGui.Self.playMode()) {
			TileMap3dManager.Self.EnableLockExtents(0,width*RoomBehaviour.unitSize-1,0,height*RoomBehaviour.unitSize-1);
		} else {
			foreach(DoorMetadata md in editorDoorsMetadata) md.obj.SetActive(false);
		}
	}
	
	public void OnMouseDown() {
		Ray ray = EditorCamera.SelfCam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// Only hits on the ignore-raycast layer count, through its single-bit mask.
		if(Physics.Raycast(ray,out hit, 10000f,1 << GameOptions.ignoreRaycastLayer)) {
			if(hit.rigidbody != null) {
				if(hit.rigidbody.transform.parent == transform) {
					int id = 0;
					string name = hit.rigidbody.name;
					// Each marker's name is the slot index set in resize, so the parsed name
					// indexes the array directly.
					if(int.TryParse(name, out id)) {
						foreach(DoorMetadata mD in editorDoorsMetadata) {
							mD.deselect();
						}
						editorDoorsMetadata[id].select();
						selectedDoor = id;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// -1 means no door is selected.
	/// </summary>
	private int selectedDoor = -1;
	
	int tmpW, tmpH;
	bool showWindow = false;
	
	public Rect[] GetWindowRects () {
		// Reports the window area only while the window is visible.
		if(!showWindow) return null;
			
		return new Rect[] { windowRect };
	}
	
	Rect windowRect = new Rect(0,0,500,300);
	void OnGUI () {
		// Draws only while the editor's first tool and sub tool are selected; Escape clears the
		// door selection.
		if(!EditorGui.singletonExists || EditorGui.Self.selectedTool != 0 || EditorGui.Self.selectedSubTool != 0) return;
		
		if(Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Escape) {
			selectedDoor = -1;
			foreach(DoorMetadata mD in editorDoorsMetadata) {
				mD.deselect();
			}
		}
		LEGUIHelper.updateGUI();
		if(showWindow) {
			windowRect = GUI.Window(22472, windowRect, editorWindow, "Room");
		}
	}
	
	void editorWindow (int id) {
		// The top 20 pixels of the window act as its drag handle.
		GUI.DragWindow(new Rect(0,0,10000,20));
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Size");
		string tmpS = GUILayout.TextField(tmpW.ToString());
		// A failed parse stores 0, so non-numeric text turns into 0 on the next redraw; the room
		// itself changes only when Apply is pressed.
		int.TryParse(tmpS, out tmpW);
		
		tmpS = GUILayout.TextField(tmpH.ToString());
		int.TryParse(tmpS, out tmpH);
		
		if(GUILayout.Button("Apply")) {
			resize(tmpW,tmpH);
		}
		
		GUILayout.EndHorizontal();
		
		// The toolbar position comes from the order of the enum values, and a value with no match
		// falls back to the first entry. The chosen button maps back through the same value array.
		System.Array enumArray = System.Enum.GetValues(typeof(RoomType));
		int idxType = 0;
		foreach(RoomType  enm in enumArray) {
			if(enm == type) break;
			idxType++;
		}
		if(idxType >= enumArray.Length) {
			idxType = 0;
		}
		type = (RoomType)(enumArray.GetValue(GUILayout.Toolbar(idxType,System.Enum.GetNames(typeof(RoomType)))));

		GUILayout.BeginHorizontal();
		
		treasureBoost = LEGUIHelper.floatField("TreasureBoost",treasureBoost);
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		
		enemyBoost = LEGUIHelper.floatField("EnemyBoost",enemyBoost);
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		
		tierBoost = LEGUIHelper.intField("TierBoost",tierBoost);
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		
		zoneSpawnTags = LEGUIHelper.stringField("ZoneSpawnTags",zoneSpawnTags);
		
		GUILayout.EndHorizontal();
		
		
		if(GUILayout.Button("refresh occluders")) {
			refreshOcluders();
		}
		GUILayout.FlexibleSpace();
		GUILayout.Label("Selected door");
		
		// The range check keeps a selection made before a shrinking resize from indexing past the
		// array.
		if(selectedDoor >= 0 && selectedDoor < editorDoorsMetadata.Length) {
			editorDoorsMetadata[selectedDoor].active = GUILayout.Toggle(editorDoorsMetadata[selectedDoor].active,"active");
			if(editorDoorsMetadata[selectedDoor].active) {
				// Each DoorType gets its own toggle that sets or clears its bits, and the marker
				// is redrawn only when that toggle changed.
				foreach(DoorType dType in System.Enum.GetValues(typeof(DoorType))) {
					bool pValue = editorDoorsMetadata[selectedDoor].isOfType(dType);
					bool nValue = GUILayout.Toggle(pValue,dType.ToString());
					if(nValue) {
						editorDoorsMetadata[selectedDoor].setTypeOfDoor(dType);
					} else {
						editorDoorsMetadata[selectedDoor].resetTypeOfDoor(dType);
					}
					
					if(pValue != nValue) {
						editorDoorsMetadata[selectedDoor].refresh();
					}
				}
			}
		}
	}
	
	public void OnSaveScene(SavedataProperties properties) {
		properties.setInt("RoomPrefab.width", width);
		properties.setInt("RoomPrefab.height", height);
		properties.setInt("RoomPrefab.type",(int) type);
		properties.setFloat("RoomPrefab.treasureBoost",treasureBoost);
		properties.setFloat("RoomPrefab.enemyBoost",enemyBoost);
		properties.setInt("RoomPrefab.tierBoost",tierBoost);
		properties.setString("RoomPrefab.zoneSpawnTags",zoneSpawnTags);
		for(int i = 0; i < editorDoorsMetadata.Length; i++) {
			properties.setBool("RoomPrefab.door"+i+".active",editorDoorsMetadata[i].active);
			properties.setInt("RoomPrefab.door"+i+".type",(int) editorDoorsMetadata[i].typeOfDoor);
		}
		
		// Each spawn point saves into its own property set, and each key is copied under
		// RoomPrefab.gameUnitSpawnN plus the key's last dot suffix. For example, "Spawn.tag"
		// becomes "RoomPrefab.gameUnitSpawn0.tag". Position and pack flag are stored beside it,
		// and the final count records how many prefixes were written.
		int ggsCount = 0;
		for(int i = 0; i < spawnPoints.Count; i++) {
			string prefix = "RoomPrefab.gameUnitSpawn"+ggsCount;
			SavedataProperties tmpProp = new SavedataProperties();
			spawnPoints[i].OnSaveScene(tmpProp);
			
			properties.setVector3(prefix+".position",spawnPoints[i].transform.position);
			properties.setBool(prefix+".isPack",spawnPoints[i].isPack());
			
			foreach(string key in tmpProp.keys) {
				properties.set(prefix + Path.GetExtension(key), tmpProp[key]);
			}
			
			ggsCount++;
		}
		
		properties.setInt("RoomPrefab.gameUnitSpawnCount",ggsCount);
		
		// The file is named after the editor's current filename, under streaming assets, with a
		// .room extension.
		if(EditorGui.singletonExists)
			properties.serializeToFile(Application.streamingAssetsPath + "/" + EditorGui.Self.savePath + "/" + EditorGui.filename+".room");
	}
	
	public void OnLoadScene(SavedataProperties properties) {
		loadedProperties = properties;
	}
	
	/// <summary>
	/// Clears the singleton and unregisters the extension so the editor stops calling it.
	/// </summary>
	void OnDestroy() {
		_self = null;
		if(EditorGui.singletonExists) {
			EditorGui.Self.editorExtensions.Remove(this);
		}
	}
	
	/// <summary>
	/// Covers the room's whole tile area, width*unitSize by height*unitSize. Existing occluder
	/// tiles in each cell are deleted first, iterating over a copy because deletion changes the
	/// list.
	/// </summary>
	private void refreshOcluders() {
		for(int x = 0; x < width*RoomBehaviour.unitSize; x++) {
			for(int y = 0; y < height*RoomBehaviour.unitSize; y++) {
				List<TileMap3dManager.Tile> tiles = TileMap3dManager.Self.GetTiles(x,y);
				if(tiles == null) continue;
				foreach(TileMap3dManager.Tile tile in tiles.ToArray()) {
					if(tile.type == "occluder") {
						TileMap3dManager.Self.DeleteTile(x,y,tile.layer,tile.type,TileMap3dManager.Self.currentMap);
					}
				}
				
				// New occluders go only where the cell at y-1 needs none. A plain Occluder goes in
				// when x-1, x and x+1 at y+1 all need occluders and y+2 needs none or is empty.
				// LeftOccluder or RightOccluder goes in when only the left or only the right
				// neighbour at y+1 joins x in needing them, and y-1 holds tiles.
				if(!needOccluders(x,y-1)) {
					if(needOccluders(x,y+1) && needOccluders(x-1,y+1) && needOccluders(x+1,y+1)) {
						if(!needOccluders(x,y+2) || noTiles(x,y+2)) {
							TileMap3dManager.Self.AddTile(new TileMap3dManager.Tile("Occluder",0,0,new Tile3dBehaviour.Coord(x,y)),TileMap3dManager.Self.currentMap);
						}
					}
					if(needOccluders(x,y+1) && needOccluders(x-1,y+1) && !needOccluders(x+1,y+1) && !noTiles(x,y-1)) {
						TileMap3dManager.Self.AddTile(new TileMap3dManager.Tile("LeftOccluder",0,0,new Tile3dBehaviour.Coord(x,y)),TileMap3dManager.Self.currentMap);
					}
					if(needOccluders(x,y+1) && !needOccluders(x-1,y+1) && needOccluders(x+1,y+1) && !noTiles(x,y-1)) {
						TileMap3dManager.Self.AddTile(new TileMap3dManager.Tile("RightOccluder",0,0,new Tile3dBehaviour.Coord(x,y)),TileMap3dManager.Self.currentMap);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A cell needs occluders when any of its tiles has generateOccluders set in the tileset
	/// metadata, looked up by tile name.
	/// </summary>
	private bool needOccluders(int x, int y) {
		List<TileMap3dManager.Tile> tiles = TileMap3dManager.Self.GetTiles(x,y);
		if(tiles == null) return false;
		foreach(TileMap3dManager.Tile tile in tiles.ToArray()) {
			if(TileMap3dManager.Self.tilesetsMetadata.tilesMetadatas[tile.name].generateOccluders) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A null list and an empty list both count as no tiles.
	/// </summary>
	private bool noTiles(int x, int y) {
		List<TileMap3dManager.Tile> tiles = TileMap3dManager.Self.GetTiles(x,y);
		if(tiles == null) return true;
		if(tiles.Count == 0) return true;
		return false;
	}
	
	public string GetToolbarName ()
	{
		return "Room";
	}
	
	/// <summary>
	/// GetWindowRects follows this flag, so hiding the window also drops its rectangle.
	/// </summary>
	public void ToggleWindow ()
	{
		showWindow = !showWindow;
	}
}

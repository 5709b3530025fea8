/*
 * Spawn point that places a pack of game units: it rolls pack names from a loot category, collects
 * unit metadata for each name at the level tier and scatters the units at random positions around
 * the point, either while the level loads (spawn) or when logic calls spawnContent. In the editor
 * it also draws two windows for editing its settings and for saving, searching, loading and
 * deleting named preset files. Settings pass through OnSaveScene and OnLoadScene, and refresh
 * updates the marker, label, colour and disc scale from them. Preset file names are read into a
 * static array that every instance shares.
 */
using UnityEngine;
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

[LogicEngineClass]
public class RoomPackSpawnPointBehaviour : RoomSpawnPointBehaviour
{

	/// <summary>
	/// Chance out of 100 for the pack to spawn; getSpanwedObjectID compares it with an integer roll
	/// from 0 to 99.
	/// </summary>
	[HideInInspector]
	public float spawnPercentual = 100f;
	[HideInInspector]
	public bool forceSpawn = false;
	[HideInInspector]
	public bool boss = false;
	[HideInInspector]
	public float rotation = 0f;
	[HideInInspector]
	public float spawnRadius = 0f;
	/// <summary>
	/// Zero means the level's own tier is used; any other value replaces it.
	/// </summary>
	[HideInInspector]
	public int tierOverride = 0;
	[HideInInspector]
	public Color color = Color.red;
	public Transform rotationMarker;
	public GameObject bossMarker;
	Material material;
	Texture2D blankTexture;
	/// <summary>
	/// Screen rectangles for the two editor windows; GUI.Window returns the dragged rectangle, so
	/// they remember position between frames.
	/// </summary>
	Rect windowRect = new Rect(100, 100, 400, 600);
	Rect presetWindowRect = new Rect(550, 100, 400, 600);

	int tagType = 0;
	Vector2 scrollPos = Vector2.zero;
	string filter = string.Empty;
	/// <summary>
	/// Set once the sorted pack preset names have been loaded into names, so the list is built only
	/// once.
	/// </summary>
	bool init = false;
	string[] names;
	/// <summary>
	/// Static, so all spawn points share one list of preset file names; refreshPresets fills it.
	/// </summary>
	static string[] presets = null;
	Vector2 presetScroll = Vector2.zero;
	string newPreset = string.Empty;
	string searchPreset = string.Empty;
	/// <summary>
	/// Last search text applied to presetsShown; the filter is rebuilt only when the search field
	/// differs from it.
	/// </summary>
	string oldSearchPreset = string.Empty;
	List<string> presetsShown;

	public override bool isPack()
	{
		return true;
	}
	
	void OnSceneLoaded()
	{
		if (RoomEditorBehaviour.Self == null)
		{
			if (EditorGui.singletonExists == false)
			{
				// Outside any editor, a spawner that is not a logic spawn is destroyed when the
				// level generator exists. Otherwise, if it has no GameUnitConnector, it spawns
				// once TileMap3dManager reports that loading is complete.
				if (LevelGeneratorBehaviour.Self != null && isLogicSpawn == false) //this means that we are spawning at runtime
				{
					DestroyImmediate(this.gameObject);
				}
				else
				{
					connector = GetComponent<GameUnitConnector>();
					if (connector == null)
					{
						TileMap3dManager.Self.onLoadComplete += new TileMap3dManager.OnLoadCompleteDelegate(spawn);
					}
				}
			}
			else
			{
				// Editor GUI without the room editor: a point with neither a named preset nor a
				// pack preset cannot spawn anything, so it is logged.
				if (preset == string.Empty && packPreset.IsNullOrEmpty())
				{
					Debug.LogError("Spawner Empty in level/room: " + BelsalorGameplay.Self.activeLevel.levelConfiguration.levelId);
				}
			}
		}
	}

	[LogicEngineMethod(typeof(void), new string[] { "onComplete" })]
	public void spawnContent(LEBCallMethod.MessageCallback callback)
	{

		// Logic-driven spawn: units are dropped through LootSystem and counted with
		// addGameUnitToCount. The callback is invoked even when the chance roll fails or no units
		// are produced.
		base.spawn();
		List<GUMetadata> spawnedObjsMetadatas = new List<GUMetadata>();
		float objCostMod = 1;
		if (getSpanwedObjectID
			(new GUPackSpawnMetadata(transform.position + Vector3.up,
			rotation,
			spawnRadius,
			forceSpawn,
			boss,
			spawnPercentual,
			packPreset,
			tierOverride),
			BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier,
			spawnedObjsMetadatas,
			out objCostMod))
		{
			if (spawnedObjsMetadatas == null)
			{
				Debug.LogError("Null object generated!");
			}
			else
			{
				Vector2[] positions = UtilityMethods.getPointsOnCirle(spawnedObjsMetadatas.Count, 1, UnityEngine.Random.Range(0, 360));
				for (int i = 0; i < spawnedObjsMetadatas.Count; i++)
				{
					// Each unit gets its own radius. The upper bound is at least minSpawnRadius +
					// 0.5, so a spawnRadius of 0 still scatters units: if minSpawnRadius were 1,
					// radii would fall between 1 and 1.5.
					float rad = UnityEngine.Random.Range(GUPackSpawnMetadata.minSpawnRadius, Mathf.Max(GUPackSpawnMetadata.minSpawnRadius + 0.5f, spawnRadius));
					Vector2 localPos2d = positions[i] * rad;
					// Raised by 0.1 above the spawn point, unlike the creation path in spawn.
					Vector3 localPos = new Vector3(transform.position.x + localPos2d.x, transform.position.y + 0.1f, transform.position.z + localPos2d.y);
					// Only the first unit returned by rollAndDropLoot is used for each metadata
					// entry.
					GameUnit gameUnit = LootSystem.rollAndDropLoot(spawnedObjsMetadatas[i].id, localPos, null, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier, -1, false)[0];
					gameUnit.connector.transform.Rotate(0, rotation, 0);
					if (boss)
					{
						gameUnit.tag("bossEncounter");
					}
					addGameUnitToCount(gameUnit);
				}
			}
		}
		callback("onComplete", null);
	}

	/// <summary>
	/// Load-time spawn: it builds the same metadata and positions as spawnContent but creates units
	/// directly through ObjectController, without counting them and without a callback.
	/// </summary>
	protected override void spawn()
	{
		base.spawn();
		List<GUMetadata> spawnedObjsMetadatas = new List<GUMetadata>();
		float objCostMod = 1;
		if (getSpanwedObjectID
			(new GUPackSpawnMetadata(transform.position + Vector3.up,
			rotation,
			spawnRadius,
			forceSpawn,
			boss,
			spawnPercentual,
			packPreset,
			tierOverride),
			BelsalorGameplay.Self.activeLevel.levelConfiguration.levelTier,
			spawnedObjsMetadatas,
			out objCostMod))
		{
			if (spawnedObjsMetadatas == null)
			{
				Debug.LogError("Null object generated!");
				return;
			}
			
			Vector2[] positions = UtilityMethods.getPointsOnCirle(spawnedObjsMetadatas.Count, 1, UnityEngine.Random.Range(0, 360));
			for (int i = 0; i < spawnedObjsMetadatas.Count; i++)
			{
				float rad = UnityEngine.Random.Range(GUPackSpawnMetadata.minSpawnRadius, Mathf.Max(GUPackSpawnMetadata.minSpawnRadius + 0.5f, spawnRadius));
				Vector2 localPos2d = positions[i] * rad;
				Vector3 localPos = new Vector3(transform.position.x + localPos2d.x, transform.position.y, transform.position.z + localPos2d.y);
				GameUnit gameUnit = ObjectController.create(spawnedObjsMetadatas[i], localPos, null);
				gameUnit.connector.transform.Rotate(0, rotation, 0);
				if(boss)
				{
					gameUnit.tag("bossEncounter");
				}
			}
		}
	}

	void Awake()
	{
		if(EditorGui.singletonExists == false)
		{
			return;
		}
		// The child named "0" must exist with a MeshRenderer; refresh tints this material and
		// scales the child to show the spawn radius.
		Transform child = transform.Find("0");
		material = child.gameObject.GetComponent<MeshRenderer>().material;
		refreshPresets();
	}

	void OnDestroy()
	{
		if (RoomEditorBehaviour.Self != null)
		{
			RoomEditorBehaviour.Self.spawnPoints.Remove(this);
		}
	}


	/// <summary>
	/// Returns false only when the chance roll fails. Otherwise it returns true and appends to
	/// outMetadata every element of each set matched by tier and zone tag. The list stays empty
	/// when no names are rolled.
	/// </summary>
	public static bool getSpanwedObjectID(GUPackSpawnMetadata spawn, int tier,List<GUMetadata> outMetadata ,out float spawnCostMod)
	{
		int packTier = tier;
		if(spawn.tierOverride != 0)
		{
			packTier = spawn.tierOverride;
		}
		spawnCostMod = 1;
		string category = spawn.packPreset;
		List<string> zones = LootSystem.rollLootNames(category, string.Empty, 1);
		if (spawn.forceSpawn == false)
		{
			// The int overload gives 0 to 99, so a spawnPercentage of 30 lets rolls 0 through 30
			// pass (31 of 100), and 100 always passes.
			float rnd = UnityEngine.Random.Range(0, 100);
			if (rnd > spawn.spawnPercentage)
			{
				outMetadata= null;
				return false;
			}
		}
		
		if(zones == null)
		{
			return true;
		}

		for (int z = 0; z < zones.Count; ++z)
		{
			// Each rolled name becomes a tag by prefixing '_' and trimming trailing '1'
			// characters, for example "forest1" becomes "_forest".
			zones[z] = '_' + zones[z].TrimEnd('1');
			GUSet set = new GUSet();
			set = GameUnitCategorizer.getSetByTierAndTags(packTier, zones[z], setsExtractMode.OR);
			// A failed extraction is logged and skipped, so the remaining zones still contribute
			// their units.
			try
			{
				GUMetadata[] metadatas = set.extractAllElements();
				for (int i = 0; i < metadatas.Length; i++)
				{
					outMetadata.Add(metadatas[i]);
				}
			}
			catch
			{
				Debug.LogError("Error extracting metadata set: Tier " + packTier + ", Zone OR " + zones[z]);
			}
		}
		if (outMetadata == null)
		{
			Debug.LogError("Generation error: No object to spawn for pack preset " + category + " at rolled tier: " + packTier);
			outMetadata = null;
		}
		return true;
	}

	public override void OnSaveScene(SavedataProperties properties)
	{
		properties.setString("RoomPackSpawnPoint.preset", preset);
		properties.setBool("RoomPackSpawnPoint.forceSpawn", forceSpawn);
		properties.setBool("RoomPackSpawnPoint.boss", boss);
		properties.setFloat("RoomPackSpawnPoint.rotation", rotation);
		// tierOverride is stored under the "tierModifier" key, which OnLoadScene reads back into
		// tierOverride. The colour keeps only RGB, so alpha is not saved.
		properties.setInt("RoomPackSpawnPoint.tierModifier", tierOverride);
		properties.setFloat("RoomPackSpawnPoint.spawnRadius", spawnRadius);
		properties.setFloat("RoomPackSpawnPoint.spawnPercentual", spawnPercentual);
		properties.setVector3("RoomPackSpawnPoint.color", new Vector3(color.r, color.g, color.b));
		properties.setString("RoomPackSpawnPoint.packPreset", packPreset);
	}

	public override void OnLoadScene(SavedataProperties properties)
	{
		// The preset name and rotation always come from the scene's own properties. The remaining
		// values come from the preset file when it loads, so a placement keeps its own rotation
		// while sharing the preset's other settings.
		preset = properties.getString("RoomPackSpawnPoint.preset", string.Empty);
		rotation = properties.getFloat("RoomPackSpawnPoint.rotation", 0f);
		if (preset != string.Empty)
		{
			SavedataProperties presetLoaded = loadPreset(preset);
			if (presetLoaded != null)
			{
				properties = presetLoaded;
			}
		}
		forceSpawn = properties.getBool("RoomPackSpawnPoint.forceSpawn", false);
		boss = properties.getBool("RoomPackSpawnPoint.boss", false);
		tierOverride = properties.getInt("RoomPackSpawnPoint.tierModifier", 0);
		spawnRadius = properties.getFloat("RoomPackSpawnPoint.spawnRadius",0f);
		spawnPercentual = properties.getFloat("RoomPackSpawnPoint.spawnPercentual",0f);
		Vector3 colorV = properties.getVector3("RoomPackSpawnPoint.color", new Vector3(color.r, color.g, color.b));
		color = new Color(colorV.x, colorV.y, colorV.z);
		// Falls back to the current packPreset, so a missing key leaves the selection unchanged.
		packPreset = properties.getString("RoomPackSpawnPoint.packPreset",packPreset);
		refresh();
	}

	void refresh()
	{
		// Only the editor has the marker, material and preset list this method relies on.
		if (EditorGui.singletonExists == false)
		{
			return;
		}
		rotationMarker.localRotation = Quaternion.Euler(0f, rotation, 0f);
		bossMarker.SetActive(boss);
		string presetText = preset;
		// Label rules: "!EMPTY!" when nothing is set, "!name!" for a pack preset used directly,
		// the preset name when a file matches, and "!PRESET NOT FOUND!" otherwise. presets holds
		// file names with extensions, so the extension is stripped before comparing.
		if (preset.IsNullOrEmpty())
		{
			if (packPreset.IsNullOrEmpty())
			{
				presetText = "!EMPTY!";
			}
			else
			{
				presetText = '!' + packPreset + '!';
			}
		}
		else
		{
			bool exist = false;
			foreach (string p in presets)
			{
				if (Path.GetFileNameWithoutExtension(p) == preset)
				{
					exist = true;
					break;
				}
			}
			if (exist == false)
			{
				presetText = "!PRESET NOT FOUND!";
			}
		}
		Transform child = transform.Find("0");
		GetComponentInChildren<TextMesh>().text = presetText;
		material.color = color;
		float rad = Mathf.Max(GUPackSpawnMetadata.minSpawnRadius, spawnRadius);
		// The child disc is scaled to the diameter, never smaller than the minimum spawn radius.
		child.localScale = new Vector3(rad * 2, 1, rad * 2);
	}

	public override void OnEditorGUI()
	{
		// The fixed ids 674 and 675 identify the two windows to Unity's immediate-mode GUI.
		windowRect = GUI.Window(674, windowRect, window, "Spawn");
		presetWindowRect = GUI.Window(675, presetWindowRect, presetWindow, "Presets");
	}

	private void window(int id)
	{
		if (init == false)
		{
			names = GameUnitCategorizer.linearPackPresets.ToArray();
			System.Array.Sort(names, string.Compare);
			init = true;
		}

		// The top 20 pixels of the window act as its drag handle.
		GUI.DragWindow(new Rect(0, 0, 10000, 20));
		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Preset");
		string newpreset = GUILayout.TextField(preset);
		if (GUILayout.Button("X")) { newpreset = string.Empty; color = Color.red; };
		if (newpreset != preset) refresh();
		preset = newpreset;
		// Writes the current settings into the packs folder under the preset name and re-scans the
		// folder so the preset window lists the file.
		if (GUILayout.Button("SAVE CHANGES TO PRESET") && preset != string.Empty)
		{
			SavedataProperties prop = new SavedataProperties();
			OnSaveScene(prop);
			string setName = preset;
			if (Path.GetExtension(preset) != "preset")
			{
				setName += ".preset";
			}
			prop.serializeToFile(Application.streamingAssetsPath + "/editorRoomSpawnPresets/packs/" + setName);
			refreshPresets();
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		// A white 1×1 texture created once; drawing it under GUI.color shows a swatch of the
		// chosen colour.
		if (blankTexture == null)
		{
			blankTexture = new Texture2D(1, 1);
			blankTexture.SetPixel(0, 0, Color.white);
			blankTexture.Apply();
		}
		GUILayout.Label("Color: ");
		GUI.color = color;
		GUILayout.Box(blankTexture, GUILayout.Width(50), GUILayout.Height(25));
		GUI.DrawTexture(GUILayoutUtility.GetLastRect(), blankTexture);
		GUI.color = Color.white;
		if (GUILayout.Button("...", GUILayout.Width(50)))
		{
			ColorPicker.Open(color, (Color selected) => { color = selected; });
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		forceSpawn = GUILayout.Toggle(forceSpawn, "Force spawn");
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		bool lastBossEncounter = boss;
		boss = GUILayout.Toggle(boss, "Boss Encounter");
		if (lastBossEncounter != boss) refresh();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		spawnPercentual = LEGUIHelper.floatField("Spawn Chance", spawnPercentual);
		GUILayout.EndHorizontal();

		float last = rotation;
		rotation = LEGUIHelper.floatField("rotation", rotation);
		if (last != rotation) refresh();

		GUILayout.BeginHorizontal();
		float last1 = tierOverride;
		tierOverride = LEGUIHelper.intField("tierModifier", tierOverride);
		if (last1 != tierOverride) refresh();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		float last2 = spawnRadius;
		spawnRadius = LEGUIHelper.floatField("spawnRadius", spawnRadius);
		if (last2 != spawnRadius) refresh();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Selection: " + packPreset,GUILayout.ExpandWidth(true));
		if (GUILayout.Button("clear", GUILayout.Width(50)))
		{
			packPreset = null;
		}
		GUILayout.EndHorizontal();


		GUILayout.BeginHorizontal();
		GUILayout.Label("Search:");
		filter = GUILayout.TextField(filter, GUILayout.ExpandWidth(true));
		if (GUILayout.Button("X", GUILayout.Width(20)))
		{
			filter = string.Empty;
		}
		GUILayout.EndHorizontal();

		scrollPos = GUILayout.BeginScrollView(scrollPos);
		GUILayout.BeginHorizontal();
		GUILayout.Label("PackPresets: ");
		GUILayout.BeginVertical();

		// Empty names are skipped. The filter is a case-insensitive substring match on each pack
		// preset name.
		for (int i = 0; i < names.Length; i++)
		{
			if (names[i].Length == 0) continue;

			if (filter != string.Empty)
			{
				if (names[i].ToUpper().Contains(filter.ToUpper()) == false)
				{
					continue;
				}
			}
			bool lastTag = names[i] == packPreset;
			if(GUILayout.Toggle(lastTag, names[i]))
			{
				//this removes behaviour of radio button
				if (lastTag == false)
				{
					packPreset = names[i];
				}
			}
			else if(lastTag == true)
			{//unticking the selected entry clears the selection
				packPreset = null;
			}
		}

		GUILayout.EndVertical();
		GUILayout.EndHorizontal();

		// Refreshes on every GUI pass, so changes without their own refresh call, such as colour
		// or selection, still reach the marker.
		refresh();

		GUILayout.EndScrollView();

		

		GUILayout.EndVertical();
	}

	private void refreshPresets()
	{
		// Lists only *.preset files and keeps just their file names. It resets the search so that
		// every preset is shown again.
		presets = Directory.GetFiles(Application.streamingAssetsPath + "/editorRoomSpawnPresets/packs/", "*.preset");
		for (int i = 0; i < presets.Length; ++i)
		{
			presets[i] = Path.GetFileName(presets[i]);
		}
		presetsShown = presets.ToList();
		oldSearchPreset = string.Empty;
	}

	public static SavedataProperties loadPreset(string preset)
	{
		SavedataProperties result = null;
		// At runtime, with the option enabled, presets come from the asset bundle. Any failure
		// there is logged and leaves result null. In every other case the file in streaming assets
		// is read, with the extension normalised to ".preset".
		if (EditorGui.singletonExists == false && GameOptions.Self.loadSpawnPresetsFromAssetBundle)
		{
			try
			{
				//Load from AssetBundle
				AssetBundle bundle = DaldaDexManager.Self.spawnPresetsBundle;
				string pathInBundle = "assets/assetbundlesgenerators/roomspawnpresets/packs^" + preset + ".bytes";
				TextAsset asset = bundle.LoadAsset<TextAsset>(pathInBundle);
				result = SavedataProperties.deserializeFromMemory(asset.bytes);

			}
			catch
			{
				Debug.LogError("Failes to load Spawn Preset from Asset Bundle: " + preset);
			}
		}
		else
		{
			result = SavedataProperties.deserializeFromFile(Application.streamingAssetsPath + "/editorRoomSpawnPresets/packs/" + Path.GetFileNameWithoutExtension(preset) + ".preset");

		}
		if (result == null)
		{
			Debug.LogError("RoomPackSpawnPoint: preset '" + preset + "' not found");
		}
		return result;
	}


	void presetWindow(int id)
	{
		GUI.DragWindow(new Rect(0, 0, 10000, 20));
		presetScroll = GUILayout.BeginScrollView(presetScroll);
		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();		// new preset
		GUILayout.Label("New preset:");
		newPreset = GUILayout.TextField(newPreset, GUILayout.ExpandWidth(true));
		// Creating a preset also makes it this point's preset, and the file is written with that
		// name inside, so loading it later restores the name.
		if (GUILayout.Button("create") && newPreset != string.Empty)
		{
			preset = newPreset;
			SavedataProperties prop = new SavedataProperties();
			OnSaveScene(prop);
			string setName = newPreset;
			if (Path.GetExtension(newPreset) != "preset")
			{
				setName += ".preset";
			}
			prop.serializeToFile(Application.streamingAssetsPath + "/editorRoomSpawnPresets/packs/" + setName);

			refreshPresets();
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();		// new preset search
		GUILayout.Label("Search preset:");
		searchPreset = GUILayout.TextField(oldSearchPreset, GUILayout.ExpandWidth(true));
		if (searchPreset != oldSearchPreset)
		{
			oldSearchPreset = searchPreset;
			presetsShown = presets.ToList();
			// Space-separated terms must all appear, ignoring case: "orc boss" keeps
			// "boss_orc_3.preset" but drops "orc_2.preset".
			string[] filters = searchPreset.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < presets.Length; ++i)
			{
				for (int f = 0; f < filters.Length; ++f)
				{
					if (presets[i].ToLower().Contains(filters[f].ToLower()) == false)
					{
						presetsShown.Remove(presets[i]);
						break;
					}
				}
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.Label("LOAD PRESET:");
		bool needToRefreshPresets = false;
		foreach (string p in presetsShown)
		{
			GUILayout.BeginHorizontal();
			if (GUILayout.Button(Path.GetFileNameWithoutExtension(p)))
			{
				// OnLoadScene runs on the file's own properties. The preset name is then set from
				// the file name, so the button's label becomes the active preset.
				SavedataProperties prop = SavedataProperties.deserializeFromFile(Application.streamingAssetsPath + "/editorRoomSpawnPresets/packs/" + p);
				OnLoadScene(prop);
				preset = Path.GetFileNameWithoutExtension(p);
			}
			if (GUILayout.Button("X", GUILayout.Width(30)))
			{
				// Deleting only sets a flag. The list is re-scanned once after the loop, so the
				// rows drawn in this pass stay the ones being iterated.
				File.Delete(Application.streamingAssetsPath + "/editorRoomSpawnPresets/packs/" + p);
				needToRefreshPresets = true;
			}
			GUILayout.EndHorizontal();
		}
		if (needToRefreshPresets) refreshPresets();
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
	}

}

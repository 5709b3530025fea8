/*
 * Builds and runs an orthographic minimap. A rig placed 1000 units up holds quads on the minimap
 * layer, and a camera renders them into a texture that the game GUI shows. Each room, or one large
 * area, becomes a MinimapArea whose pixels come from AreaAsset, which samples ground type and
 * height once per world unit into tiles of up to 2048 pixels. Each frame, Update moves the camera
 * with the game camera, places player icons and stamps a brush into the fog-of-war textures of
 * visible areas. Save and load store the first area's fog as PNG files. create must run before any
 * area is built, because MinimapArea.create parents to and registers with Minimap.Self.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class Minimap : MonoBehaviour
{
	public Minimap()
	{
	}

	/// <summary>
	/// Self is set here because MinimapArea.create parents new areas under it and adds them to its
	/// areas list. The brush and blit material loaded here are what Update draws fog with.
	/// </summary>
	public static Minimap create()
	{
		GameObject gameObject = new GameObject("minimap");
		Minimap minimap = gameObject.AddComponent<Minimap>();
		gameObject.transform.position = Vector3.up * 1000f;
		Minimap.Self = minimap;
		minimap.fogOfWarBrush = Resources.Load<Texture2D>("fogOfWarBrush");
		minimap.blitFogOfWarMaterial = Resources.Load<Material>("blitFogOfWar");
		return minimap;
	}

	/// <summary>
	/// Height is fixed at 640 pixels and width follows the GUI texture's aspect ratio, so an aspect
	/// of 1.5 gives a 960x640 target. Update does nothing until this has created the camera.
	/// </summary>
	public void linkToGameGui()
	{
		UITexture minimapTexture = GameGui.Self.minimapTexture;
		this.camera = this.createView(Mathf.FloorToInt(640f * minimapTexture.aspectRatio), 640);
		minimapTexture.mainTexture = this.camera.targetTexture;
	}

	/// <summary>
	/// The camera is parented to the rig so Update can move it in minimap space through
	/// localPosition. Update places it at local z -1, which puts area quads at z 0 and icons at
	/// -0.15 and -0.2 well inside its 5-unit far plane. An orthographic size of 3.5 shows 3.5
	/// minimap units above and below centre, which is 35 world units at scale 0.1.
	/// </summary>
	public Camera createView(int width, int height)
	{
		RenderTexture renderTexture = new RenderTexture(width, height, 32);
		Camera camera = new GameObject("minimapCamera").AddComponent<Camera>();
		camera.orthographic = true;
		camera.transform.parent = base.transform;
		camera.cullingMask = 1 << GameOptions.minimapLayer;
		camera.clearFlags = CameraClearFlags.Depth;
		camera.farClipPlane = 5f;
		camera.allowHDR = false;
		camera.useOcclusionCulling = false;
		camera.allowMSAA = false;
		camera.orthographicSize = 3.5f;
		camera.targetTexture = renderTexture;
		return camera;
	}

	/// <summary>
	/// A null grid point or Empty ground returns fully transparent, undarkened. Grounds without a
	/// case keep the light grey background. Every colour that is not empty is then darkened equally
	/// on r, g and b while alpha is kept, so a height of 0.5 takes the grey from 0.8 down to 0.5.
	/// </summary>
	private static Color getMapColor(SpatialPartitioner.GridPoint gp, float pointNormalizedHeight)
	{
		Color color = Minimap.bgColor;
		if (gp == null)
		{
			return Minimap.emptyColor;
		}
		switch (gp.ground)
		{
		case Grounds.Water:
			color = Minimap.waterColor;
			break;
		case Grounds.Lava:
			color = Minimap.lavaColor;
			break;
		case Grounds.Poison:
			color = Minimap.poisonColor;
			break;
		case Grounds.Mud:
			color = Minimap.mudColor;
			break;
		case Grounds.Caramel:
			color = Minimap.caramelColor;
			break;
		case Grounds.Energon:
			color = Minimap.energonColor;
			break;
		case Grounds.Empty:
			color = (Minimap.emptyColor);
			return color;
		}
		// Channels are not clamped here, so a height near 1 can push dark channels below zero.
		float num = 0.6f * pointNormalizedHeight;
		color.r -= num;
		color.g -= num;
		color.b -= num;
		return color;
	}

	/// <summary>
	/// Caches shader property ids, registers the console command, loads shared door icons once, and
	/// builds four hidden player-icon quads. The command acts only when its parameter is exactly
	/// "show all". It then reveals every registered room, door and door mechanism that has a
	/// minimap counterpart.
	/// </summary>
	private void Awake()
	{
		this.texturePropertyId = GameOptions.shaderPropertyId_MainTex;
		this.fogTexturePropertyId = GameOptions.shaderPropertyId_FogOfWarTex;
		this.fogSamplePropertyId = GameOptions.shaderPropertyId_FogSamplePoint;
		this.colorPropertyId = GameOptions.shaderPropertyId_Color;
		EvilConsole.registerCommand("minimap", (string command, string param, string[] parArray) =>
		{
			if (param == "show all")
			{
				foreach (RoomBehaviour roomBehaviour in this.rooms)
				{
					roomBehaviour.minimapRoom.show();
				}
				foreach (DoorBehaviour doorBehaviour in this.doors)
				{
					doorBehaviour.minimapDoor.show();
				}
				foreach (DoorMechanism doorMechanism in this.doorMechanisms)
				{
					if (doorMechanism.minimapMechanism != null)
					{
						doorMechanism.minimapMechanism.show();
					}
				}
			}
		}, "minimap show all: show the minimap", null);
		// The door textures and the shader are static, so only the first Awake loads them and
		// later instances reuse them. The shader taken from MinimapMaterial is the one
		// MinimapArea.create puts on area quads.
		if (Minimap.doorTexture == null)
		{
			Minimap.doorTexture = new Texture2D[2];
			Minimap.doorMechanismTexture = new Texture2D[2];
			for (int i = 0; i < 2; i++)
			{
				string text = string.Empty;
				for (int j = 0; j < Minimap.doorWidth; j++)
				{
					if (i == 0)
					{
						text = "genericDoor";
					}
					if (i == 1)
					{
						text = "genericDoor";
					}
				}
				Minimap.doorTexture[i] = (Texture2D)Resources.Load("MinimapIcons/" + text);
				Minimap.doorMechanismTexture[i] = (Texture2D)Resources.Load("MinimapIcons/doorMechanism" + i);
			}
			Material material = (Material)Resources.Load("MinimapMaterial");
			Minimap.shader = material.shader;
		}
		// Update indexes these four slots directly by player key, so keys must fall in 0 to 3. If
		// the player icon texture is missing, a 1x1 green point-filtered texture is used instead.
		this.playersIcons = new GameObject[4];
		for (int k = 0; k < 4; k++)
		{
			Texture2D texture2D = (Texture2D)Resources.Load("MinimapIcons/player");
			if (texture2D == null)
			{
				texture2D = new Texture2D(1, 1);
				texture2D.filterMode = FilterMode.Point;
				texture2D.SetPixel(0, 0, Color.green);
				texture2D.Apply();
			}
			GameObject primitive = GameObject.CreatePrimitive(PrimitiveType.Quad);
			UnityEngine.Object.Destroy(primitive.GetComponent<Collider>());
			// 2 × 0.1 gives 0.2 minimap units, which is two world units across.
			primitive.transform.localScale = Vector3.one * 2f * Minimap.scale;
			primitive.transform.parent = base.transform;
			Material material2 = (Material)Resources.Load("MinimapMaterial");
			Material material3 = primitive.GetComponent<MeshRenderer>().material;
			material3.shader = material2.shader;
			material3.SetTexture(this.texturePropertyId, texture2D);
			material3.SetColor(this.colorPropertyId, Color.white);
			primitive.layer = GameOptions.minimapLayer;
			this.playersIcons[k] = primitive;
			// Stays hidden until Update sees that player playing.
			primitive.SetActive(false);
		}
	}

	public Vector3 getIconPositionFromGameWorldPosition(Vector3 gameWorldPosition)
	{
		return this.worldToMinimapPoint(gameWorldPosition);
	}

	/// <summary>
	/// Once addArea has set a main area, every position resolves to it. Otherwise the first
	/// registered room containing the position wins, and null comes back when no room contains it.
	/// </summary>
	private MinimapArea GetArea(Vector3 position)
	{
		if (this.mainArea != null)
		{
			return this.mainArea;
		}
		foreach (RoomBehaviour roomBehaviour in this.rooms)
		{
			if (roomBehaviour.containsWorldPosition(position))
			{
				return roomBehaviour.minimapRoom;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when the named icon texture is missing. Otherwise it places an instance of the
	/// MapIcon prefab at the mirrored world position with local z -0.15. If an area covers the
	/// position, the icon's material gets the fog render texture of the tile that covers it and the
	/// position's normalized coordinates within that tile. The material is returned so the caller
	/// can change it later.
	/// </summary>
	public Material addMapIcon(string iconName, Vector3 position)
	{
		Texture2D texture2D = (Texture2D)Resources.Load("MinimapIcons/" + iconName);
		if (texture2D != null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Resources.Load("MapIcon") as GameObject);
			gameObject.transform.localScale *= Minimap.scale;
			gameObject.transform.parent = base.transform;
			gameObject.transform.localPosition = new Vector3(-position.x, -position.z, -1.5f) * Minimap.scale;
			Material material = gameObject.GetComponent<Renderer>().material;
			material.SetTexture(this.texturePropertyId, texture2D);
			MinimapArea area = this.GetArea(position);
			if (area != null)
			{
				Vector2Int pixelCoordsFromGameWorldPosition = area.areaAsset.getPixelCoordsFromGameWorldPosition(position);
				Vector2Int fogOfWarTexture = area.areaAsset.GetFogOfWarTexture(pixelCoordsFromGameWorldPosition);
				// Worked example: world x 2100.5 in an area with origin x 0 gives pixel 2100, tile
				// column 1 and tile offset 2048. The sample x is then (2100 − 2048) divided by
				// that tile's width.
				Vector2Int vector3Int = fogOfWarTexture * Minimap.AreaAsset.maxTextureSize;
				RenderTexture renderTexture = area.fogOfWars[fogOfWarTexture.x, fogOfWarTexture.y];
				Vector2 value = new Vector2((float)(pixelCoordsFromGameWorldPosition.x - vector3Int.x) / (float)renderTexture.width, (float)(pixelCoordsFromGameWorldPosition.y - vector3Int.y) / (float)renderTexture.height);
				material.SetColor(this.colorPropertyId, Color.white);
				material.SetVector(this.fogSamplePropertyId, value);
				material.SetTexture(this.fogTexturePropertyId, renderTexture);
			}
			return material;
		}
		return null;
	}

	/// <summary>
	/// Replaces any previous main area and reveals the new one at once. From then on GetArea
	/// ignores rooms.
	/// </summary>
	public void addArea(Tile3dBehaviour.Coord position, int width, int height, string iconName)
	{
		this.mainArea = MinimapArea.create(position, new Minimap.AreaAsset(position, width, height), iconName);
		this.mainArea.show();
	}

	/// <summary>
	/// Builds the room's area, then one MinimapDoor per distinct door. The doors set makes a door
	/// linked from two rooms get only one minimap door, and links with no door are skipped.
	/// </summary>
	public void addRoom(RoomBehaviour room)
	{
		this.rooms.Add(room);
		room.minimapRoom = MinimapArea.create(room);
		foreach (RoomBehaviour.Link link in room.links)
		{
			if (!(link.door == null))
			{
				if (this.doors.Contains(link.door))
				{
					continue;
				}
				this.doors.Add(link.door);
				link.door.minimapDoor = MinimapDoor.create(link.door);
			}
		}
	}

	/// <summary>
	/// Skipped until a camera controller exists and linkToGameGui has made the camera, and skipped
	/// while final dog mode is on.
	/// </summary>
	private void Update()
	{
		if (!CameraController.singletonExists || this.camera == null || BelsalorGameplay.finalDogModeEnabled)
		{
			return;
		}
		this.camera.transform.localPosition = this.worldToMinimapPoint(CameraController.Self.groundWatchedPoint);
		// Only players whose input reports playing are placed. A dead player's icon is sent to
		// world −10000, which is 1000 minimap units away and far outside the camera's view.
		foreach (KeyValuePair<int, GamePlayManager.PlayerEntity> keyValuePair in GamePlayManager.Self.activeGamePlayers)
		{
			if (keyValuePair.Value.playerRewiredInput.isPlaying)
			{
				GameObject gameObject = this.playersIcons[keyValuePair.Key];
				if (!gameObject.activeSelf)
				{
					gameObject.SetActive(true);
				}
				PlayerController playerController = keyValuePair.Value.playerController;
				Vector3 v = playerController.myTransform.position;
				if (playerController.isDead())
				{
					v = -Vector3.one * 10000f;
				}
				// z −0.2 puts player icons closer to the camera than map icons at −0.15.
				gameObject.transform.localPosition = new Vector3(-v.x, -v.z, -2f) * Minimap.scale;
			}
		}
		// Stamps a 20-pixel brush centred on the camera's position into every fog tile of each
		// visible area. One pixel equals one world unit, so undoing the scale and the negation of
		// the camera's offset from the area root gives area pixel coordinates. Example: camera
		// over world (100, 60) in an area with origin (40, 20) gives pixel (60, 40), and for tile
		// (0,0) the rect starts at (50, 30).
		foreach (MinimapArea minimapArea in this.areas)
		{
			if (minimapArea.IsVisible())
			{
				int length = minimapArea.areaAsset.textures.GetLength(0);
				int length2 = minimapArea.areaAsset.textures.GetLength(1);
				for (int i = 0; i < length; i++)
				{
					for (int j = 0; j < length2; j++)
					{
						RenderTexture renderTexture = minimapArea.fogOfWars[i, j];
						RenderTexture.active = renderTexture;
						Graphics.SetRenderTarget(renderTexture);
						Vector2 vector = Vector2.one * 20f;
						Rect rect = new Rect((Vector2)(-(this.camera.transform.localPosition - minimapArea.transform.localPosition) / Minimap.scale), vector);
						// Subtracting half the brush centres it, and subtracting i × 2048 (j ×
						// 2048 below) turns area pixels into coordinates local to this tile.
						rect.x -= vector.x / 2f + (float)i * Minimap.AreaAsset.maxTextureSize;
						rect.y -= vector.y / 2f + (float)j * Minimap.AreaAsset.maxTextureSize;
						GL.PushMatrix();
						// The pixel matrix maps DrawTexture rects onto render-texture pixels. Push
						// and Pop leave the GL matrices as they were for later rendering.
						GL.LoadPixelMatrix(0f, (float)renderTexture.width, 0f, (float)renderTexture.height);
						Graphics.DrawTexture(rect, this.fogOfWarBrush, this.blitFogOfWarMaterial);
						GL.PopMatrix();
					}
				}
			}
		}
		// Restores the default render target after all stamping.
		Graphics.SetRenderTarget(null);
	}

	private void OnDestroy()
	{
		Minimap.Self = null;
	}

	/// <summary>
	/// Mirrors world x and z into minimap x and y, ignores world height and fixes depth at −1 after
	/// scaling. For example, world (30, 5, 50) becomes (−3, −5, −1).
	/// </summary>
	public Vector3 worldToMinimapPoint(Vector3 p)
	{
		return new Vector3(-p.x, -p.z, -10f) * Minimap.scale;
	}

	/// <summary>
	/// Does nothing until LoadFogOfWar has set fogOfWar. Only areas[0] is saved, one PNG per tile
	/// named by level id and tile indices. Running out of disk space shows a message, a corrupted
	/// mount point is ignored, and other exceptions propagate.
	/// </summary>
	public void SaveFogOfWar()
	{
		if (!this.fogOfWar)
		{
			return;
		}
		try
		{
			string path = SavegameUtility.savegamePath + TorletraProfileSavegame.getName();
			if (!EvilFileSystem.Self.DirectoryExists(path, true))
			{
				EvilFileSystem.Self.CreateDirectory(path, true);
			}
			MinimapArea minimapArea = this.areas[0];
			for (int i = 0; i < minimapArea.areaAsset.textures.GetLength(0); i++)
			{
				for (int j = 0; j < minimapArea.areaAsset.textures.GetLength(1); j++)
				{
					RenderTexture renderTexture = minimapArea.fogOfWars[i, j];
					RenderTexture.active = renderTexture;
					// ReadPixels copies from RenderTexture.active, so active is set first and
					// cleared afterwards. The temporary texture is destroyed on each pass.
					Texture2D texture2D = new Texture2D(renderTexture.width, renderTexture.height);
					texture2D.ReadPixels(new Rect(0f, 0f, (float)renderTexture.width, (float)renderTexture.height), 0, 0);
					RenderTexture.active = null;
					EvilFileSystem.Self.WriteAllBytes(string.Concat(new object[]
					{
						path,
						"/",
						BelsalorGameplay.Self.activeLevel.levelConfiguration.levelId,
						"_",
						i,
						"_",
						j,
						".png"
					}), texture2D.EncodeToPNG(), true, false);
					UnityEngine.Object.Destroy(texture2D);
				}
			}
			// The version file is written last. LoadFogOfWar deletes the whole folder when this
			// file is missing or differs from the current fog version.
			EvilFileSystem.Self.WriteAllText(path + "/version", GameOptions.fogOfWarVersion, true);
		}
		catch (EvilFileSystemGeneric.NoSpaceOnDisk)
		{
			EvilFileSystem.Self.NoSpaceOnDiskMessage();
		}
		catch (EvilFileSystemGeneric.CorruptedMountPoint)
		{
		}
	}

	/// <summary>
	/// Sets fogOfWar first, so saving is enabled even when nothing is loaded. A missing folder
	/// returns at once. A missing or outdated version file deletes the folder and returns, leaving
	/// the fog in its initial state. Otherwise each existing tile PNG for areas[0] is decoded and
	/// blitted into that area's live fog texture, and missing tiles are left as they are.
	/// </summary>
	public void LoadFogOfWar()
	{
		if (GameOptions.Self.debugFileSystem)
		{
			Debug.Log("MINIMAP -> LoadFogOfWar (start");
		}
		this.fogOfWar = true;
		try
		{
			string text = SavegameUtility.savegamePath + TorletraProfileSavegame.getName();
			if (!EvilFileSystem.Self.DirectoryExists(text, true))
			{
				if (GameOptions.Self.debugFileSystem)
				{
					Debug.Log("MINIMAP -> LoadFogOfWar (return 1)");
				}
				return;
			}
			if (GameOptions.Self.debugFileSystem)
			{
				Debug.Log("MINIMAP -> LoadFogOfWar (A)");
			}
			// flag ends up true when the version file is absent or its text differs from
			// GameOptions.fogOfWarVersion.
			bool flag = false;
			if (!EvilFileSystem.Self.FileExists(text + "/version", true))
			{
				flag = true;
			}
			if (GameOptions.Self.debugFileSystem)
			{
				Debug.Log("MINIMAP -> LoadFogOfWar (B)");
			}
			if (EvilFileSystem.Self.FileExists(text + "/version", true))
			{
				string text2 = EvilFileSystem.Self.ReadAllText(text + "/version", true);
				if (text2 != GameOptions.fogOfWarVersion)
				{
					flag = true;
				}
			}
			if (GameOptions.Self.debugFileSystem)
			{
				Debug.Log("MINIMAP -> LoadFogOfWar (C)");
			}
			if (flag)
			{
				EvilFileSystem.Self.DirectoryDelete(text, true, true);
				if (GameOptions.Self.debugFileSystem)
				{
					Debug.Log("MINIMAP -> LoadFogOfWar (return 2)");
				}
				return;
			}
			if (GameOptions.Self.debugFileSystem)
			{
				Debug.Log("MINIMAP -> LoadFogOfWar (D)");
			}
			MinimapArea minimapArea = this.areas[0];
			for (int i = 0; i < minimapArea.areaAsset.textures.GetLength(0); i++)
			{
				for (int j = 0; j < minimapArea.areaAsset.textures.GetLength(1); j++)
				{
					string text3 = string.Concat(new object[]
					{
						text,
						"/",
						BelsalorGameplay.Self.activeLevel.levelConfiguration.levelId,
						"_",
						i,
						"_",
						j,
						".png"
					});
					if (EvilFileSystem.Self.FileExists(text3, true))
					{
						byte[] data = EvilFileSystem.Self.ReadAllBytes(text3, true);
						// The 2x2 size is a placeholder, since LoadImage resizes the texture to
						// the PNG's dimensions.
						Texture2D texture2D = new Texture2D(2, 2);
						texture2D.LoadImage(data);
						texture2D.Apply();
						texture2D.filterMode = FilterMode.Point;
						Graphics.SetRenderTarget(minimapArea.areaAsset.fogOfWarTextures[i, j]);
						Graphics.Blit(texture2D, minimapArea.fogOfWars[i, j]);
						Graphics.SetRenderTarget(null);
					}
				}
			}
		}
		catch (EvilFileSystemGeneric.CorruptedMountPoint)
		{
			// Here the corrupted mount point shows a message and lack of disk space is ignored,
			// the reverse of SaveFogOfWar.
			EvilFileSystem.Self.CorruptedMountPointMessage();
		}
		catch (EvilFileSystemGeneric.NoSpaceOnDisk)
		{
		}
		if (GameOptions.Self.debugFileSystem)
		{
			Debug.Log("MINIMAP -> LoadFogOfWar (end)");
		}
	}

	/// <summary>
	/// Removes the fog texture from every tile of every area by property name. MinimapArea.create
	/// read each renderer's material, which instantiates it, so sharedMaterial here is that
	/// per-tile instance.
	/// </summary>
	public void ClearFogOfWar()
	{
		foreach (MinimapArea minimapArea in this.areas)
		{
			for (int i = 0; i < minimapArea.areaAsset.textures.GetLength(0); i++)
			{
				for (int j = 0; j < minimapArea.areaAsset.textures.GetLength(1); j++)
				{
					minimapArea.renderers[i, j].sharedMaterial.SetTexture("_FogOfWarTex", null);
				}
			}
		}
	}

	/// <summary>
	/// Byte channels convert to 0–1 floats, so 63 becomes about 0.25.
	/// </summary>
	private static readonly Color waterColor = new Color32(63, 107, 225, byte.MaxValue);

	private static readonly Color lavaColor = new Color32(byte.MaxValue, 61, 13, byte.MaxValue);

	private static readonly Color poisonColor = new Color32(0, 153, 30, byte.MaxValue);

	private static readonly Color mudColor = new Color32(157, 92, 52, byte.MaxValue);

	private static readonly Color caramelColor = new Color32(157, 92, 52, byte.MaxValue);

	private static readonly Color energonColor = new Color32(142, 59, 255, byte.MaxValue);

	/// <summary>
	/// Fully transparent and equal to Color.clear, so AreaAsset leaves pixels of this colour out of
	/// the shape whose perimeter becomes wall.
	/// </summary>
	private static readonly Color emptyColor = new Color32(0, 0, 0, 0);

	/// <summary>
	/// Used for any ground that getMapColor has no case for.
	/// </summary>
	private static Color bgColor = new Color(0.8f, 0.8f, 0.8f, 1f);

	/// <summary>
	/// Painted by AreaAsset on the perimeter of the pixels that are not transparent.
	/// </summary>
	private static Color wallColor = Color.black;

	private static Color doorColor = Color.yellow;

	private static Color doorBlinkColor = Color.green;

	public static int doorWidth = 6;

	/// <summary>
	/// World-to-minimap factor: one world unit, which is also one texture pixel, spans 0.1 minimap
	/// units, so a 2048-pixel tile is 204.8 units wide.
	/// </summary>
	public static float scale = 0.1f;

	/// <summary>
	/// Null until linkToGameGui, and Update returns early while it is null.
	/// </summary>
	private Camera camera;

	private GameObject[] playersIcons;

	private Material blitFogOfWarMaterial;

	private Texture2D fogOfWarBrush;

	private int texturePropertyId;

	private int fogTexturePropertyId;

	private int fogSamplePropertyId;

	private int colorPropertyId;

	public static Minimap Self;

	public static Shader shader;

	public static Texture2D[] doorTexture;

	public static Texture2D[] doorMechanismTexture;

	/// <summary>
	/// When set, GetArea returns it for any position.
	/// </summary>
	private MinimapArea mainArea;

	/// <summary>
	/// Set only by LoadFogOfWar, and gates SaveFogOfWar.
	/// </summary>
	private bool fogOfWar;

	private List<RoomBehaviour> rooms = new List<RoomBehaviour>();

	public List<DoorMechanism> doorMechanisms = new List<DoorMechanism>();

	/// <summary>
	/// Every MinimapArea adds itself here when it is created. Update and ClearFogOfWar walk all of
	/// them, while save and load use only index 0.
	/// </summary>
	public List<MinimapArea> areas = new List<MinimapArea>();

	/// <summary>
	/// Deduplicates doors shared between rooms in addRoom.
	/// </summary>
	private HashSet<DoorBehaviour> doors = new HashSet<DoorBehaviour>();

	/// <summary>
	/// Turns a rectangle of world cells into colour textures, one pixel per cell, split into tiles
	/// of at most 2048 pixels. It also makes matching all-black fog render textures that
	/// MinimapArea copies per instance.
	/// </summary>
	public class AreaAsset
	{
		/// <summary>
		/// Room position is truncated to integer cells.
		/// </summary>
		public AreaAsset(RoomBehaviour room) : this(new Tile3dBehaviour.Coord((int)room.transform.position.x, (int)room.transform.position.z), room.metadata.width, room.metadata.height)
		{
		}

		/// <summary>
		/// Tile counts round up. Width 5000 gives 3 columns, the last one 904 wide (5000 % 2048).
		/// Width 4096 gives 2 columns, and its zero remainder is reset to a full 2048 below.
		/// </summary>
		public AreaAsset(Tile3dBehaviour.Coord position, int width, int height)
		{
			this.areaOrigin = new Vector2((float)position.x, (float)position.y);
			this.width = width;
			this.height = height;
			int num = Mathf.CeilToInt((float)width / (float)Minimap.AreaAsset.maxTextureSize);
			int num2 = Mathf.CeilToInt((float)height / (float)Minimap.AreaAsset.maxTextureSize);
			if (this.textures != null)
			{
				for (int i = 0; i < num; i++)
				{
					for (int j = 0; j < num2; j++)
					{
						if (this.textures[i, j] != null)
						{
							UnityEngine.Object.Destroy(this.textures[i, j]);
						}
					}
				}
			}
			this.textures = new Texture2D[num, num2];
			this.fogOfWarTextures = new RenderTexture[num, num2];
			Texture2D[,] array = new Texture2D[num, num2];
			TilesShape tilesShape = new TilesShape();
			int num3 = width % Minimap.AreaAsset.maxTextureSize;
			int num4 = height % Minimap.AreaAsset.maxTextureSize;
			// Holds the last accepted height. Samples above 1.1 are replaced by it, it carries
			// across columns, and it starts at 0.
			float normalizedUnsmoothedHeight = 0f;
			for (int k = 0; k < width; k++)
			{
				int num5 = k / Minimap.AreaAsset.maxTextureSize;
				for (int l = 0; l < height; l++)
				{
					int num6 = l / Minimap.AreaAsset.maxTextureSize;
					Texture2D texture2D = this.textures[num5, num6];
					Texture2D texture2D2 = array[num5, num6];
					// Each tile is allocated the first time one of its pixels is visited. Because
					// every cell is visited, every tile exists after the loop.
					if (texture2D == null)
					{
						int num7 = Minimap.AreaAsset.maxTextureSize;
						int num8 = Minimap.AreaAsset.maxTextureSize;
						if (num5 == num - 1)
						{
							num7 = num3;
						}
						if (num6 == num2 - 1)
						{
							num8 = num4;
						}
						if (num7 == 0)
						{
							num7 = Minimap.AreaAsset.maxTextureSize;
						}
						if (num8 == 0)
						{
							num8 = Minimap.AreaAsset.maxTextureSize;
						}
						texture2D = new Texture2D(num7, num8);
						texture2D2 = new Texture2D(num7, num8);
						this.textures[num5, num6] = texture2D;
						array[num5, num6] = texture2D2;
					}
					texture2D.SetPixel(k % Minimap.AreaAsset.maxTextureSize, l % Minimap.AreaAsset.maxTextureSize, Color.clear);
					// Every fog pixel starts black. This companion texture becomes the initial fog
					// render texture below.
					texture2D2.SetPixel(k % Minimap.AreaAsset.maxTextureSize, l % Minimap.AreaAsset.maxTextureSize, Color.black);
					// Samples at cell centres, so k = 3 with origin x 40 queries x 43.5.
					SpatialPartitioner.GridPoint gp = SpatialPartitioner.queryGrid(this.areaOrigin.x + (float)k + 0.5f, this.areaOrigin.y + (float)l + 0.5f);
					float num9 = TileMap3dManager.Self.GetNormalizedUnsmoothedHeight(this.areaOrigin.x + (float)k + 0.5f, this.areaOrigin.y + (float)l + 0.5f);
					if (num9 > 1.1f)
					{
						num9 = normalizedUnsmoothedHeight;
					}
					normalizedUnsmoothedHeight = num9;
					Color color = Minimap.getMapColor(gp, num9);
					texture2D.SetPixel(k % Minimap.AreaAsset.maxTextureSize, l % Minimap.AreaAsset.maxTextureSize, color);
					// Only pixels that are not transparent join the shape, so empty ground never
					// gets a wall outline.
					if (color != Color.clear)
					{
						tilesShape.Add(new Tile3dBehaviour.Coord(k, l));
					}
				}
			}
			foreach (Tile3dBehaviour.Coord coord in tilesShape.Perimeter())
			{
				this.textures[coord.x / Minimap.AreaAsset.maxTextureSize, coord.y / Minimap.AreaAsset.maxTextureSize].SetPixel(coord.x % Minimap.AreaAsset.maxTextureSize, coord.y % Minimap.AreaAsset.maxTextureSize, Minimap.wallColor);
			}
			// Uploads the colour pixels, then copies each black fog texture into a point-filtered
			// render texture and destroys the CPU copy.
			for (int m = 0; m < num; m++)
			{
				for (int n = 0; n < num2; n++)
				{
					if (this.textures[m, n] != null)
					{
						this.textures[m, n].Apply();
						array[m, n].Apply();
						this.fogOfWarTextures[m, n] = new RenderTexture(array[m, n].width, array[m, n].height, 24);
						this.fogOfWarTextures[m, n].filterMode = FilterMode.Point;
						Graphics.Blit(array[m, n], this.fogOfWarTextures[m, n]);
						UnityEngine.Object.Destroy(array[m, n]);
					}
				}
			}
		}

		/// <summary>
		/// Subtracts the area origin and half a cell, then rounds. World x 43.7 with origin 40
		/// gives pixel 3. Mathf.RoundToInt sends halves to the even integer, so exact world x 43.0
		/// gives 2 while 44.0 gives 4.
		/// </summary>
		public Vector2Int getPixelCoordsFromGameWorldPosition(Vector3 gameWorldPosition)
		{
			int x = Mathf.RoundToInt(gameWorldPosition.x - this.areaOrigin.x - 0.5f);
			int y = Mathf.RoundToInt(gameWorldPosition.z - this.areaOrigin.y - 0.5f);
			return new Vector2Int(x, y);
		}

		/// <summary>
		/// Integer division by the tile size, so pixel (2100, 30) lies in tile (1, 0). Negative
		/// pixels divide toward zero and land in tile 0.
		/// </summary>
		public Vector2Int GetFogOfWarTexture(Vector2Int pixelCoordinates)
		{
			return new Vector2Int
			{
				x = pixelCoordinates[0] / Minimap.AreaAsset.maxTextureSize,
				y = pixelCoordinates[1] / Minimap.AreaAsset.maxTextureSize
			};
		}

		/// <summary>
		/// MinimapArea.create positions quads using a literal 2048, so the two values must match.
		/// </summary>
		public const int maxTextureSize = 2048;

		public Texture2D[,] textures;

		/// <summary>
		/// Fog templates shared by every MinimapArea built from this asset, since each area blits
		/// its own copy.
		/// </summary>
		public RenderTexture[,] fogOfWarTextures;

		public int width;

		public int height;

		private Texture2D cachedText;

		private int lastFrameCache;

		/// <summary>
		/// World x and z of the corner of pixel (0, 0).
		/// </summary>
		public Vector2 areaOrigin;
	}
}

/*
 * Builds a grid navigation mesh over the tile map by flood-filling outward from the ground under
 * the object. generate sizes the cell arrays from the tile map extents and seeds a stack of
 * ParsingPoint entries. parsingLoop pops each entry into scanPosition, which marks the cell, links
 * walkable neighbours in both directions and pushes further neighbours. Walkability comes from
 * physics casts: snapToGround and checkGround probe the ground, and checkWalkable splits each step
 * into five segments for _checkWalkable. On load, DeserializeFromSavegame restores the saved
 * arrays, and the root mesh's BakeNavmesh widens its bounds to absorb every mesh queued by merge.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using BelnoTec.Pathfind.NavMesh;
using UnityEngine;

public class Tilemap3dNavmesh : Navmesh
{
	/// <summary>
	/// Stack entry holding the cell to scan, the cell it was reached from, and whether the step
	/// from origin to key passed checkWalkable.
	/// </summary>
	[Serializable]
	private struct ParsingPoint
	{
		public Navmesh.Key key;

		public Navmesh.Key origin;

		public bool walkable;

		/// <summary>
		/// Equality compares only key, so two entries for the same cell are equal whatever their
		/// origin or walkable flag.
		/// </summary>
		public static bool operator ==(ParsingPoint c1, ParsingPoint c2)
		{
			return c1.key.x == c2.key.x && c1.key.z == c2.key.z;
		}

		public static bool operator !=(ParsingPoint c1, ParsingPoint c2)
		{
			return c1.key.x != c2.key.x || c1.key.z != c2.key.z;
		}

		public override bool Equals(object obj)
		{
			return this == (ParsingPoint)obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	private Thread bakeThread;

	private Navmesh.OnComplete onBakeComplete;

	/// <summary>
	/// Because this is a stack, the flood fill is depth-first: the neighbour pushed last is scanned
	/// next.
	/// </summary>
	private Stack<ParsingPoint> toParse = new Stack<ParsingPoint>();

	/// <summary>
	/// Full length of the downward ground probes. They start half of it (15 units) above the point,
	/// so ground is found within 15 units above or below.
	/// </summary>
	private float raycastLenght = 30f;

	/// <summary>
	/// Filled by merge and emptied at the end of BakeNavmesh, once the queued meshes are destroyed.
	/// </summary>
	private List<Tilemap3dNavmesh> navmeshToMerge = new List<Tilemap3dNavmesh>();

	public override void generate()
	{
		generating = true;
		GenerateStartEvent();
		layers = GameOptions.Self.characterMovementMask;
		Navmesh u = null;
		// Ground must lie within 50 units above or below the object; if the cast misses, Value
		// throws InvalidOperationException.
		Vector3 value = raycastPoint(transform.position + Vector3.up * 50f, transform.position + Vector3.down * 50f, ref u).Value;
		// Snaps to the unit grid and moves to the cell centre, then lifts the point 0.4 above the
		// hit so the later downward cast starts above the ground.
		Vector3 snapped = transform.position.SnapToGrid(1f, new Vector3(), null) + new Vector3(0.5f, 0f, 0.5f);
		snapped.y = value.y + 0.4f;
		transform.position = snapped;
		startTime = Time.time;
		clear();
		// Bounds are the tile map extents plus a five-cell margin, as keys relative to the
		// object's truncated position. For example, left 0, right 20 and x 10.5 give minX -15 and
		// maxX 15, so 31 columns. Top gives minZ and bottom gives maxZ.
		int num = 5;
		minX = TileMap3dManager.Self.extents.left - num - (int)transform.position.x;
		minZ = TileMap3dManager.Self.extents.top - num - (int)transform.position.z;
		maxX = TileMap3dManager.Self.extents.right + num - (int)transform.position.x;
		maxZ = TileMap3dManager.Self.extents.bottom + num - (int)transform.position.z;
		cells = new Navmesh.Cell[maxX - minX + 1, maxZ - minZ + 1];
		cellTags = new Grounds[cells.GetLength(0), cells.GetLength(1)];
		portals = new List<byte>[cells.GetLength(0), cells.GetLength(1)];
		dynamicLayer = new short[cells.GetLength(0), cells.GetLength(1)];
		Vector3 position = transform.position;
		Vector3? vector = raycastPoint(position, position - Vector3.up * 100f, ref u);
		Vector3 value2 = vector.Value;
		Navmesh.Key key = getKey(value2);
		// The seed uses itself as origin with walkable false, so its first scan makes no links.
		parse(key.x, key.z, key, false);
		parsingLoop();
		GenerateStopEvent();
	}

	public List<Navmesh.Key> GetCell(Navmesh.Key k)
	{
		try
		{
			// scanPosition relies on a null result meaning the cell has not been scanned yet. Any
			// exception from GetCells, such as for a key outside the grid, also becomes null.
			return GetCells((int)k.x, (int)k.z);
		}
		catch
		{
			return null;
		}
	}

	public short GetDynamicCell(Navmesh.Key k)
	{
		try
		{
			return dynamicLayer[(int)k.x - minX, (int)k.z - minZ];
		}
		catch
		{
			return 0;
		}
	}

	public override Navmesh.Key findNearestKey(Vector3 pos, int[] range3D, out float nearestFoundRange, PathFinder pathFinder = null, Vector3? backupPos = default(Vector3?))
	{
		// nearestFoundRange stays int.MaxValue when neither pos nor backupPos lands on a cell, but
		// the key of pos is still returned.
		nearestFoundRange = int.MaxValue;
		Navmesh.Key key = getKey(pos);
		List<Navmesh.Key> cell = GetCell(key);
		if (cell != null)
		{
			nearestFoundRange = 0f;
			return key;
		}
		if (backupPos != null)
		{
			Navmesh.Key key2 = getKey(backupPos.Value);
			cell = GetCell(key2);
			if (cell != null)
			{
				nearestFoundRange = 0f;
				return key2;
			}
		}
		return getKey(pos);
	}

	protected override void parsingLoop()
	{
		int num = 0;
		// scanPosition pushes neighbours while this loop runs, so one call processes the whole
		// reachable region.
		while (toParse.Count > 0)
		{
			num++;
			ParsingPoint parsingPoint = toParse.Pop();
			scanPosition(parsingPoint.key.x, parsingPoint.key.z, parsingPoint.origin, parsingPoint.walkable);
		}
		// The completion block runs only for a call that finds the stack already empty; a call
		// that popped any point leaves generating set.
		if (num == 0)
		{
			generating = false;
			Debug.Log("completed in " + (Time.time - startTime));
			meshRenderer.enable();
		}
	}

	public Vector3 snapToGround(Vector3 p)
	{
		Vector3 result = p;
		Ray ray = new Ray(p + Vector3.up * raycastLenght * 0.5f, Vector3.down);
		RaycastHit raycastHit;
		// Sphere cast of radius 0.25 running downward from 15 units above p; on a miss, p is
		// returned with its height unchanged.
		if (Physics.SphereCast(ray, 0.25f, out raycastHit, raycastLenght, layers))
		{
			result.y = raycastHit.point.y;
		}
		return result;
	}

	public bool checkGround(Navmesh.Key k)
	{
		Vector3 pos = getPos(k.x, k.z);
		pos = snapToGround(pos);
		Ray ray = new Ray(pos + Vector3.up * raycastLenght * 0.5f, Vector3.down);
		RaycastHit raycastHit;
		// A miss, or a hit on a collider tagged Unwalkable, counts as no ground, and scanPosition
		// then never pushes that neighbour.
		if (Physics.Raycast(ray, out raycastHit, raycastLenght, layers))
		{
			if (raycastHit.collider.gameObject.CompareTag("Unwalkable"))
			{
				return false;
			}
			return true;
		}
		return false;
	}

	private void parse(int x, int z, Navmesh.Key origin, bool walkable)
	{
		// Keys outside the cell array are dropped here, so the fill never leaves the bounds set in
		// generate.
		if (x - minX < 0 || x - minX >= cells.GetLength(0))
		{
			return;
		}
		if (z - minZ < 0 || z - minZ >= cells.GetLength(1))
		{
			return;
		}
		ParsingPoint item = default(ParsingPoint);
		item = new ParsingPoint();
		item.key.x = (short)x;
		item.key.z = (short)z;
		item.origin = origin;
		item.walkable = walkable;
		toParse.Push(item);
	}

	private bool scanPosition(int x, int z, Navmesh.Key origin, bool walkable)
	{
		Navmesh.Key key = default(Navmesh.Key);
		key.x = (short)x;
		key.z = (short)z;
		// The cell was already scanned: only the missing links between it and origin are added,
		// each end once, and its neighbours are not pushed again.
		List<Navmesh.Key> cell = GetCell(key);
		if (cell != null)
		{
			List<Navmesh.Key> cell2 = GetCell(origin);
			if (walkable && origin != key && cell2 != null)
			{
				if (!cell.Contains(origin))
				{
					AddCells((int)key.x, (int)key.z, origin);
				}
				if (!cell2.Contains(key))
				{
					AddCells((int)origin.x, (int)origin.z, key);
				}
			}
			return true;
		}
		Vector3 vector = snapToGround(getPos(x, z));
		// Passing the same point twice tests only whether that position can be stood on. A failing
		// cell still gets an empty Cell, which marks it as scanned, and its neighbours are still
		// pushed below.
		if (!checkWalkable(vector, vector))
		{
			if (GetCell(key) == null)
			{
				cells[(int)key.x - minX, (int)key.z - minZ] = new Navmesh.Cell();
			}
		}
		else
		{
			// Links are recorded at both ends, key to origin and origin to key, and only when the
			// step from origin was walkable.
			cells[(int)key.x - minX, (int)key.z - minZ] = new Navmesh.Cell();
			if (walkable && origin != key && GetCell(origin) != null)
			{
				AddCells((int)key.x, (int)key.z, origin);
			}
			List<Navmesh.Key> cell3 = GetCell(origin);
			if (walkable && cell3 != null)
			{
				AddCells((int)origin.x, (int)origin.z, key);
			}

			// The last tile here whose ground type is neither 0 nor Empty wins; with no such tile
			// the cell keeps Empty.
			Grounds grounds = Grounds.Empty;
			List<TileMap3dManager.Tile> tiles = TileMap3dManager.Self.GetTiles(Mathf.FloorToInt(vector.x), Mathf.FloorToInt(vector.z));

			if (tiles != null)
			{
				foreach (TileMap3dManager.Tile tile in tiles)
				{
					if (tile.groundType != 0 && tile.groundType != Grounds.Empty)
					{
						grounds = tile.groundType;
					}
				}
			}
			
			cellTags[(int)key.x - minX, (int)key.z - minZ] = grounds;
		}
		// Four straight neighbours, then four diagonal ones. Each is pushed only where checkGround
		// finds ground, and carries whether the step from this cell to it is walkable.
		Vector2[] array = new Vector2[8]
		{
			new Vector2(1f, 0f),
			new Vector2(0f, 1f),
			new Vector2(-1f, 0f),
			new Vector2(0f, -1f),
			new Vector2(1f, 1f),
			new Vector2(-1f, 1f),
			new Vector2(-1f, -1f),
			new Vector2(1f, -1f)
		};
		Vector2[] array2 = array;
		foreach (Vector2 vector2 in array2)
		{
			Navmesh.Key key2 = new Navmesh.Key(x + (int)vector2.x, z + (int)vector2.y);
			bool walkable2 = checkWalkable(vector, snapToGround(getPos((int)key2.x, (int)key2.z)));
			if (checkGround(key2))
			{
				parse(x + (int)vector2.x, z + (int)vector2.y, key, walkable2);
			}
		}
		return true;
	}

	public override Vector3 getPos(Navmesh.Key k)
	{
		return snapToGround(getPos(k.x, k.z));
	}

	public bool checkWalkable(Vector3 origin, Vector3 destination)
	{
		// Both ends are moved to their cell centres on the ground, then swapped so that origin is
		// the lower one.
		origin = getPos(getKey(origin));
		destination = getPos(getKey(destination));
		if (origin.y > destination.y)
		{
			Vector3 vector = origin;
			origin = destination;
			destination = vector;
		}
		if (Mathf.Abs(origin.y - destination.y) > 1f)
		{
			return false;
		}
		// The step is cut into five equal segments, each checked by _checkWalkable; a rise of 0.5,
		// for example, gives segments of about 0.1 each before re-snapping.
		int num = 5;
		for (int i = 0; i < num; i++)
		{
			float t = (float)i / (float)num;
			float t2 = (float)(i + 1) / (float)num;
			Vector3 origin2 = Vector3.Lerp(origin, destination, t);
			Vector3 destination2 = Vector3.Lerp(origin, destination, t2);
			if (!_checkWalkable(origin2, destination2))
			{
				return false;
			}
		}
		return true;
	}

	public bool _checkWalkable(Vector3 origin, Vector3 destination)
	{
		origin = snapToGround(origin);
		destination = snapToGround(destination);
		// The height change of one segment must stay below the sine of maxWalkAngle, taken in
		// degrees; with 45 degrees the limit is about 0.707, so a 0.1 rise passes. Both ends and
		// the path between them must then pass the CharacterController checks, using half a cell
		// size.
		if (Mathf.Abs(destination.y - origin.y) >= Mathf.Sin(GameOptions.Self.maxWalkAngle * 0.017453292f))
		{
			return false;
		}
		return CharacterController.checkPosition(origin, cellSize * 0.5f) && CharacterController.checkPosition(destination, cellSize * 0.5f) && CharacterController.checkPosCollisions(destination, origin, cellSize * 0.5f);
	}
	
	public override Vector3? raycastPoint(Vector3 origin, Vector3 destination, ref Navmesh @unmanaged)
	{
		// The out navmesh is always cleared. The result is the first hit of a 0.25-radius sphere
		// swept along the segment, or null when nothing in layers is hit.
		@unmanaged = null;
		Vector3 vector = destination - origin;
		Ray ray = new Ray(origin, vector.normalized);
		RaycastHit raycastHit;
		if (Physics.SphereCast(ray, 0.25f, out raycastHit, vector.magnitude, layers))
		{
			return raycastHit.point;
		}
		return null;
	}

	public override void merge(Navmesh other)
	{
		// Only records the other mesh's current position as its bake position and queues it;
		// BakeNavmesh performs the merge. The cast throws InvalidCastException if other is not a
		// Tilemap3dNavmesh.
		other.bakePosition = other.transform.position;
		navmeshToMerge.Add((Tilemap3dNavmesh)other);
	}

	private void getBytesFromProperties(SavedataProperties properties, string key, out byte[] bytes)
	{
		bytes = null;
		// String entries are Base64 text, and null or empty text gives null; any other entry type
		// is read as raw byte data.
		if (properties.getType(key) == SavedataPropertyType.String)
		{
			string @string = properties.getString(key, null);
			if (!@string.IsNullOrEmpty())
			{
				bytes = Convert.FromBase64String(@string);
			}
		}
		else
		{
			bytes = properties.getByteData(key);
		}
	}

	public void DeserializeFromSavegame()
	{
		byte[] bytes = null;
		// The saved data is consumed once: clearing the field first makes a second call return
		// without touching the arrays.
		SavedataProperties savedataProperties = loadedSavedata;
		loadedSavedata = null;
		if (savedataProperties == null)
		{
			return;
		}
		getBytesFromProperties(savedataProperties, "Navmesh.cells", out bytes);
		// Without saved cell bytes, cells keeps its current array; a failed read leaves an empty 0
		// by 0 array.
		if (bytes != null)
		{
			MemoryStream memoryStream = new MemoryStream(bytes);
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Binder = new VersionDeserializationBinder();
			Navmesh.Cell[,] array = null;
			try
			{
				array = (Navmesh.Cell[,])binaryFormatter.Deserialize(memoryStream);
			}
			catch (Exception)
			{
				Debug.LogWarning("Navmesh Cells Failed to Deserialize on room, CATCHING");
				array = new Navmesh.Cell[0, 0];
			}
			cells = array;
		}
		getBytesFromProperties(savedataProperties, "Navmesh.cellTags", out bytes);
		if (bytes != null)
		{
			MemoryStream memoryStream2 = new MemoryStream(bytes);
			BinaryFormatter binaryFormatter2 = new BinaryFormatter();
			binaryFormatter2.Binder = new VersionDeserializationBinder();
			try
			{
				cellTags = (Grounds[,])binaryFormatter2.Deserialize(memoryStream2);
			}
			catch
			{
				Debug.LogWarning("Navmesh CellTags Failed to Deserialize on room, CATCHING");
				// When the tag or portal data is missing or unreadable, that array falls back to
				// an empty one the size of cells, keeping indexing consistent.
				cellTags = new Grounds[cells.GetLength(0), cells.GetLength(1)];
			}
		}
		else
		{
			cellTags = new Grounds[cells.GetLength(0), cells.GetLength(1)];
		}
		getBytesFromProperties(savedataProperties, "Navmesh.portals", out bytes);
		if (bytes != null)
		{
			MemoryStream memoryStream3 = new MemoryStream(bytes);
			BinaryFormatter binaryFormatter3 = new BinaryFormatter();
			binaryFormatter3.Binder = new VersionDeserializationBinder();
			try
			{
				portals = (List<byte>[,])binaryFormatter3.Deserialize(memoryStream3);
			}
			catch
			{
				Debug.LogWarning("Navmesh Portals Failed to Deserialize on room, CATCHING");
				portals = new List<byte>[cells.GetLength(0), cells.GetLength(1)];
			}
		}
		else
		{
			portals = new List<byte>[cells.GetLength(0), cells.GetLength(1)];
		}
	}
	
	public override void OnLoadComplete(Navmesh.OnComplete onComplete = null)
	{
		onBakeComplete = onComplete;
		bakePosition = transform.position;
		// Every mesh stores its callback and bake position, but only the root mesh bakes; the
		// others wait to be absorbed through merge.
		if (this != Navmesh.rootNavmesh)
		{
			return;
		}
		BakeNavmesh();
	}

	private void BakeNavmesh()
	{
		// The bounds before widening are kept, because the copy below still indexes the old arrays
		// by them.
		Navmesh.Key key = new Navmesh.Key((short)minX, (short)minZ);
		Navmesh.Key key2 = new Navmesh.Key((short)maxX, (short)maxZ);
		DeserializeFromSavegame();
		foreach (Tilemap3dNavmesh item in navmeshToMerge)
		{
			item.DeserializeFromSavegame();
			// Bounds grow to cover both meshes in world space, measured from this mesh's bake
			// position, with minimums floored and maximums ceiled. For example, minX -15 at x 10.5
			// (world -4.5) and another mesh's minX -10 at x 0.5 (world -9.5) give -9.5 - 10.5 =
			// -20.
			Navmesh.Key key3 = new Navmesh.Key(Mathf.FloorToInt(Mathf.Min((float)minX + bakePosition.x, (float)item.minX + item.bakePosition.x) - bakePosition.x), Mathf.FloorToInt(Mathf.Min((float)minZ + bakePosition.z, (float)item.minZ + item.bakePosition.z) - bakePosition.z));
			Navmesh.Key key4 = new Navmesh.Key(Mathf.CeilToInt(Mathf.Max((float)maxX + bakePosition.x, (float)item.maxX + item.bakePosition.x) - bakePosition.x), Mathf.CeilToInt(Mathf.Max((float)maxZ + bakePosition.z, (float)item.maxZ + item.bakePosition.z) - bakePosition.z));
			minX = key3.x;
			minZ = key3.z;
			maxX = key4.x;
			maxZ = key4.z;
		}
		Navmesh.Cell[,] array = new Navmesh.Cell[maxX - minX + 1, maxZ - minZ + 1];
		Grounds[,] array2 = new Grounds[array.GetLength(0), array.GetLength(1)];
		List<byte>[,] array3 = new List<byte>[array.GetLength(0), array.GetLength(1)];
		// Skipped when cells is empty, as after a failed read. Otherwise each old cell is copied,
		// rebuilt from its data, into the wider arrays at the same key.
		if (cells.GetLength(0) > 0)
		{
			for (int i = key.x; i <= key2.x; i++)
			{
				for (int j = key.z; j <= key2.z; j++)
				{
					if (cells[i - (int)key.x, j - (int)key.z] != null)
					{
						Navmesh.Cell cell = new Navmesh.Cell(cells[i - (int)key.x, j - (int)key.z].data);
						array[i - minX, j - minZ] = cell;
					}
					array2[i - minX, j - minZ] = cellTags[i - (int)key.x, j - (int)key.z];
					array3[i - minX, j - minZ] = portals[i - (int)key.x, j - (int)key.z];
				}
			}
		}
		cells = array;
		cellTags = array2;
		portals = array3;
		int num = 0;
		foreach (Tilemap3dNavmesh item2 in navmeshToMerge)
		{
			for (int k = item2.minX; k < item2.maxX; k++)
			{
				for (int l = item2.minZ; l < item2.maxZ; l++)
				{
					// Only non-empty cells of a merged mesh are carried over, mapped through its
					// getBakePos and this mesh's getBakeKey. They fill empty target cells only,
					// copying data and tag but no portals, so existing cells win where meshes
					// overlap.
					if (item2.cells[k - item2.minX, l - item2.minZ] == null || item2.cells[k - item2.minX, l - item2.minZ].Count == 0)
					{
						continue;
					}
					Navmesh.Key key5 = new Navmesh.Key(k, l);
					Navmesh.Key bakeKey = getBakeKey(item2.getBakePos(key5));
					if (cells[bakeKey.x - minX, bakeKey.z - minZ] == null || cells[bakeKey.x - minX, bakeKey.z - minZ].Count == 0)
					{
						if (item2.cells[key5.x - item2.minX, key5.z - item2.minZ].Count > 0)
						{
							byte b = item2.cells[key5.x - item2.minX, key5.z - item2.minZ].data;
							cells[bakeKey.x - minX, bakeKey.z - minZ] = new Navmesh.Cell(b);
							cellTags[bakeKey.x - minX, bakeKey.z - minZ] = item2.cellTags[key5.x - item2.minX, key5.z - item2.minZ];
						}
					}
				}
			}
			num++;
		}
		dynamicLayer = new short[cells.GetLength(0), cells.GetLength(1)];
        // Destroying the merged meshes and invoking the callback are queued to
        // UnityMainThreadDispatcher so they run on Unity's main thread, after the arrays have been
        // replaced.
        UnityMainThreadDispatcher.Instance().Enqueue(delegate
        {
                foreach (Tilemap3dNavmesh item3 in navmeshToMerge)
                {
                    Destroy(item3.gameObject);
                }
                navmeshToMerge.Clear();
                if (onBakeComplete != null)
                {
                    onBakeComplete();
                }
            }
        );
	}
}

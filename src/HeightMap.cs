/*
 * Keeps a walk-height grid for a world rectangle at pixelsPerUnit samples per unit, built by
 * downward sphere casts, merged from other maps, or loaded from bytes. Movable objects add extra
 * height through a sparse offset map, and a 3x3 average of terrain plus offsets forms the smoothed
 * grid that GetHeight samples bilinearly. rect is in world units on x and z; RectInt arguments to
 * Scan and the smoothing methods are in sample units (world times pixelsPerUnit), and array
 * indices are those minus rect's origin times pixelsPerUnit. Smoothing can run on a worker thread,
 * signalled by ready and the static onHeightMapReady event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BelnoTec.Pathfind.NavMesh;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Threading;

public class HeightMap
{
	/// <summary>
	/// World-unit extent on x (rect.x) and z (rect.y); the grids are rect.width*pixelsPerUnit by
	/// rect.height*pixelsPerUnit.
	/// </summary>
	public RectInt rect;
	public static int pixelsPerUnit = 8;

	List<DynamicObject> dynamicObjects = new List<DynamicObject>();
	/// <summary>
	/// Raw scanned heights; a sample with no hit holds heightToScan.
	/// </summary>
	float[,] heightMap;
	float[,] smoothedHeightMap;
	/// <summary>
	/// Height added above the terrain by dynamic objects, in chunks of 40 samples (5 units), zero
	/// where no object stands.
	/// </summary>
	ChunkMatrix<float> dynamicObjectsMap;
	Texture2D debugTexture;
	GameObject debugObject;

	public bool ready { get { return _ready; } }

	bool _ready;

	public HeightMap()
	{
	}

	/// <summary>
	/// Merges several maps into one covering their bounding rectangle.
	/// </summary>
	public HeightMap(HeightMap[] heightMaps, bool asyncSmooth)
	{
		if (asyncSmooth)
			this._ready = false;

		if (heightMaps.Length == 0)
			return;
		//calculate amount of x needed

		int xMin = heightMaps[0].rect.x;
		int xMax = heightMaps[0].rect.max.x;
		int zMin = heightMaps[0].rect.y;
		int zMax = heightMaps[0].rect.max.y;
		for (int i = 1; i < heightMaps.Length; i++)
		{
			xMin = Mathf.Min(xMin, heightMaps[i].rect.x);
			zMin = Mathf.Min(zMin, heightMaps[i].rect.y);
			xMax = Mathf.Max(xMax, heightMaps[i].rect.xMax);
			zMax = Mathf.Max(zMax, heightMaps[i].rect.yMax);
		}

		// Example: maps spanning x 0 to 10 and 5 to 20 give rect x 0, width 20, so 160 samples
		// across.
		this.rect = new RectInt(xMin, zMin, xMax - xMin, zMax - zMin);

		this.heightMap = new float[rect.width * pixelsPerUnit, rect.height * pixelsPerUnit];
		this.smoothedHeightMap = new float[this.heightMap.GetLength(0), this.heightMap.GetLength(1)];
		this.dynamicObjectsMap = new ChunkMatrix<float>(heightMap.GetLength(0), heightMap.GetLength(1), pixelsPerUnit * 5, 0);

		// The loop variable shadows the field, so this.heightMap is the target and heightMap the
		// source. Later maps overwrite earlier ones where they overlap, except samples equal to
		// heightToScan, which keep the earlier value; cells no input covers stay 0.
		foreach (var heightMap in heightMaps)
		{
			int x = heightMap.rect.x - rect.x;
			int z = heightMap.rect.y - rect.y;

			for (int j = 0; j < heightMap.rect.width * pixelsPerUnit; j++)
			{
				for (int i = 0; i < heightMap.rect.height * pixelsPerUnit; i++)
				{
					var value = heightMap.heightMap[j, i];
					if (value == heightToScan)
						continue;
					this.heightMap[x * pixelsPerUnit + j, z * pixelsPerUnit + i] = value;
				}
			}
		}
	

		// Smooths the whole merged area, on a worker thread when asyncSmooth is set.
		UpdateSmoothedHeightMap(new RectInt(rect.x * pixelsPerUnit, rect.y * pixelsPerUnit, rect.width * pixelsPerUnit, rect.height * pixelsPerUnit), asyncSmooth);
	}

	public HeightMap(TileMap3dManager tilemap)
	{
		// Extents are inclusive, hence the +1: left 2 and right 5 give width 4. Only rect is set
		// here; the grids are created by Generate.
		var tilemapRect = new RectInt(tilemap.extents.left, tilemap.extents.top, tilemap.extents.right - tilemap.extents.left + 1, tilemap.extents.bottom - tilemap.extents.top + 1);
		tilemapRect.x += (int)tilemap.transform.position.x;
		tilemapRect.y += (int)tilemap.transform.position.z;


		rect = tilemapRect;
	}

	public HeightMap(byte[] data, Vector3 position, bool generateSmoothHeightmap = true)
	{
		var savedata = new Savedata(data);

		heightMap = savedata.heightmap;
		// Without smoothing, smoothedHeightMap stays null and GetHeight returns 0.
		if(generateSmoothHeightmap)
		smoothedHeightMap = new float[heightMap.GetLength(0), heightMap.GetLength(1)];
		dynamicObjectsMap = new ChunkMatrix<float>(heightMap.GetLength(0), heightMap.GetLength(1), pixelsPerUnit * 5, 0);
		rect = new RectInt(savedata.x, savedata.y, savedata.width, savedata.height);
		// Stored x and y are shifted by the given position, truncated to whole units.
		rect.x += (int)position.x;
		rect.y += (int)position.z;
		if(generateSmoothHeightmap)
			UpdateSmoothedHeightMap(new RectInt(rect.x * pixelsPerUnit, rect.y * pixelsPerUnit, rect.width * pixelsPerUnit, rect.height * pixelsPerUnit), false);
	}

	public byte[] GetData()
	{
		var savedata = new Savedata();
		savedata.heightmap = heightMap;
		savedata.x = rect.x;
		savedata.y = rect.y;
		savedata.width = rect.width;
		savedata.height = rect.height;

		MemoryStream fs = new MemoryStream();
		BinaryFormatter bf = new BinaryFormatter();

		// The byte[] constructor reads these bytes back and adds its position argument to x and y.
		bf.Serialize(fs, savedata);
		return fs.ToArray();
	}

	[Serializable]
	struct Savedata
	{
		public float[,] heightmap;
		public int x;
		public int y;
		public int width;
		public int height;

		public Savedata(byte[] data)
		{
			MemoryStream ms = new MemoryStream(data);

			BinaryFormatter formatter = new BinaryFormatter();
			// Deserialization only resolves the two types the binder allows; anything else throws
			// SerializationException.
			formatter.Binder = new SavedataBinder();
			var d = (Savedata)formatter.Deserialize(ms);

			heightmap = d.heightmap;
			x = d.x;
			y = d.y;
			width = d.width;
			height = d.height;
		}

	}

	sealed class SavedataBinder : SerializationBinder
	{
		/// <summary>
		/// Matches on full type name only; assemblyName is ignored.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(Savedata).FullName)
				return typeof(Savedata);
			if (typeName == typeof(float[,]).FullName)
				return typeof(float[,]);
			throw new SerializationException("Unexpected type in heightmap data: " + typeName);
		}
	}

	/// <summary>
	/// The rect is in world units and becomes whole samples inside DynamicObject. An object
	/// reaching past the map's sample extents is rejected with null; an accepted one changes
	/// heights only after SetHeight or Refresh.
	/// </summary>
	public DynamicObject AddDynamicObject(Rect rect)
	{
		var obj = new DynamicObject(this, rect);

		if (obj.rect.min.x < this.rect.x * pixelsPerUnit || obj.rect.min.y < this.rect.y * pixelsPerUnit || obj.rect.max.x > this.rect.max.x * pixelsPerUnit || obj.rect.max.y > this.rect.max.y * pixelsPerUnit)
		{
			return null;
		}
		dynamicObjects.Add(obj);
		return obj;
	}

	/// <summary>
	/// Uses RectInt's exclusive xMax and yMax with strict tests, so rectangles that merely touch
	/// also count: a at x 0 width 8 and b at x 8 overlap because 8 &gt; 8 is false.
	/// </summary>
	bool Overlaps(RectInt a, RectInt b)
	{
		// Check if rect b is left or right of a
		if (b.xMax < a.xMin || b.xMin > a.xMax)
			return false;

		// Check if rect b is above or below a
		if (b.yMax < a.yMin || b.yMin > a.yMax)
			return false;

		return true;
	}

	/// <summary>
	/// Zeroes the object's cells, then writes overlapping objects again; the smoothed map is
	/// redone for each affected area.
	/// </summary>
	public void ClearDynamicMap(DynamicObject obj)
	{
		// Removed first so the overlap pass below does not write it back.
		dynamicObjects.Remove(obj);
		int startX = obj.rect.x - this.rect.x * pixelsPerUnit;
		int startZ = obj.rect.y - this.rect.y * pixelsPerUnit;
		for (int x = startX; x < startX + obj.rect.width; x++)
		{
			for (int z = startZ; z < startZ + obj.rect.height; z++)
			{
				dynamicObjectsMap[x, z] = 0f;
			}
		}
		// Zeroing may have erased cells that overlapping objects also raised; each of them is
		// written again, and each such call smooths its own area.
		foreach (var overlapObj in dynamicObjects)
		{
			if (Overlaps(obj.rect, overlapObj.rect))
				RefreshDynamicHeight(overlapObj);
		}
		UpdateSmoothedHeightMap(obj.rect, false);
	}

	/// <summary>
	/// Writes the object's absolute top height as an offset above terrain into its cells, then
	/// reapplies overlapping objects so each cell keeps the highest top among them, and smooths the
	/// bounding box of all touched rects once.
	/// </summary>
	public void RefreshDynamicHeight(DynamicObject obj)
	{
		RectInt totalRect = obj.rect;

		int startX = obj.rect.x - this.rect.x * pixelsPerUnit;
		int startZ = obj.rect.y - this.rect.y * pixelsPerUnit;
		for (int x = startX; x < startX + obj.rect.width; x++)
		{
			for (int z = startZ; z < startZ + obj.rect.height; z++)
			{
				var current = dynamicObjectsMap[x, z];
				var terrainHeight = heightMap[x, z];
				// Overwrites whatever was there, including a taller overlapping object's offset,
				// which the loop below restores. Terrain 1 and height 3 store 2; terrain above the
				// object stores 0.
				dynamicObjectsMap[x, z] = Mathf.Max(0, obj.height - terrainHeight);
			}
		}


		foreach (var overlapObj in dynamicObjects)
		{
			if (overlapObj == obj)
				continue;

			if (Overlaps(obj.rect, overlapObj.rect))
			{
				//expand total rect
				Rect expand = Rect.MinMaxRect(Mathf.Min(overlapObj.rect.min.x, totalRect.min.x), Mathf.Min(overlapObj.rect.min.y, totalRect.min.y), Mathf.Max(overlapObj.rect.max.x, totalRect.max.x), Math.Max(overlapObj.rect.max.y, totalRect.max.y));
				// Truncating back to int keeps the values, since all inputs are whole sample
				// coordinates.
				totalRect = new RectInt((int)expand.x, (int)expand.y, (int)expand.width, (int)expand.height);

				startX = overlapObj.rect.x - this.rect.x * pixelsPerUnit;
				startZ = overlapObj.rect.y - this.rect.y * pixelsPerUnit;
				for (int x = startX; x < startX + overlapObj.rect.width; x++)
				{
					for (int z = startZ; z < startZ + overlapObj.rect.height; z++)
					{
						var current = dynamicObjectsMap[x, z];
						var terrainHeight = heightMap[x, z];

						// Raise only: continuing the example, an overlapping object of height 4
						// sees 1 + 2 < 4 and stores 3, while one of height 2.5 leaves 2.
						if ((terrainHeight + current) < overlapObj.height)
						{
							dynamicObjectsMap[x, z] = overlapObj.height - terrainHeight;
						}
					}
				}
			}
		}
		UpdateSmoothedHeightMap(totalRect, false);
	}

	public void Generate()
	{
		Generate(this.rect);
	}

	/// <summary>
	/// Reallocates all grids, which resets every dynamic offset to zero while the dynamicObjects
	/// list is kept, then scans the whole area with the steep-area pass.
	/// </summary>
	void Generate(RectInt rect)
	{
		this.heightMap = new float[rect.width * pixelsPerUnit, rect.height * pixelsPerUnit];
		this.smoothedHeightMap = new float[this.heightMap.GetLength(0), this.heightMap.GetLength(1)];
		this.dynamicObjectsMap = new ChunkMatrix<float>(heightMap.GetLength(0), heightMap.GetLength(1), pixelsPerUnit * 5, 0);
		this.rect = rect;
		ScanWorldRect(rect, true);
	}

	public void ScanWorldRect(RectInt rect, bool fixSmallAreas = false)
	{
		Scan(new RectInt(rect.x * pixelsPerUnit, rect.y * pixelsPerUnit, rect.width * pixelsPerUnit, rect.height * pixelsPerUnit), fixSmallAreas);
	}

	public void Scan(Bounds b, bool fixSmallAreas = false)
	{
		// Pads one sample on every side: min x 1.3 with size 2 gives start floor(10.4) - 1 = 9 and
		// width 16 + 2 = 18.
		Scan(new RectInt(Mathf.FloorToInt(b.min.x * pixelsPerUnit) - 1, Mathf.FloorToInt(b.min.z * pixelsPerUnit) - 1, Mathf.CeilToInt(b.size.x * pixelsPerUnit) + 2, Mathf.CeilToInt(b.size.z * pixelsPerUnit) + 2), fixSmallAreas);
	}

	/// <summary>
	/// rect is in sample units and may extend past the map; out-of-range columns and rows are
	/// skipped. Navmesh start and stop events bracket the whole scan.
	/// </summary>
	public void Scan(RectInt rect, bool fixSmallAreas = false)
	{
		int startX = rect.x - this.rect.x * pixelsPerUnit;
		int startZ = rect.y - this.rect.y * pixelsPerUnit;


		if(Navmesh.rootNavmesh != null)
			Navmesh.rootNavmesh.GenerateStartEvent();

		int w = rect.width;
		int h = rect.height;

		int heightMapWidth = this.heightMap.GetLength(0);
		int heightMapHeight = this.heightMap.GetLength(1);
		for (int i = 0; i < w; i++)
		{
			int tx = i + startX;

			if (tx < 0)
				continue;

			// Indices only grow, so once past the end every later column is out too.
			if (tx >= heightMapWidth)
				break;

			for (int j = 0; j < h; j++)
			{
				int tz = j + startZ;

				if (tz < 0)
					continue;

				if (tz >= heightMapHeight)
					break;

				// The sample's world position: rect.x 16 and i 3 give x = 2 + 0.375 = 2.375. Casts
				// start at heightToScan and reach 60 units down, so hits lie roughly between 30
				// and -30.
				var start = new Vector3((float)rect.x / pixelsPerUnit + (float)i / pixelsPerUnit, heightToScan, (float)rect.y / pixelsPerUnit + (float)j / pixelsPerUnit);

				RaycastHit hit;

				if (Physics.SphereCast(start, 0.01f, Vector3.down, out hit, 60, GameOptions.Self.characterMovementMask, QueryTriggerInteraction.Ignore))
				{
					heightMap[tx, tz] = hit.point.y;
				}
				else{
					// A miss stores heightToScan, the same value the merge constructor skips and
					// GetHeight returns out of range.
					heightMap[tx, tz] = heightToScan;
				}
			}
		}

		if (fixSmallAreas)
		{
			var width = heightMap.GetLength(0);
			var height = heightMap.GetLength(1);

			// Runs once; the gradient passes read the smoothed grid just refreshed for the scanned
			// area.
			for (int i = 0; i < 1; i++)
			{
				_UpdateSmoothedHeightMap(new RectInt(rect.x, rect.y, w, h));


				//smooth the heightmap for 1 iteration to filter the non walkable areas
				var gradientMap = new Vector3[width, height];

				var pixelSizeX = 1f / pixelsPerUnit;
				var pixelSizeY = 1f / pixelsPerUnit;

				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						var value = smoothedHeightMap[x, y];

						if (x > 0)
						{
							var prev = smoothedHeightMap[x - 1, y];
							var dif = Mathf.Abs(value - prev);

							// Slope between neighbouring samples 1/8 unit apart: a rise of 0.125
							// is atan(1) = 45 degrees. Cells steeper than maxWalkAngle - 20 get a
							// direction pointing downhill along x.
							var angle = Mathf.Atan(dif / (pixelSizeX * 1)) * Mathf.Rad2Deg;

							if (Mathf.Abs(angle) > GameOptions.Self.maxWalkAngle - 20)
							{
								if (value < prev)
									gradientMap[x, y] = Vector3.right;
								else
									gradientMap[x, y] = Vector3.left;
							}
						}
					}
				}

				// Second pass for z; where both axes are steep, the z direction overwrites the x
				// one.
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						var value = smoothedHeightMap[x, y];

						if (y > 0)
						{
							var prev = smoothedHeightMap[x, y - 1];
							var dif = Mathf.Abs(value - prev);

							var angle = Mathf.Atan(dif / (pixelSizeY * 1)) * Mathf.Rad2Deg;

							if (Mathf.Abs(angle) > GameOptions.Self.maxWalkAngle - 20)
							{
								if (value < prev)
									gradientMap[x, y] = Vector3.forward;
								else
									gradientMap[x, y] = Vector3.back;
							}
						}
					}
				}

				float meter = 0.5f;
				// Search reach of half a unit, 4 samples.
				float iterations = Mathf.RoundToInt(meter * pixelsPerUnit);
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						var gradient = gradientMap[x, y];

						if (gradient == Vector3.zero)
							continue;

						float h3 = heightMap[x, y];

						// The walk follows the gradient's own axis and sign, downhill from the
						// marked cell.
						IterateConvex(heightMap, gradientMap, x, y, iterations, new Vector2Int((int)gradient.x, (int)gradient.z), gradient, ref h3);
					}
				}
			}
		}

		if (Navmesh.rootNavmesh != null)
			Navmesh.rootNavmesh.GenerateStopEvent();

		UpdateSmoothedHeightMap(new RectInt(rect.x, rect.y, w, h), false);
	}

	/// <summary>
	/// Walks downhill from a steep cell along one axis, carrying in y the highest smoothed height
	/// seen. Each x step costs 1 and each z step 2, so with 4 iterations it reaches 4 samples along
	/// x but only 2 along z. Meeting a cell whose slope on that axis points the opposite way ends
	/// the walk with true; on the way back every cell of the path is written 1000, far above any
	/// scanned height.
	/// </summary>
	bool IterateConvex(float[,] heightMap, Vector3[,] gradientMap, int x, int z, float iterations, Vector2Int propagateDirection, Vector3 gradient, ref float y)
	{
		if (iterations < 0)
			return false;

		if (x < 0 || x >= heightMap.GetLength(0))
			return false;

		if (z < 0 || z >= heightMap.GetLength(1))
			return false;

		y = Mathf.Max(y, this.smoothedHeightMap[x, z]);

		if (gradient.x != 0 && gradientMap[x, z].x != 0 && Mathf.Sign(gradientMap[x, z].x) != Mathf.Sign(gradient.x))
		{
			FillGradient(gradientMap, x, z, 1000f, gradient);
			return true;
		}

		if (gradient.z != 0 && gradientMap[x, z].z != 0 && Mathf.Sign(gradientMap[x, z].z) != Mathf.Sign(gradient.z))
		{
			FillGradient(gradientMap, x, z, 1000f, gradient);
			return true;
		}


		bool touched = false;

		if (propagateDirection.x != 0)
			touched |= IterateConvex(heightMap, gradientMap, x + (propagateDirection.x), z, iterations - 1, new Vector2Int(propagateDirection.x,0), gradient, ref y);
		if (propagateDirection.y != 0)
			touched |= IterateConvex(heightMap, gradientMap, x, z + (propagateDirection.y), iterations - 2, new Vector2Int(0,  propagateDirection.y), gradient, ref y);


		//increase height
		if (touched)
		{
			if (heightMap[x, z] < y)
				heightMap[x, z] = y;

			heightMap[x, z] = 1000f;
		}
		return touched;
	}

	/// <summary>
	/// Writes value into heightMap from (x, z) onward along direction while the gradient cell there
	/// equals direction; it writes nothing if the first cell differs.
	/// </summary>
	void FillGradient(Vector3[,] gradientMap, int x, int z, float value, Vector3 direction)
	{
		int i = 0;
		while (true)
		{
			if (gradientMap[x + (int)direction.x * i, z + (int)direction.z * i] != direction)
				break;
			heightMap[x + (int)direction.x * i, z + (int)direction.z * i] = value;
			i++;
		}
	}

	public delegate void OnHeightMapReady();
	/// <summary>
	/// Static and one-shot: raised from the smoothing worker thread after an async smooth, then
	/// cleared, so subscribers must subscribe again for the next one.
	/// </summary>
	public static event OnHeightMapReady onHeightMapReady;

	void UpdateSmoothedHeightMap(RectInt rect, bool asyncSmooth)
	{
		// Synchronous smoothing sets ready at once; the async path leaves that to SmoothThread.
		if (!asyncSmooth)
		{
			_UpdateSmoothedHeightMap(rect);
			this._ready = true;
		}
		else
		{
			Thread t = new Thread(new ParameterizedThreadStart(SmoothThread));
			t.Start(rect);
		}
	}

	void SmoothThread(object _rect)
	{
		var rect = (RectInt)_rect;
		// Exceptions in the worker are swallowed, so ready is still set and the event still fires.
		try
		{
			_UpdateSmoothedHeightMap(rect);
		}
		catch
		{
		};

		this._ready = true;

		if(onHeightMapReady != null)
		{
			onHeightMapReady.Invoke();
			onHeightMapReady = null;
		}
	}

	/// <summary>
	/// Box-averages terrain plus dynamic offset over each cell and its in-bounds neighbours, for
	/// the sample-unit rect plus a margin (one cell before, two after, bounds inclusive) clipped to
	/// the array. Each cell counts once whatever its offset: an interior cell divides by 9, a
	/// corner by 4.
	/// </summary>
	void _UpdateSmoothedHeightMap(RectInt rect)
	{

		int startX = rect.x - this.rect.x * pixelsPerUnit;
		int startZ = rect.y - this.rect.y * pixelsPerUnit;

		int width = heightMap.GetLength(0);
		int height = heightMap.GetLength(1);

		float neighbourWeight = 1;
		int xMin = startX - 1;
		int xMax = xMin + rect.width + 2;
		int zMin = startZ - 1;
		int zMax = zMin + rect.height + 2;
		for (int x = xMin; x <= xMax; x++)
		{
			if (x < 0 || x >= width)
				continue;
			for (int z = zMin; z <= zMax; z++)
			{
				float sum = 0;
				float weight = 1;

				if (z < 0 || z >= height)
					continue;

				sum = heightMap[x, z] + dynamicObjectsMap[x, z];

				if (z - 1 >= 0)
				{
					sum += heightMap[x, z - 1] * neighbourWeight + dynamicObjectsMap[x, z - 1];
					weight += neighbourWeight;
					if (x - 1 >= 0)
					{
						sum += heightMap[x - 1, z - 1] * neighbourWeight + dynamicObjectsMap[x - 1, z - 1];
						weight += neighbourWeight;
					}

					if (x + 1 < width)
					{
						sum += heightMap[x + 1, z - 1] * neighbourWeight + dynamicObjectsMap[x + 1, z - 1];
						weight += neighbourWeight;
					}
				}

				if (x - 1 >= 0)
				{
					sum += heightMap[x - 1, z] * neighbourWeight + dynamicObjectsMap[x - 1, z];
					weight += neighbourWeight;
					if (z + 1 < height)
					{
						sum += heightMap[x - 1, z + 1] * neighbourWeight + dynamicObjectsMap[x - 1, z + 1];
						weight += neighbourWeight;
					}
				}

				if (z + 1 < height)
				{
					sum += heightMap[x, z + 1] * neighbourWeight + dynamicObjectsMap[x, z + 1];
					weight += neighbourWeight;
					if (x + 1 < width)
					{
						sum += heightMap[x + 1, z + 1] * neighbourWeight + dynamicObjectsMap[x + 1, z + 1];
						weight += neighbourWeight;
					}
				}

				if (x + 1 < width)
				{
					sum += heightMap[x + 1, z] * neighbourWeight + dynamicObjectsMap[x + 1, z];
					weight += neighbourWeight;
				}

				float average = sum / weight;
				smoothedHeightMap[x, z] = average;
				// Tracks the range for the normalized getters; maxY ignores averages of 50 or
				// more, so cells raised to 1000 do not stretch it.
				minY = Mathf.Min(minY, average);
				if (average < 50)
					maxY = Mathf.Max(maxY, average);
			}
		}

		if (debugTexture != null)
		{
			for (int x = xMin; x <= xMax; x++)
			{
				if (x < 0 || x >= width)
					continue;
				for (int z = zMin; z <= zMax; z++)
				{
					if (z < 0 || z >= height)
						continue;
					// Only the red channel carries height in the RFloat debug texture.
					debugTexture.SetPixel(x, z, new Color(smoothedHeightMap[x, z], 0, 0));
				}
			}
			debugTexture.Apply();
		}

	}

	public void HideDebugPlane()
	{
		if (debugObject != null)
		{
			GameObject.DestroyImmediate(debugObject);
			GameObject.DestroyImmediate(debugTexture);
		}
	}

	public void ShowDebugPlane()
	{
		HideDebugPlane();
		// One texel per sample, filled from the current smoothed grid.
		this.debugTexture = new Texture2D(rect.width * pixelsPerUnit, rect.height * pixelsPerUnit, TextureFormat.RFloat, false);
		debugTexture.filterMode = FilterMode.Bilinear;

		for (int x = 0; x < debugTexture.width; x++)
		{
			for (int z = 0; z < debugTexture.height; z++)
			{
				debugTexture.SetPixel(x, z, new Color(smoothedHeightMap[x, z], 0, 0));
			}
		}
		debugTexture.Apply();


		GameObject gameObject = GameObject.CreatePrimitive(PrimitiveType.Quad);
		var renderer = gameObject.GetComponent<MeshRenderer>().material;
		renderer.mainTexture = debugTexture;
		renderer.shader = Shader.Find("Unlit/HeightMap");
		// The quad is laid flat, centred on rect at height 0.5 and scaled to rect's size in units;
		// its collider is removed.
		gameObject.transform.position = new Vector3(rect.center.x, .5f, rect.center.y);
		gameObject.transform.rotation = Quaternion.Euler(90, 0, 0);
		gameObject.transform.localScale = new Vector3(rect.width, rect.height, 1f);
		GameObject.Destroy(gameObject.GetComponent<MeshCollider>());
		gameObject.AddComponent<HeightMapObj>();
		debugObject = gameObject;

		// Smoothing again also pushes the fresh values into the debug texture.
		UpdateSmoothedHeightMap(new RectInt(rect.x * pixelsPerUnit, rect.y * pixelsPerUnit, rect.width * pixelsPerUnit, rect.height * pixelsPerUnit), false);
	}


	float minY = float.MaxValue;
	float maxY = float.MinValue;
	public float GetNormalizedHeight(float x, float y)
	{
		// Maps height into 0..1 using the range seen by smoothing so far.
		return ((GetHeight(x, y) - minY) / (maxY - minY));
	}

	public float GetNormalizedUnsmoothedHeight(float x, float y)
	{
		return ((GetUnsmoothedHeight(x, y) - minY) / (maxY - minY));
	}

	const float heightToScan = 30;

	/// <summary>
	/// Bilinear sample of the smoothed grid at world x, z.
	/// </summary>
	public float GetHeight(float x, float z)
	{
		if (smoothedHeightMap == null)
			return 0;

		// With rect.x 10, x 10.3 gives xF 2.4, so samples 2 and 3 blend with weights 0.6 and 0.4;
		// x2 - x1 is always 1.
		float xF = (x - rect.x) * pixelsPerUnit;
		float zF = (z - rect.y) * pixelsPerUnit;

		int x1 = (int)(xF);
		int z1 = (int)(zF);
		int x2 = (int)(xF) + 1;
		int z2 = (int)(zF) + 1;

		try
		{

			float f1 = smoothedHeightMap[x1, z1];
			float f2 = smoothedHeightMap[x2, z1];
			float f3 = smoothedHeightMap[x1, z2];
			float f4 = smoothedHeightMap[x2, z2];

			float o1 = (x2 - xF) / (x2 - x1) * f1 + (xF - x1) / (x2 - x1) * f2;
			float o2 = (x2 - xF) / (x2 - x1) * f3 + (xF - x1) / (x2 - x1) * f4;

			return (z2 - zF) / (z2 - z1) * o1 + (zF - z1) / (z2 - z1) * o2;
		}
		catch
		{
			// Any index outside the grid throws here and the result is heightToScan.
			return heightToScan;
		}
	}

	/// <summary>
	/// Same sampling as GetHeight, but on raw heights without smoothing or dynamic offsets.
	/// </summary>
	public float GetUnsmoothedHeight(float x, float z)
	{
		if (heightMap == null)
			return 0;

		float xF = (x - rect.x) * pixelsPerUnit;
		float zF = (z - rect.y) * pixelsPerUnit;

		int x1 = (int)(xF);
		int z1 = (int)(zF);
		int x2 = (int)(xF) + 1;
		int z2 = (int)(zF) + 1;


		try
		{

			float f1 = heightMap[x1, z1];
			float f2 = heightMap[x2, z1];
			float f3 = heightMap[x1, z2];
			float f4 = heightMap[x2, z2];

			float o1 = (x2 - xF) / (x2 - x1) * f1 + (xF - x1) / (x2 - x1) * f2;
			float o2 = (x2 - xF) / (x2 - x1) * f3 + (xF - x1) / (x2 - x1) * f4;

			return (z2 - zF) / (z2 - z1) * o1 + (zF - z1) / (z2 - z1) * o2;
		}
		catch
		{
			return heightToScan;
		}
	}


	public void Destroy()
	{
		if (debugTexture != null)
		{
			GameObject.DestroyImmediate(debugTexture);
			GameObject.DestroyImmediate(debugObject);
		}
	}
	/// <summary>
	/// A rectangular obstacle whose top height raises the map; its rect is in sample units.
	/// </summary>
	public class DynamicObject
	{
		private HeightMap heightMap;
		public RectInt rect;

		public DynamicObject(HeightMap heightMap, Rect rect)
		{
			this.heightMap = heightMap;

			// World rect is rounded to whole samples: x 1.3 becomes round(10.4) = 10.
			int roundX = Mathf.RoundToInt(rect.x * pixelsPerUnit);
			int roundZ = Mathf.RoundToInt(rect.y * pixelsPerUnit);

			this.rect = new RectInt(roundX, roundZ, Mathf.RoundToInt(rect.width * pixelsPerUnit), Mathf.RoundToInt(rect.height * pixelsPerUnit));
		}

		/// <summary>
		/// Absolute world height of the object's top, not an offset above terrain.
		/// </summary>
		public float height { get; private set; }
		public void Destroy()
		{
			// This clears the area below this object and writes objects overlapping it again.
			heightMap.ClearDynamicMap(this);
			// Detached so later Refresh or SetHeight calls log an error instead of writing.
			this.heightMap = null;
		}

		public void SetHeight(float height)
		{
			this.height = height;
			Refresh();
		}

		public void Refresh()
		{
			if (this.heightMap == null)
			{
				Debug.LogError("Cant set height on a Destroyed Object");
				return;
			}
			heightMap.RefreshDynamicHeight(this);
		}
	}

	static Vector2Int[] propagateDirections =
	{
		new Vector2Int(1,0),
		new Vector2Int(0,1),
		new Vector2Int(-1,0),
		new Vector2Int(0,-1),
	};

}

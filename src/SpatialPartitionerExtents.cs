using UnityEngine;

/// <summary>
/// The grid's extents: the area the partitioning covers, as its first grid point (origin) and its
/// size in grid points (outsized).
/// </summary>
public partial class SpatialPartitioner
{
	/// <summary>
	/// While saved partitionings wait to be loaded (Load), the grid covers all of them, so that
	/// each one's points fall on the grid at its own offset. Otherwise (Generate, when a room is
	/// saved) it covers the tile map's extents, one world unit a tile, widened by gridBleed on
	/// every side so that the ground just outside the outer tiles is sampled too.
	/// </summary>
	void CalculateGridExtents(out Vector3 origin, out Vector2Int outsized)
	{
		if (loadedSavedata.Count > 0) {
			float xMin = float.MaxValue;
			float yMin = float.MaxValue;
			float zMin = float.MaxValue;
			foreach (Savedata save in loadedSavedata) {
				xMin = Mathf.Min(xMin, save.originX);
				yMin = Mathf.Min(yMin, save.originY);
				zMin = Mathf.Min(zMin, save.originZ);
			}
			origin = new Vector3(xMin, yMin, zMin);
			// Load places each saved grid at the rounded-up offset of its origin, so the size is
			// taken from the same offsets.
			int width = 0;
			int height = 0;
			foreach (Savedata save in loadedSavedata) {
				width = Mathf.Max(width, Mathf.CeilToInt((save.originX - xMin) / gridSpacing) + save.width);
				height = Mathf.Max(height, Mathf.CeilToInt((save.originZ - zMin) / gridSpacing) + save.height);
			}
			outsized = new Vector2Int(width, height);
			return;
		}

		TileMap3dManager tilemap = TileMap3dManager.Self;
		Vector3 position = tilemap.transform.position;
		RectOffset extents = tilemap.extents;
		// Extents are inclusive tile coordinates, hence the +1 (as in HeightMap).
		float left = extents.left + position.x - gridBleed + gridTileDeSync;
		float bottom = extents.top + position.z - gridBleed + gridTileDeSync;
		float right = extents.right + 1 + position.x + gridBleed + gridTileDeSync;
		float top = extents.bottom + 1 + position.z + gridBleed + gridTileDeSync;
		origin = new Vector3(left, position.y, bottom);
		outsized = new Vector2Int(Mathf.Max(0, Mathf.CeilToInt((right - left) / gridSpacing) + 1), Mathf.Max(0, Mathf.CeilToInt((top - bottom) / gridSpacing) + 1));
	}
}

/*
 * Shows a movable preview of copied tile-map cells: each added cell's tiles are cloned under a
 * lazily created marker transform, and the map's own tiles at the cells the marker covers are
 * hidden. Setting position or rotation runs Update, which re-shows tiles at the previously covered
 * cells, moves the marker, then hides tiles at the newly covered cells. Clear re-shows covered
 * tiles and destroys the clones.
 */
#pragma warning disable 0649
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class Tilemap3dCopyMarker
{
	private Transform _transform;
	public Vector3 center;
	private Vector3 _position;
	private Quaternion _rotation;
	private List<Tile3dBehaviour.Coord> coords = new List<Tile3dBehaviour.Coord>();
	private List<GameObject> tileObjects = new List<GameObject>();

	private Transform transform
	{
		get
		{
			if(_transform == null)
				_transform = new GameObject("CopyMarker").transform;
			return _transform;
		}
	}

	public Vector3 position
	{
		get => _position;
		set
		{
			if(_position == value)
				return;

			_position = value;
			Update();
		}
	}

	public Quaternion rotation
	{
		get => transform.rotation;
		set
		{
			if(_rotation == value)
				return;

			_rotation = value;
			Update();
		}
	}

	/// <summary>
	/// Shifts the cell by the marker's XZ offset from center, rotates it about the marker position,
	/// then floors. Example: center (2,0,2), marker at (5,0,5), no rotation, cell (3,4) gives
	/// (6,7).
	/// </summary>
	public Tile3dBehaviour.Coord ConvertCoord(Tile3dBehaviour.Coord coord)
	{
		var positionDiff = new Vector2(transform.position.x, transform.position.z) - new Vector2(center.x, center.z);
		var point = new Vector3(coord.x + positionDiff.x, 0f, coord.y + positionDiff.y);
		point -= transform.position;
		point = transform.rotation * point;
		point += transform.position;
		return new Tile3dBehaviour.Coord(Mathf.FloorToInt(point.x),
			Mathf.FloorToInt(point.z));
	}

	private void Update()
	{
		// Must run before the transform moves, because ConvertCoord reads the current transform;
		// otherwise the old cells would stay hidden.
		foreach(var i in coords)
		{
			var convertedCoords = ConvertCoord(i);
			var tiles = TileMap3dManager.Self.GetTiles(convertedCoords.x, convertedCoords.y, null);
			if(tiles != null)
				foreach(var tile in tiles)
					tile.tileBehaviour.gameObject.SetActive(true);
		}

		transform.position = _position;
		transform.rotation = _rotation;
		
		foreach(var i in coords)
		{
			var convertedCoords = ConvertCoord(i);
			var tiles = TileMap3dManager.Self.GetTiles(convertedCoords.x, convertedCoords.y, null);
			if(tiles != null)
				foreach(var tile in tiles)
					tile.tileBehaviour.gameObject.SetActive(false);
		}
	}

	public void AddTile(Tile3dBehaviour.Coord coord)
	{
		coords.Add(coord);
		var tiles = TileMap3dManager.Self.GetTiles(coord.x, coord.y, null);
		if(tiles != null)
			foreach(var tile in tiles)
			{
				var copy = tile.Clone();
				// Clone layers are made relative to the editor grid's floored height.
				copy.layer -= (short)Mathf.FloorToInt(EditorGui.Self.editorGrid.position.y);
				copy.Instantiate(null);
				tileObjects.Add(copy.tileBehaviour.gameObject);
				copy.tileBehaviour.transform.SetParent(transform, false);
				// Offsets each clone by center so the copied region sits around the marker origin.
				copy.tileBehaviour.transform.localPosition -= center;
			}
	}

	public void Clear()
	{
		foreach(var i in coords)
		{
			var convertedCoords = ConvertCoord(i);
			var tiles = TileMap3dManager.Self.GetTiles(convertedCoords.x, convertedCoords.y, null);
			if(tiles != null)
				foreach(var tile in tiles)
					tile.tileBehaviour.gameObject.SetActive(true);
		}
		
		foreach(var i in tileObjects)
			GameObject.Destroy(i);
		
		tileObjects.Clear();
		coords.Clear();
	}
}

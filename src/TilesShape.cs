/*
 * A set of grid coordinates describing a tile shape, with helpers that scale the shape up and
 * extract its border cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class TilesShape : HashSet<Tile3dBehaviour.Coord>
{
	public bool Add(int x, int y)
	{
	    return base.Add(new Tile3dBehaviour.Coord(x, y));
    }

	public TilesShape DoubleSize()
	{
		// Each cell becomes a 2 by 2 block; for example, (1,2) becomes (2,4), (3,4), (2,5) and
		// (3,5).
		TilesShape tilesShape = new TilesShape();
		foreach (Tile3dBehaviour.Coord item in this)
		{
			tilesShape.Add(new Tile3dBehaviour.Coord(item.x * 2, item.y * 2));
			tilesShape.Add(new Tile3dBehaviour.Coord(item.x * 2 + 1, item.y * 2));
			tilesShape.Add(new Tile3dBehaviour.Coord(item.x * 2, item.y * 2 + 1));
			tilesShape.Add(new Tile3dBehaviour.Coord(item.x * 2 + 1, item.y * 2 + 1));
		}
		return tilesShape;
	}

	public TilesShape Perimeter()
	{
		TilesShape tilesShape = new TilesShape();
		foreach (Tile3dBehaviour.Coord item in this)
		{
			// A cell counts as perimeter if any of its eight neighbours, diagonals included, is
			// missing from the set.
			if (!Contains(new Tile3dBehaviour.Coord(item.x + 1, item.y)) || !Contains(new Tile3dBehaviour.Coord(item.x - 1, item.y)) || !Contains(new Tile3dBehaviour.Coord(item.x, item.y + 1)) || !Contains(new Tile3dBehaviour.Coord(item.x, item.y - 1)) || !Contains(new Tile3dBehaviour.Coord(item.x + 1, item.y - 1)) || !Contains(new Tile3dBehaviour.Coord(item.x + 1, item.y + 1)) || !Contains(new Tile3dBehaviour.Coord(item.x - 1, item.y - 1)) || !Contains(new Tile3dBehaviour.Coord(item.x - 1, item.y + 1)))
			{
				tilesShape.Add(item);
			}
		}
		return tilesShape;
	}
}

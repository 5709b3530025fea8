/*
 * Treasure spawn point that keeps a position, a rotation, a force flag and a comma-separated
 * category list split into an array.
 */
using UnityEngine;

public class TreasureSpawnMetadata
{
    public Vector3 position;
    public float rotation;
    public bool forceSpawn;
    public string[] categories;

    public TreasureSpawnMetadata(Vector3 _position, float _rotation, bool _forceSpawn, string _categories)
    {
        position = _position;
        rotation = _rotation;
        // A null list is treated as empty, so categories becomes an empty array, and empty entries
        // are dropped, so "a,,b" gives ["a","b"].
        if (_categories == null) { _categories = string.Empty; }
        categories = _categories.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        forceSpawn = _forceSpawn;
    }
}

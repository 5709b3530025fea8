/*
 * Attaches a TileInfo to a GameObject for other code to read.
 */
using UnityEngine;

public class TileInfoBehaviour : MonoBehaviour {
    public TileMap3dManager.TileInfo tileInfo;
}

/*
 * Keeps a single PrefabPreviewGenerator, loaded from the "PreviewGenerator" resource when none is
 * found. instantiateMe saves the scene's ambient light settings and sets them to full white, and
 * removeMe restores them, so the two calls must come in pairs. MultiFramePreview tells whether a
 * prefab is a non-ground 3D tile.
 */
using UnityEngine;

public class PrefabPreviewGenerator : MonoBehaviour {
	protected static PrefabPreviewGenerator _self;
	public static PrefabPreviewGenerator Self
	{
		get
		{
			if (_self == null)
				_self = FindObjectOfType(typeof(PrefabPreviewGenerator)) as PrefabPreviewGenerator;
			return _self;
		}
	}

	/// <summary>
	/// Ambient values are saved on each call, so a second call before removeMe overwrites the saved
	/// values with the full-white ones.
	/// </summary>
	private static void instantiateMe()
	{
        //dont Instantiate if allready Alive
		if (Self == null)
			Object.Instantiate(Resources.Load("PreviewGenerator"));

        oldAmbientIntensity = RenderSettings.ambientIntensity; // 1 = 100%
        oldAmbientColor = RenderSettings.ambientLight; // white = 100%

        RenderSettings.ambientIntensity = 1f;
        RenderSettings.ambientLight = Color.white;
    }

	public static int frameCount = 16;
	private static string iconsDirectory = "Assets/Contents/Textures/PreviewIcons";
	private static readonly string path = "Contents/Textures/Resources/Preview";

	private static Color oldAmbientColor;
	private static float oldAmbientIntensity;

	private static void removeMe()
	{
		if (Self != null)
			DestroyImmediate(Self.gameObject);

        RenderSettings.ambientIntensity = oldAmbientIntensity;
        RenderSettings.ambientLight = oldAmbientColor;
    }
	static TileMap3dManager.MetadataSavedata metadata;
    /// <summary>
    /// Loads the tile metadata once and caches it, then returns true only for prefabs that have
    /// Tile3dBehaviour and whose tile type, looked up by prefab name, is not ground.
    /// </summary>
    public static bool MultiFramePreview(GameObject prefab){
    	if(metadata==null)
		{
			metadata = TileMap3dManager.MetadataSavedata.LoadFromFile();
		}
		return (prefab.GetComponent<Tile3dBehaviour>() != null && metadata.GetTileType(prefab.name) != TileMap3dManager.TileMetadata.Type.ground);
	}
}

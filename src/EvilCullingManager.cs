/*
 * Pressing L scans the scene for objects tagged Wall, Floor or Tile_addon. For each one it
 * collects the solid meshes from its TileProperties and grows sceneBounds to enclose its
 * renderers. Start must run before the first key press, because it creates the shared static mesh
 * list. Self finds the manager in the scene on first use and caches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvilCullingManager : MonoBehaviour {


    static List<MeshFilter> meshFilters;

    static List<string> validTags = new List<string>
    {
        "Wall",
        "Floor",
        "Tile_addon"
    };
    /// <summary>
    /// Static and never set back to true, so only the first renderer ever seen replaces
    /// sceneBounds; later scans only enlarge it.
    /// </summary>
    static bool firstBound = true;

    public bool forceTilesUpdate;
    public bool _____DEBUG_____;
    public Bounds sceneBounds;

    protected static EvilCullingManager _self;

    public static EvilCullingManager Self 
	{
		get 
		{
			if ( _self == null ) 
			{
				// The scene is searched only while the cache is empty; if no instance exists, an
				// error is logged and null is returned.
				_self = FindObjectOfType(typeof(EvilCullingManager)) as EvilCullingManager;
				
				if ( _self == null ) 
				{
					Debug.LogError ( "EvilCullingManager not found" );	
				}
			}				
			return _self;
		}
	}

    void Start()
    {
        meshFilters = new List<MeshFilter>();
 
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            GetAllSceneObjects();
        }
    }

    void GetAllSceneObjects()
    {
        meshFilters.Clear();
        var sceneObjects = FindObjectsOfType(typeof(GameObject));
        foreach (var obj in sceneObjects)
        {
            GameObject g = (GameObject)obj;
            if (IsThisAnOccluder(g))
            {
                // Objects with an occluder tag are expected to carry TileProperties: its solidMesh
                // list feeds meshFilters and its meshRenderers grow the bounds.
                TileProperties t = g.GetComponent<TileProperties>();

                for (int i = 0; i < t.solidMesh.Count; i++)
                {
                    meshFilters.Add(t.solidMesh[i]);
                }

                for (int i = 0; i < t.meshRenderers.Count; i++)
                    AddObjectToSceneBounds(t.meshRenderers[i]);
            }
           
        }
        Debug.Log(meshFilters.Count);
    }

    void AddObjectToSceneBounds(Renderer _go)
    {
        if (firstBound)
        {
            // Seeds the bounds from the first renderer, because encapsulating into the default
            // zero-size bounds would also pull the origin in.
            sceneBounds = new Bounds(_go.bounds.center, _go.bounds.size);
            firstBound = false;
        }
        else
            {
                sceneBounds.Encapsulate(_go.bounds);
            }
            
    }

    /// <summary>
    /// Exact, case-sensitive match of the tag against validTags.
    /// </summary>
    bool IsThisAnOccluder(GameObject _go)
    {
        string tag = _go.tag;
        bool isValidTag = false;
        foreach (var t in validTags)
        {
            if (tag == t)
            {
                isValidTag = true;
                break;
            }
        }
        return isValidTag;
    }

    void BakeMapOcclusion()
    {

    }
}

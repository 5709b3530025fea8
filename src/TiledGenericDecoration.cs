/*
 * At scene load, registers a decoration with the quadtree as a GenericDecorationTE built from its
 * folder path, name and transform. It then destroys the scene copy when that copy is listed among
 * the scene's game prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class TiledGenericDecoration : MonoBehaviour {

    //path of the object inside the StaticObjects folder
    public string locationInsideStaticObjects;
	
	[HideInInspector]
	public bool alreadyCulled;

    void Awake()
    {
        if (!GameOptions.Self.quadTreeCullDecorations)
        {
            Destroy(this);
            return;
        }
    }

    void Start()
    {
        // Skips copies spawned by GenericDecorationTE, editor sessions and anything created after
        // loading, so only load-time scene objects are registered.
        if (alreadyCulled || EditorGui.singletonExists || !GamePlayManager.loading)
            return;

		TileMap3dManager.Self.quadtree.RegisterElement(new GenericDecorationTE("StaticObjects/" + locationInsideStaticObjects + "/" + name, transform.position, transform.rotation));

		GamePrefab prefab = GetComponent<GamePrefab>();
		if(prefab != null && SceneManager.Self.gamePrefabs.Remove(prefab))
		{
			Destroy(gameObject); //removing doors folder optimization from queries			
		}
    }
}

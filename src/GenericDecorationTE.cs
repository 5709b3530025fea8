/*
 * Keeps a decoration's resource path, position and rotation as a quadtree element. Entering the
 * element's area instantiates the object there, and leaving frees it; isSpawned turns repeated
 * enter or exit calls into no-ops.
 */
using UnityEngine;

public class GenericDecorationTE : EQTElement
{
	private string name;
	public Quaternion rotation;
	private GameObject linkedObject;
	private bool isSpawned;


    public GenericDecorationTE(string _name, Vector3 pos, Quaternion rot)
    {
        isSpawned = false;
		name = _name;
        position = pos;
		rotation = rot;

        initStatic(position);
    }

	public override void OnEnterArea()
	{
		if (isSpawned)
            return;

		linkedObject = ResourceManager.loadAndInstantiateGameObject(name, true); //instantiate as spawned        
		linkedObject.transform.SetPositionAndRotation(position, rotation);

		// Marks the spawned copy as culled, so its TiledGenericDecoration.Start does not register
		// yet another element.
		linkedObject.GetComponent<TiledGenericDecoration>().alreadyCulled = true;    //useless and expensive

        isSpawned = true;
	}

	public override void OnExitArea()
	{
		if (!isSpawned)
			return;

		ResourceManager.freeGameObject(linkedObject, true, true);
		linkedObject = null;
		isSpawned = false;
	}
}

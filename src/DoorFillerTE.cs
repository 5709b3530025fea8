/*
 * Implements a quadtree element that streams a door filler prefab in and out. The constructor
 * places it and registers it with the tile map quadtree. Entering the area instantiates the prefab
 * at the position, facing direction, and refreshes the heightmap over its collider bounds. Leaving
 * the area frees the instance.
 */
using UnityEngine;

public class DoorFillerTE : EQTElement {
	/// <summary>
	/// The resource name of the prefab that OnEnterArea loads.
	/// </summary>
	private string name;

    public Vector3 direction;
    private DoorFillerBehaviour behaviour;
    private bool heightMapStatus = false;

    public DoorFillerTE(string _name, Vector3 pos, Vector3 _direction) {
		name = _name;
        position = pos;
        direction = _direction;

        initStatic(position);

        TileMap3dManager.Self.quadtree.RegisterElement(this);
    }

    public override void OnEnterArea() {
        behaviour = ResourceManager.loadAndInstantiateGameObject(name, true).GetComponent<DoorFillerBehaviour>();
        behaviour.transform.position = position;
        behaviour.transform.forward = direction;

        // The heightmap refresh is retried on each entry until RefreshHeightmap reports success,
        // then it is skipped.
        if (!heightMapStatus) {
            Bounds bounds = behaviour.gameObject.CalculateColliderBounds();
            heightMapStatus = TileMap3dManager.Self.RefreshHeightmap(bounds);
        }
    }

    public override void OnExitArea() {
        // Leaving the area without an instance does nothing.
        if (behaviour == null) {
            return;
        }

        ResourceManager.freeGameObject(behaviour.gameObject, true, true);
        behaviour = null;
    }
}

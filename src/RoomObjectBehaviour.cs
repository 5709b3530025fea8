/*
 * Base class for room objects: on Start it finds the room under its root scene prefab and
 * registers there, staying disabled until that room opens, then runs the subclass's _Start.
 */
using UnityEngine;

public abstract class RoomObjectBehaviour : MonoBehaviour {
	void Start() {
		if(SceneManager.Self != null) {
			ScenePrefab prefab = SceneManager.Self.GetRootScenePrefab(transform);
			if(prefab != null) {
				RoomBehaviour room = prefab.GetComponentInChildren<RoomBehaviour>();
				if(room != null) {
					room.registerObjectBehaviour(this);
				}
			}
		}
		_Start();
	}
	
	protected abstract void _Start();
	public abstract void onRoomCompleted();
	
}

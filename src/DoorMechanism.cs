/*
 * Base class for mechanisms that open doors. It exposes the shown state stateI, a minimap
 * reference, and doorIsOpen for pinning the mechanism open. Start registers the mechanism with the
 * RoomBehaviour found under its root scene prefab. Registration is skipped when the scene manager,
 * the prefab or the room is missing. Subclasses that override Start have to call base.Start to
 * register, as DoorLever does.
 */
using UnityEngine;

public abstract class DoorMechanism : MonoBehaviour {
    [HideInInspector]
    public float stateI;
    public MinimapDoorMechanism minimapMechanism;

    public abstract void doorIsOpen();

    protected virtual void Start() {
        if (SceneManager.Self != null) {
            ScenePrefab rpb = SceneManager.Self.GetRootScenePrefab(transform);
            if (rpb != null) {
                RoomBehaviour r = rpb.GetComponentInChildren<RoomBehaviour>();
                if (r != null) {
                    r.registerDoorMechanism(this);
                }
            }
        }
    }

    private void joinRoom(RoomBehaviour rpb) {
        if (rpb != null) {
            rpb.registerDoorMechanism(this);
        }
    }
}

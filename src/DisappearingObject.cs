/*
 * Ties an object's presence in pathfinding data to its pool lifecycle. In the editor, when the
 * EditorGui singleton exists, it adds itself to the root navmesh or removes itself from it. In
 * play it refreshes the tile heightmap over its collider bounds instead. heightMapStatus records
 * whether the play-mode refresh has succeeded, so activation and scene loading start a new refresh
 * only when none has succeeded yet.
 */
using BelnoTec.Pathfind.NavMesh;
using UnityEngine;

public class DisappearingObject : MonoBehaviour
{
    bool heightMapStatus;

    void Start()
    {
        PooledObjectControllerBehaviour pocb = GetComponent<PooledObjectControllerBehaviour>();
        if (pocb == null)
        {
            // The pool controller may sit on a parent instead of on this object.
            pocb = GetComponentInParent<PooledObjectControllerBehaviour>();
        }

        pocb.onActivation += onObjectActivated;
        pocb.onDeactivation += onObjectDeactivated;

        OnSceneLoaded();
    }

    public void onObjectActivated(PooledObjectControllerBehaviour myself)
    {
        if (EditorGui.singletonExists)
        {
            StartCoroutine(Register());
        }
        else
        {
            OnSceneLoaded();
        }
    }

    public void onObjectDeactivated(PooledObjectControllerBehaviour myself)
    {
        heightMapStatus = false;
        if (EditorGui.singletonExists)
        {
            if (Navmesh.rootNavmesh != null)
            {
                Navmesh.rootNavmesh.RemoveDisappearingObject(gameObject);
            }
        }
        else
        {
            // Bounds are taken while the object is still active, so the heightmap refresh covers
            // the area it occupied.
            Bounds boundsToRefresh = gameObject.CalculateColliderBounds();
            gameObject.SetActive(false);
            TileMap3dManager.Self.RefreshHeightmap(boundsToRefresh);
        }
    }

    public void OnSceneLoaded()
    {
        if (!EditorGui.singletonExists && !heightMapStatus)
        {
            StartCoroutine(Refresh());
        }
    }

    private System.Collections.IEnumerator Register()
    {
        yield return new WaitForEndOfFrame();
        Navmesh.rootNavmesh.RegisterDisappearingObject(gameObject);
    }

    private System.Collections.IEnumerator Refresh()
    {
        yield return new WaitForEndOfFrame();
        // Retries on every frame until RefreshHeightmap reports success.
        while (!heightMapStatus)
        {
            Bounds boundsToRefresh = gameObject.CalculateColliderBounds();
            heightMapStatus = TileMap3dManager.Self.RefreshHeightmap(boundsToRefresh);
            yield return new WaitForEndOfFrame();
        }
    }
}

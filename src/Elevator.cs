/*
 * Moves a platform's root between five local heights when logic-engine calls ask for them, and
 * mirrors its top surface into the tile heightmap. Each positionX call stores a target and a
 * completion callback. Update then moves root toward that target and fires onComplete once when
 * root arrives. The heightmap object is created lazily, and its height is pushed only while the
 * camera targeting box contains the elevator.
 */
using BelnoTec.Pathfind.NavMesh;
using UnityEngine;

[LogicEngineClass]
public class Elevator : MonoBehaviour
{
    public Transform root;
    /// <summary>
    /// Units per second of gameplay time, so going from positionZero to positionFour takes 4
    /// seconds.
    /// </summary>
    float speed = 1.0f;
    Vector3 targetPosition = Vector3.zero;

    LEBCallMethod.MessageCallback callback;

    BoxCollider collider;
    Bounds colliderBounds;
    float colliderYOffset;

    HeightMap.DynamicObject heightMapObject;
    bool needHeightMapSet;

    public Elevator()
    {
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void positionZero(LEBCallMethod.MessageCallback _callback)
    {
        // A new call replaces any pending callback, and the replaced callback is never invoked.
        callback = _callback;
        targetPosition = Vector3.zero;
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void positionOne(LEBCallMethod.MessageCallback _callback)
    {
        callback = _callback;
        targetPosition = Vector3.up;
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void positionTwo(LEBCallMethod.MessageCallback _callback)
    {
        callback = _callback;
        targetPosition = Vector3.up * 2;
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void positionThree(LEBCallMethod.MessageCallback _callback)
    {
        callback = _callback;
        targetPosition = Vector3.up * 3;
    }

    [LogicEngineMethod(null, new string[] { "onComplete" })]
    public void positionFour(LEBCallMethod.MessageCallback _callback)
    {
        callback = _callback;
        targetPosition = Vector3.up * 4;
    }

    void InitHeightmap()
    {
        collider = GetComponentInChildren<BoxCollider>();
        colliderBounds = collider.bounds;
        // Distance from root up to the collider top, kept fixed so the surface height follows
        // root. Example: a top at 3.5 with root at 1 gives 2.5; raising root to 2 then sets the
        // height to 4.5.
        colliderYOffset = colliderBounds.max.y - root.position.y;
        heightMapObject = TileMap3dManager.Self.AddDynamicObject(new Rect(colliderBounds.min.x, colliderBounds.min.z, colliderBounds.size.x, colliderBounds.size.z));

        if (heightMapObject != null)
        {
            heightMapObject.SetHeight(colliderBounds.max.y);
        }
    }

    void Update()
    {
        if(EditorGui.singletonExists)
        {
            return;
        }

        // Retried on every frame for as long as AddDynamicObject returns null.
        if (heightMapObject == null)
        {
            InitHeightmap();

            if(heightMapObject != null)
            {
                needHeightMapSet = true;
            }
        }

        if (root.localPosition != targetPosition)
        {
            root.localPosition = Vector3.MoveTowards(root.localPosition, targetPosition, EvilTimer.gameplayTimer.deltaTime * speed);

            if (heightMapObject != null)
            {
                needHeightMapSet = true;
            }
        }

        if (callback != null && root.localPosition == targetPosition)
        {
            callback.Invoke("onComplete", null);
            callback = null;
        }

        Vector3 rootPosition = root.position;
        if (needHeightMapSet && CameraController.Self.isObjectInsideTargetingCameraBox(rootPosition.x, rootPosition.z))
        {
            needHeightMapSet = false;
            heightMapObject.SetHeight(root.position.y + colliderYOffset);
        }
    }
}

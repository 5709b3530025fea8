/*
 * Keeps a moving object's footprint cut into the root navmesh. Each frame it takes its collider
 * bounds' center and rotation, and when either has changed or a refresh is pending it clears the
 * area at the previous pose and fills the new one. Navmesh generation can call the start and stop
 * hooks to turn the listed colliders off while it runs.
 */
using BelnoTec.Pathfind.NavMesh;
using System.Collections.Generic;
using UnityEngine;

public class DynamicNavmeshObject : MonoBehaviour
{
  public List<Collider> colliders = new List<Collider>();
  private Vector3 oldPosition;
  private Quaternion oldRotation;
  /// <summary>
  /// Measured once in Awake, in world space; only its size is used later, so later changes to scale
  /// or colliders are not picked up.
  /// </summary>
  private Bounds bounds;
  /// <summary>
  /// Bounds center in local space, so TransformPoint keeps it following the object as it moves and
  /// turns.
  /// </summary>
  private Vector3 offset;
  private bool forceRefresh;
  private bool initalized;
  private bool _occlusion = true;
  public bool occlusion
  {
    get
    {
      return _occlusion;
    }
    set
    {
      if (_occlusion == value)
        return;
      _occlusion = value;
      // Forces the next LateUpdate to clear and, if occluding, refill even when nothing moved.
      forceRefresh = true;
    }
  } 

  private void Awake()
  {
    bounds = gameObject.CalculateColliderBounds(true);
    initalized = true;
    offset = transform.InverseTransformPoint(bounds.center);
  }

  private void OnEnable()
  {
    forceRefresh = true;
  }

  private void LateUpdate()
  {
    if (!initalized || Navmesh.rootNavmesh == null)
      return;
    Vector3 position = transform.TransformPoint(offset);
    Quaternion rotation = transform.rotation;
    Vector3 size = bounds.size;
    if (!forceRefresh && !(position != oldPosition) && !(rotation != oldRotation))
      return;
    float realtimeSinceStartup = Time.realtimeSinceStartup;
    // Clears at the last stored pose. On failure forceRefresh and the old pose stay as they are,
    // so the same update is tried again next frame.
    if (!Navmesh.rootNavmesh.clearDynamicArea(this, oldPosition, oldRotation, size))
      return;
    forceRefresh = false;
    if (occlusion)
      Navmesh.rootNavmesh.fillDynamicArea(this, position, rotation, size);
    float num = Time.realtimeSinceStartup - realtimeSinceStartup;
    // Logs when clearing and filling took more than one second of real time.
    if (num > 1.0)
      Debug.LogError(("LongTime : " + num.ToString("0.00")));
    oldPosition = position;
    oldRotation = rotation;
  }

  private void OnDisable()
  {
    if (Navmesh.rootNavmesh == null)
      return;
    Navmesh.rootNavmesh.clearDynamicArea(this, transform.TransformPoint(offset), transform.rotation, bounds.size);
  }

  public void OnNavmeshGenerateStart()
  {
    foreach (Collider collider in colliders)
      collider.enabled = false;
  }

  public void OnNavmeshGenerateStop()
  {
    foreach (Collider collider in colliders)
      collider.enabled = true;
  }
}

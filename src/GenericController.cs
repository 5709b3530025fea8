/*
 * Base behaviour that caches its own Transform in Awake and finds its GameUnitConnector lazily. It
 * offers per-frame cached queries for the liquid surface and the ground grid point below the
 * object. OnDestroy forwards to the virtual _OnDestroy for subclasses. Awake must have run before
 * myTransform, and therefore the queries, are used.
 */
using UnityEngine;
public class GenericController : MonoBehaviour {

    public GenericController()
    {
    }

    [HideInInspector]
    private Transform _transform;
    [HideInInspector]
    protected bool _hasConnector;
    [HideInInspector]
    protected GameUnitConnector _connector;
    protected bool isMarker;

    protected void Awake()
    {
        
        _transform = gameObject.transform;
    }

    public Transform myTransform
    {
        get { return _transform; }
    }

    public bool hasConnector
    {
        get
        {
            return _hasConnector;
        }
    }
    /// <summary>
    /// Until a connector is found, every access repeats GetComponent. After one is found, the
    /// cached reference is returned.
    /// </summary>
    public GameUnitConnector connector
    {
        get
        {
            if (!_hasConnector)
            {
                _connector = GetComponent<GameUnitConnector>();
                if (_connector) _hasConnector = true;
            }
            return _connector;
        }
    }

    /// <summary>
    /// isMarker is set before the component is removed immediately, so it is already true during
    /// the destroy callbacks.
    /// </summary>
    public void OnMarker()
    {
        isMarker = true;
        DestroyImmediate(this);
    }

    Vector3 cachedLiquidPoint;
    int cachedLiquidPointFrame;
    /// <summary>
    /// Casts from 2 units above the object down to 2 below. A liquid surface, with triggers
    /// included, takes precedence over map geometry, with triggers ignored. If neither is hit, the
    /// object's own position is used. The result is reused for the rest of the frame.
    /// </summary>
    public Vector3 getLiquidPoint()
    {
        if (cachedLiquidPointFrame != Time.frameCount)
        {
            RaycastHit lr;
            
            Vector3 st = myTransform.position + Vector3.up * 2;
            if (Physics.Raycast(st, Vector3.down, out lr, 4.0f, (1 << GameOptions.liquidLayer), QueryTriggerInteraction.Collide))
            {
                cachedLiquidPoint = lr.point;
            }
            else if(Physics.Raycast(st, Vector3.down, out lr, 4.0f, (1 << GameOptions.mapLayer), QueryTriggerInteraction.Ignore))
            {
                cachedLiquidPoint = lr.point;
            }
            else
            {
                cachedLiquidPoint = myTransform.position;
            }
            cachedLiquidPointFrame = Time.frameCount;
        }
        return cachedLiquidPoint;
    }

    SpatialPartitioner.GridPoint cachedGroundPoint;
    int cachedGroundPointFrame;
    /// <summary>
    /// A Variable ground cell in the grid is resolved by a direct check at the exact position. The
    /// result is cached per frame.
    /// </summary>
    public SpatialPartitioner.GridPoint getGroundGridPoint()
    {
        if (cachedGroundPointFrame != Time.frameCount)
        {
            Vector3 p = myTransform.position;
            cachedGroundPoint = SpatialPartitioner.queryGrid(p.x, p.z);
            if(cachedGroundPoint.ground == Grounds.Variable)
            {
                cachedGroundPoint = SpatialPartitioner.directPositionCheck(myTransform.position);
            }
            cachedGroundPointFrame = Time.frameCount;
        }
        return cachedGroundPoint;
    }

    /// <summary>
    /// Returns how far contactPoint sits above the map or decoration surface under the object. If
    /// the ray misses, lr.point stays at zero and the result is contactPoint.y.
    /// </summary>
    public virtual float getControllerHeight(Vector3 contactPoint)
    {
        RaycastHit lr;

        Physics.Raycast(new Vector3(myTransform.position.x, myTransform.position.y + 2, myTransform.position.z), Vector3.down, out lr, 4.0f, (1 << GameOptions.mapLayer|1 << GameOptions.mapDecorationLayer));

        return contactPoint.y - lr.point.y;
    }

    protected void OnDestroy()
    {
        _OnDestroy();
    }

    public virtual void _OnDestroy()
    {
    }
}

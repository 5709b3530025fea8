/*
 * Holds camera settings and a single CameraMan reached through S, which finds the instance in the
 * scene on first use. Initialize must be called first: it caches Camera.main and the zoom and
 * smoothing values, and with camDebug on it spawns coloured debug spheres. The follow-target
 * setters, SetZoom, SetPosition and ScreenToWorldPoint then either store targets and values or act
 * on that cached camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraMan : MonoBehaviour
{
    /// <summary>
    /// Cached instance returned by S; it stays null until S first runs a scene search.
    /// </summary>
    protected static CameraMan _self;
    public bool _________SFONDO________;
    public float sfondoSpeedScaleHorizontal;
    public Transform sfondoObj;

    public float levelWidth;
    public float levelHeight;
    public float sfondoWidth;
    public float sfondoHeight;
    public float levelStartH;
    public float levelEndH;
    public float levelStartV;
    public float levelEndV;
    public float myvalH;
    public float myvalV;
    public float currentPosH;
    public float camvalH;

    public float bottom;
    public float top;

    public bool _________CAMERA________;
    public Vector3 globalOffset;
    public Vector3 runtimeOffset;
    public float defaultCameraSize;
    public float cameraWidthInWorldUnits;
    public float cameraHeightInWorldUnits;

    public bool _________TARGETS________;
    public Transform myMainTarget;
    public float smoothFollowTime;
    public float smoothZoomTime;
    private float savedSmoothZoomTime;
    public float enemyDistanceToEngageCam;
    public float playerSpeedCameraTime;
    public float playerSpeedMultiplier;
    public float zoomMulEnemies;
    public float zoomMulShops;
    public float shopZoomDistance;

    public bool _________DEBUG_________;

    public bool initialized;
    bool settingZoom;
    public float currentZoom;
    public float defaultZoom;
    public float wantedZoom;
    private float v;

    public bool stopped;
    public bool camDebug;
    public bool locatedEnemies;
    public bool locatedShops;
    public float targetSpeedToCameraScale = 1;

    public Vector3 targetSpeed;
    public Vector3 currentSpeed;
    public Camera myCam;
    private Vector3 cv;
    private Vector3 ve;
    private Vector3 vs;
    public GameObject debugCameraCenter;
    public List<GameObject> debugCameraEnemies;
    public GameObject debugCameraMainTarget;
    public GameObject debugCameraWantedTarget;
    public GameObject debugCameraCurrentEnemyAverage;
    public GameObject debugCameraWantedEnemyAverage;
    public List<int> targets;

    public Vector3 currentEnemyAverage;
    public Vector3 wantedEnemyAverage;
    private Vector3 oldTargetPosition;
    private float elapsedSpeed;

    public static CameraMan S
    {
        get
        {
            // Searches the scene only while nothing is cached; if the search finds none, _self
            // stays null and the next read searches again.
            if (_self == null)
            {
                CameraMan obj = (CameraMan)FindObjectOfType(typeof(CameraMan));
                _self = obj;
            }
            return _self;
        }
    }

    void CalcolaSfondo()
    {
    }

    public void SetCameraSize(float _camerasize)
    {
    }

    /// <summary>
    /// Builds one marker: loads the DebugSphere resource, clones it at _startPosition, scales it
    /// evenly by _scale, parents it (null leaves it at scene root) and tints its renderer's _Color.
    /// It is called only from branches guarded by camDebug.
    /// </summary>
    GameObject myAddDebugSphere(Transform _parent, Color _color, Vector3 _startPosition, float _scale)
    {
        GameObject go = ResourceManager.loadGameObject("DebugSphere");
        GameObject tempGO = (GameObject)Instantiate(go, _startPosition, Quaternion.identity);
        tempGO.transform.localScale = new Vector3(_scale, _scale, _scale);
        tempGO.transform.parent = _parent;
        tempGO.GetComponent<Renderer>().material.SetColor("_Color", _color);
        return tempGO;
    }

    /// <summary>
    /// Must run before SetPosition or ScreenToWorldPoint, because both use the camera cached here.
    /// The initial zoom seeds both currentZoom and wantedZoom, so the two start equal.
    /// </summary>
    public void Initialize(float _zoomTime, float _followTime,  float _initialZoom, float _defaultZoom, float _defaultCameraSize)
    {
        locatedEnemies = false;
        locatedShops = false;
        defaultCameraSize = _defaultCameraSize;
        smoothFollowTime = _followTime;
        smoothZoomTime = _zoomTime;
        savedSmoothZoomTime = smoothZoomTime;
        myCam = Camera.main;
        // Orthographic sort mode orders transparent objects by distance along the camera's view
        // direction rather than from its position.
        myCam.transparencySortMode = TransparencySortMode.Orthographic;

        currentZoom = _initialZoom;
        wantedZoom = _initialZoom;
        defaultZoom = _defaultZoom;

        initialized = true;
        if (camDebug)
        {
            // The centre marker is parented to the camera so it moves with it; the other three sit
            // at the world origin.
            debugCameraCenter = myAddDebugSphere(myCam.transform, Color.yellow, new Vector3(myCam.transform.position.x, myCam.transform.position.y, 0), 0.1f);
            debugCameraWantedTarget = myAddDebugSphere(null, Color.green, new Vector3(0, 0, 0), 0.2f);
            debugCameraCurrentEnemyAverage = myAddDebugSphere(null, Color.cyan, new Vector3(0, 0, 0), 0.4f);
            debugCameraWantedEnemyAverage = myAddDebugSphere(null, Color.red, new Vector3(0, 0, 0), 0.8f);
        }
        CalcolaSfondo();
    }

    public void Update()
    {
    }
    
    /// <summary>
    /// Sets the wanted zoom.
    /// </summary>
    /// <param name="_zoom">Zoom.</param>
    public void SetZoom(float _zoom)
    {
        // Only the target value changes; currentZoom is left as it is.
        wantedZoom = _zoom;
    }

    /// <summary>
    /// Sets the main target to follow.
    /// </summary>
    /// <param name="_target">Target.</param>
    public void SetMainTargetToFollow(Transform _target)
    {
        myMainTarget = _target;
        // Positions are seeded only for a non-null target; runtimeOffset is reset to zero either
        // way, unlike the overload that takes an offset.
        if (_target != null)
        {
            oldTargetPosition = myMainTarget.transform.position;
            currentEnemyAverage = myMainTarget.transform.position;
        }
        runtimeOffset = new Vector3(0, 0, 0);
        if (camDebug)
        {
            debugCameraMainTarget = myAddDebugSphere(myMainTarget, Color.blue, new Vector3(myMainTarget.transform.position.x, myMainTarget.transform.position.y, 0), 0.3f);
        }
    }

    public void SetPosition(Vector3 _position)
    {
        // Keeps the camera's current z, so only its x and y move.
        myCam.transform.position = new Vector3(_position.x, _position.y, myCam.transform.position.z);
    }

    /// <summary>
    /// Unlike the one-argument form, this needs a non-null target, keeps currentEnemyAverage and
    /// spawns no debug marker.
    /// </summary>
    public void SetMainTargetToFollow(Transform _target, Vector3 _offset)
    {
        myMainTarget = _target;
        runtimeOffset = _offset;
        oldTargetPosition = myMainTarget.transform.position;
    }
    
    public Vector3 ScreenToWorldPoint(Vector3 _screen)
	{
        return myCam.ScreenToWorldPoint(_screen);
    }
}

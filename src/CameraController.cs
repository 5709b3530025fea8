/*
 * Drives a single overhead follow camera that frames every tracked target, and shares what it sees
 * with gameplay code through static state. Each tracked object is followed through a proxy
 * CameraGhost. In LateUpdate the camera bounds the ghosts, moves toward their center, and derives
 * a zoom from their spread or from the saved zoom level. It then records the ground point it looks
 * at and the rectangle around it. Update runs first in a frame and uses the ground point from the
 * previous LateUpdate to find which characters are on camera and which of them are within aggro
 * range of each other. Other methods keep players near the view, warp stragglers to the leader,
 * add and remove ghosts, and switch the 3D, shake, glitch and Gameboy effects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;
using System.Linq;

/// <summary>
/// Static members are read through Self and singletonExists, so only the last instance to run Awake
/// is the one the static helpers use.
/// </summary>
public class CameraController : MonoBehaviour {


    /// <summary>
    /// Fixed buffer for Physics.OverlapBoxNonAlloc. Hits beyond 1000 colliders are dropped, and the
    /// buffer is never reallocated.
    /// </summary>
    static Collider[] cameraZoneColliders = new Collider[1000];
    /// <summary>
    /// Characters found on camera by the last updateTargetingInCameraCharacters. Only the first
    /// inCameraCharactersCount entries are current. Later slots can still hold references from
    /// earlier frames.
    /// </summary>
    public static CharacterController[] inCameraCharacters = new CharacterController[1000];
    public static int inCameraCharactersCount = 0;

    [Header("Generic")]
    public Camera[] allCameras;
    public Camera gameboyFillCam;
    public Camera shadowsCam;

    /// <summary>
    /// Count of saved zoom steps. zoomLevel clamps to 0..3, and solo zoom divides by zoomLevels *
    /// 2.
    /// </summary>
    public const int zoomLevels = 4;
    /// <summary>
    /// The fovLevel setter clamps to 0..fovLevels-1, so with 2 only setups 0 and 1 can be reached
    /// through it, even though setupFovLevel handles 0 to 3.
    /// </summary>
    public const int fovLevels = 2;

    [Header("Effects Handles")]
    [Space(15)]
    public Fisheye fisheyeEffect;
    public BlurOptimized blurEggect;
    public NoiseAndScratches noiseEffect;
    public Colorful.ChromaticAberration chromaticAberration3dEffect;
    public Transform particleEffectsTransform;
    public ParticleSystem rainEffect;
    public ParticleSystem snowEffect;
    public ParticleSystem bubblesEffect;
    public ParticleSystem fireSparksEffect;
    public ParticleSystem spaceEffect;

    public Colorful.Glitch glitchEffect;
    public Colorful.ComicBook comicEffect;
    public Colorful.AnalogTV analogTvEffect;
    public Colorful.Wiggle wiggleEffect;

    public float glithcEffectDistance;
    
    [Space(15f)]
    public bool _____CAMERA_____;
    

    public float maxFovZoom;
    public float enlargedMaxFov;
    public float minFovZoom;
    public float tgtSqrDstMinZoom;
    public float tgtSqrDstMaxZoom;

    public float soloZoomSpeed;
    public AnimationCurve borderZoomCurve;
    public float verticalCameraTargetBias = -1.5f;

    public float defFollowtime;
    public AnimationCurve followTimeCurve;
	public float maxFollowSpeed;

    public float curZoomTime;

    public float camY;

    public float botPlayableAnchor;
    public float topPlayableAnchor;
    public float rightPlayableAnchor;
    public float leftPlayableAnchor;
    public float fovLeftRightBorderMinCorrection;
    public float fovLeftRightBorderMaxCorrection;
    public float viewportSafeBorder;
    public float viewportWarpBorder;
    /// <summary>
    /// Always negative (-(level+1) * 0.05), so multiplying viewportSafeBorder by it shrinks the top
    /// and bottom margins in checkPlayersCameraBounds.
    /// </summary>
    private float viewportBorderFovFactor;

    public float warpWarningTime;

    public bool _____TARGET_____;


    public float deathGhostOutTime;
    public float respawnGhostInTime;
    public float warpGhostTime;

    /// <summary>
    /// One ghost per tracked object. LateUpdate frames only these, and removes flagged ones during
    /// its loop.
    /// </summary>
    public List<CameraGhost> cameraTargets;

    public Vector3 shadowsCamEulers;
    public Vector3 shadowsCamOffset;

    public bool _____DEBUG_____;
    public Vector3 groundWatchedPoint;
    
    
    /// <summary>
    /// While true, LateUpdate snaps position and zoom with no smoothing until immediateElapsed
    /// passes 0.5 seconds of gameplay time.
    /// </summary>
    bool immediate = false;
    public float immediateElapsed;
    
    public Vector3 wantedTarget;
    /// <summary>
    /// Smoothed camera position. It is written to transform.position every LateUpdate and already
    /// includes the shake offset.
    /// </summary>
    Vector3 currentPos;

    public float currentZoom;
    public float wantedZoom;

    public float tgtSqrDstCurZoom;
    /// <summary>
    /// Velocity state owned by the SmoothDamp calls for position and zoom. It must persist between
    /// frames.
    /// </summary>
    Vector3 vcam;
    float vzoom = 0;


    public bool _____SHAKE_____;
    public float shake;
    public float shakeAmount = 0.7f;
    public float shakeRotIntensity = 0.7f;
    public float decreaseFactor = 1f;
    Vector3 originalPos;
    Quaternion originalRotation;
    public bool shaking;
    /// <summary>
    /// Multiplies currentZoom when writing fieldOfView. It stays 1 here.
    /// </summary>
    float fovMul = 1f;
    
    /// <summary>
    /// Cleared in OnDestroy. The static extended-rect checks then report everything as inside.
    /// </summary>
    public static bool singletonExists = false;

    protected static CameraController _self;

    public Vector2[] playersScreenPositions = new Vector2[4];
    public float[] playersRelativeDistances = new float[4];

	/// <summary>
	/// Rough half size of the ground area the camera can overlook at maximum zoom. It is recomputed
	/// in setupFovLevel.
	/// </summary>
	[HideInInspector] public float maxOverlookSize;

    public Camera camera;

    /// <summary>
    /// Reused list of ghosts flagged for recycling. It exists so cameraTargets is not modified
    /// while LateUpdate iterates it.
    /// </summary>
    List<CameraGhost> ghostsToRemove = new List<CameraGhost>();

    [HideInInspector] private Transform _transform;

    VignetteAndChromaticAberration vignetteAndChromAberr;
    AudioHighPassFilter audioRadioFilterHigh;
    AudioLowPassFilter audioRadioFilterLow;
    AudioDistortionFilter audioRadioFilterBoost;

    private float originalNearPlane;
    private float originalYpos;

    bool switching3dEffect;
    bool current3dModeStatus;
    float threeDmodeTimer;

    /// <summary>
    /// 1 normally, camera.aspect in Gameboy mode. It divides both zoom distance thresholds.
    /// </summary>
    float aspectRatioCorrection = 1f;

    /// <summary>
    /// Saved zoom step used only when there is a single target and no dialog pause.
    /// </summary>
    int selectedZoomLevel;
    int currentFovLevel;

    public static CameraController Self
    {
        get
        {
            return _self;
        }
    }

    /// <summary>
    /// Half extents of the overlap box used to find on-camera characters. The rect half sizes are
    /// copied here once in Awake, so changing them later does not resize this box.
    /// </summary>
    Vector3 playingBoxBounds;
    float cameraTargetingBoxBoundLeft;
    float cameraTargetingBoxBoundRight;
    float cameraTargetingBoxBoundUp;
    float cameraTargetingBoxBoundDown;

    public Transform transform
    {
        get { return _transform; }
    }

    /// <summary>
    /// Registers this instance as the singleton and caches its transform. The transform property
    /// below reads that cache, so nothing may use it before Awake.
    /// </summary>
    void Awake()
    {
        _self = this;
        _transform = gameObject.transform;
        singletonExists = true;

        camera = GetComponent<Camera>(); //Assigns all the components to their respective variables.

        playingBoxBounds = new Vector3(extendedCameraRectHalfX, 15, extendedCameraRectHalfZ);
    }


	/// <summary>
	/// Fixes the camera rotation and applies the saved zoom and view setup. It also fetches the
	/// audio filters that SetGameboyMode later toggles, so that method needs Start to have run.
	/// </summary>
	void Start()
    {
		camera.transparencySortMode = TransparencySortMode.Orthographic;
        originalRotation = Quaternion.Euler(GameOptions.Self.cameraFixedRotation);

        transform.localRotation = originalRotation;
        
        // Reads the saved "SinglePlayerZoom" value, defaulting to 1 and clamped to 0..3.
        selectedZoomLevel = zoomLevel;
        // The fovLevel getter returns the constant 1, so this sets up level 1 and also requests an
        // immediate snap.
        setupFovLevel(fovLevel);

        particleEffectsTransform.rotation = Quaternion.identity;

        audioRadioFilterHigh = GameOptions.Self.audioListener.GetComponent<AudioHighPassFilter>();
        audioRadioFilterLow = GameOptions.Self.audioListener.GetComponent<AudioLowPassFilter>();
        audioRadioFilterBoost = GameOptions.Self.audioListener.GetComponent<AudioDistortionFilter>();
    }

    /// <summary>
    /// Runs before LateUpdate in the same frame. Targeting therefore uses the groundWatchedPoint
    /// computed during the previous frame's LateUpdate.
    /// </summary>
    void Update() 
    {
        // While loading, neither targeting nor the effect timers advance.
        if(GamePlayManager.loadingDelayed)
        {
            return;
        }

        updateTargetingInCameraCharacters();
        // set3dMode(false) runs every frame once the timer is spent. It returns at once when the
        // mode is already off, so the off transition starts only once.
        if(threeDmodeTimer>0)
        {
            threeDmodeTimer -= EvilTimer.gameplayTimer.deltaTime;
        }
        else
        {
            set3dMode(false);
        }
        if (glitchEffect.enabled)
        {
            manageGlitchEffectIntensity();
        }

		// The shadow camera keeps a fixed offset and angle from the point the main camera looks
		// at. It is not parented to it.
		shadowsCam.transform.position = groundWatchedPoint + shadowsCamOffset;
        shadowsCam.transform.eulerAngles = shadowsCamEulers;
    }

    public void toggleAllCameras(bool enable)
    {
        for (int i = 0; i < allCameras.Length; i++)
        {
            allCameras[i].enabled = enable;
        }
    }

    /// <summary>
    /// Turns the chromatic 3D look on for timer seconds of gameplay time. A new call restarts the
    /// countdown.
    /// </summary>
    public void activate3dMode(float timer)
    {
        set3dMode(true);
        threeDmodeTimer = timer;
    }

    /// <summary>
    /// Setting clamps the value, saves it as "SinglePlayerFov", rebuilds the view parameters and
    /// snaps the camera. Reading always yields 1.
    /// </summary>
    public int fovLevel
    {
		get { return 1; }
		set 
		{
			int val = Mathf.Clamp(value, 0, fovLevels - 1);
			EvilFileSystem.Self.PPSetInt("SinglePlayerFov", val);
			EvilFileSystem.Self.PPSave();
            setupFovLevel(val);
            SetImmediatePosToTarget();
        }
    }

    /// <summary>
    /// Backed directly by saved data, so reads always reflect the stored value clamped to
    /// 0..zoomLevels-1.
    /// </summary>
    public int zoomLevel
    {
		get 
		{
			return Mathf.Clamp(EvilFileSystem.Self.PPGetInt("SinglePlayerZoom", 1), 0, zoomLevels - 1);
        }
		set 
		{
			int val = Mathf.Clamp(value, 0, zoomLevels - 1);
			EvilFileSystem.Self.PPSetInt("SinglePlayerZoom", val);
			EvilFileSystem.Self.PPSave();

			// Takes effect on the next LateUpdate when the camera is in solo-target framing.
			selectedZoomLevel = val;
            SetImmediatePosToTarget();
        }
    }

    /// <summary>
    /// Frames all ghosts each frame. It first bounds them on the camera plane and in world space,
    /// removes recycled ghosts, and picks a target point and zoom. It then smooths or snaps toward
    /// them and publishes groundWatchedPoint and the extended rect.
    /// </summary>
    void LateUpdate()
    {
        // With no targets, position, zoom, groundWatchedPoint and the extended rect all keep their
        // last values.
        if (cameraTargets.Count < 1)
            return;

        // The snap window counts only while immediate is set. SetImmediatePosToTarget resets it to
        // 0.
        if (immediate)
            immediateElapsed += EvilTimer.gameplayTimer.deltaTime;

        // Sentinels, so Min/Max still work when the first entry is a recycled ghost and the i == 0
        // seeding branch is skipped.
        float minX = 10000f;
        float maxX = -10000f;
        float minZ = 10000f;
        float maxZ = -10000f;


        float minWorldX = 10000f;
        float maxWorldX = -10000f;
        float minWorldZ = 10000f;
        float maxWorldZ = -10000f;
        float minWorldY = 10000f;
        float maxWorldY = -10000f;

		ghostsToRemove.Clear();

        for (int i = 0, l = cameraTargets.Count; i < l; i++)
        {
            // The ghost updates its own position from its link before being measured, so this
            // frame's bounds use current positions.
            cameraTargets[i].syncLinkedPosition();

			// Flagged ghosts are neither measured nor removed here. They are collected and handled
			// after the loop.
			if (cameraTargets [i].isFlaggedForRecycle) {
				ghostsToRemove.Add (cameraTargets [i]);
				continue;
			}

            Vector3 posOnCamera = Vector3.zero;
            Vector3 posInWorld = Vector3.zero;

            posInWorld = cameraTargets[i].transform.position;
            // Bounds are taken on the camera's height plane rather than on the ground, so a tall
            // target and a low one line up as the tilted camera sees them.
            posOnCamera = worldToCameraPlane(posInWorld);

            if (i == 0)
            {
                minX = posOnCamera.x;
                maxX = posOnCamera.x;
                minZ = posOnCamera.z;
                maxZ = posOnCamera.z;
                minWorldX = posInWorld.x; //Setting up the boundaries of the world.
                maxWorldX = posInWorld.x;
                minWorldZ = posInWorld.z;
                maxWorldZ = posInWorld.z;
                minWorldY = posInWorld.y;
                maxWorldY = posInWorld.y;
            }
            else
            {
                minX = Mathf.Min(minX, posOnCamera.x);
                maxX = Mathf.Max(maxX, posOnCamera.x);
                minZ = Mathf.Min(minZ, posOnCamera.z);
                maxZ = Mathf.Max(maxZ, posOnCamera.z);
                minWorldX = Mathf.Min(minWorldX, posInWorld.x); //Gets the minimum value if you compare a value (the first one) with the following values.
                maxWorldX = Mathf.Max(maxWorldX, posInWorld.x); //Gets the maximum value if you compare a value (the first one) with the following values.
                minWorldZ = Mathf.Min(minWorldZ, posInWorld.z);
                maxWorldZ = Mathf.Max(maxWorldZ, posInWorld.z);
                minWorldY = Mathf.Min(minWorldY, posInWorld.y);
                maxWorldY = Mathf.Max(maxWorldY, posInWorld.y);
            }
        }

		// Each flagged ghost leaves the list and is returned to SceneManager, which is how
		// removeTrackingTargetGhost finally takes effect.
		for (int i = 0, l = ghostsToRemove.Count; i < l; i++) {
			cameraTargets.Remove (ghostsToRemove [i]);
			SceneManager.Self.NewRemoveGamePrefab (ghostsToRemove [i].gameObject, false);
		}

        // Shifts the target point in Z by view level and spread. Example: level 1, bias -1.5,
        // spread 0.5 gives 0.5 - 0.75 - 1 = -1.25.
        float cameraBiasWithZoom = (currentFovLevel * 0.5f + verticalCameraTargetBias *  tgtSqrDstCurZoom - 1);

        // The camera aims at the center of the targets' camera-plane bounds, held at height camY.
        wantedTarget = new Vector3((maxX + minX) / 2, camY, (maxZ + minZ) / 2 + cameraBiasWithZoom);

        // Several targets, or a dialog pause, zoom by how far apart they are. A single target
        // zooms by the saved level.
        if (cameraTargets.Count > 1 || GamePlayManager.dialogPauseActive)
        {
            float maxZoomValue = maxFovZoom;

            float distX, distY;
            distX = Mathf.Abs(maxX - minX);
            distY = Mathf.Abs(maxZ - minZ);

            // Diagonal of the bounds, normalised between the min and max distance thresholds.
            // Example at level 0 (2.5 and 25): a 9 by 12 spread gives 15, then (15 - 2.5) / 22.5 ≈
            // 0.56, and a linear curve gives a zoom of about 1.2 + 0.8 × 0.56 ≈ 1.64.
            tgtSqrDstCurZoom = Mathf.Sqrt(distX * distX + distY * distY);
            // InverseLerp clamps, so spreads below the minimum give 0 and spreads above the
            // maximum give 1. A larger aspectRatioCorrection lowers both thresholds, so the camera
            // zooms out sooner.
            tgtSqrDstCurZoom = Mathf.InverseLerp(tgtSqrDstMinZoom / aspectRatioCorrection, tgtSqrDstMaxZoom / aspectRatioCorrection, tgtSqrDstCurZoom);
            wantedZoom = Mathf.Lerp(minFovZoom, maxZoomValue, borderZoomCurve.Evaluate(tgtSqrDstCurZoom));
        }
        else
        {
            // Maps zoom step 0..3 to 0, 0.125, 0.25 or 0.375, so solo framing never uses more than
            // the lower part of the zoom range.
            float singleZoomCorrection = selectedZoomLevel/((float)zoomLevels * 2);
            // Eased on the interface timer, so it still converges while the gameplay timer is
            // paused. Example: level 1 at view level 1 settles at 4 + 2 × 0.125 = 4.25.
            tgtSqrDstCurZoom = Mathf.Lerp(tgtSqrDstCurZoom, singleZoomCorrection, EvilTimer.interfaceTimer.deltaTime * soloZoomSpeed);
            wantedZoom = Mathf.Lerp(minFovZoom, maxFovZoom, tgtSqrDstCurZoom);
        }

        // Follow time scales with spread through followTimeCurve. SmoothDamp speed is capped at
        // maxFollowSpeed and stepped with gameplay delta time, while zoom uses Unity's own frame
        // delta.
        if (!immediate)
        {
            float followTargetTime = defFollowtime * followTimeCurve.Evaluate(tgtSqrDstCurZoom);
            currentPos = Vector3.SmoothDamp(currentPos, wantedTarget, ref vcam, followTargetTime, maxFollowSpeed, EvilTimer.gameplayTimer.deltaTime);
            // The shake offset is folded into currentPos itself, so the next SmoothDamp pulls it
            // back toward the target.
            currentPos += shakeBias;
            
            currentZoom = Mathf.SmoothDamp(currentZoom, wantedZoom, ref vzoom, curZoomTime);
        }
        else
        {
            // During the snap window the camera sits exactly on the target plus shake. After 0.5
            // seconds it returns to smoothing.
            currentPos = wantedTarget + shakeBias;

            if (immediateElapsed > 0.5f)
            {
                immediate = false;
            }
            currentZoom = wantedZoom;
        }

        transform.position = currentPos;

        // Small FOV values, such as 4 to 6 degrees at level 1, seen from a distant height give a
        // near-flat overhead look.
        camera.fieldOfView = (currentZoom * fovMul);

        Ray camRay = new Ray(transform.position, transform.forward);
        // The distance along the view ray to the ground is camY / sin(pitch), written as a cosine
        // of 90 - pitch. Example: camY 93.5 at a 60-degree pitch gives 93.5 / 0.866 ≈ 108.
        groundWatchedPoint = camRay.GetPoint((camY) / Mathf.Cos((90 - transform.rotation.eulerAngles.x) * Mathf.Deg2Rad));
        // Removes the framing bias, so groundWatchedPoint follows the targets rather than the
        // shifted aim.
        groundWatchedPoint.z -= cameraBiasWithZoom;

        particleEffectsTransform.position = groundWatchedPoint + Vector3.up * 20;
        
        // Static so the static rect checks can run without a reference to the camera.
        extendedMaxX = groundWatchedPoint.x + extendedCameraRectHalfX;
        extendedMinX = groundWatchedPoint.x - extendedCameraRectHalfX;

        extendedMaxZ = groundWatchedPoint.z + extendedCameraRectHalfZ;
        extendedMinZ = groundWatchedPoint.z - extendedCameraRectHalfZ;

        // The audio listener sits at the center of the targets' world-space box, not at the
        // camera.
        Vector3 posInWorld2 = new Vector3((minWorldX + maxWorldX) / 2f, (minWorldY + maxWorldY) / 2f, (minWorldZ + maxWorldZ) / 2f);
        GameOptions.Self.audioListener.gameObject.transform.position = posInWorld2;
    }
    
    /// <summary>
    /// The bound named Left holds the larger X and Right the smaller, so this returns true when the
    /// point lies inside the box along both axes.
    /// </summary>
    public bool isObjectInsideTargetingCameraBox(float posX, float posZ)
    {
        if (posX > cameraTargetingBoxBoundLeft)
        {
            return false;
        }
        if (posX < cameraTargetingBoxBoundRight)
        {
            return false;
        }
        if (posZ > cameraTargetingBoxBoundUp)
        {
            return false;
        }
        if (posZ < cameraTargetingBoxBoundDown)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the on-camera character list and each non-player's list of in-range characters. It
    /// requires groundWatchedPoint, so it gives meaningful results only after LateUpdate has run
    /// once.
    /// </summary>
    void updateTargetingInCameraCharacters()
    {
        cameraTargetingBoxBoundLeft = groundWatchedPoint.x + extendedCameraRectHalfX;
        cameraTargetingBoxBoundRight = groundWatchedPoint.x - extendedCameraRectHalfX;
        cameraTargetingBoxBoundUp = groundWatchedPoint.z + extendedCameraRectHalfZ;
        cameraTargetingBoxBoundDown = groundWatchedPoint.z - extendedCameraRectHalfZ;
        
        // Finds colliders on the character and pickable layers, triggers included, within the box
        // around the watched ground point.
        int collderCount = Physics.OverlapBoxNonAlloc(groundWatchedPoint, 
                                                       playingBoxBounds,
                                                       cameraZoneColliders,
                                                       Quaternion.identity,
                                                       (1 << GameOptions.characterLayer | 1 << GameOptions.pickableLayer),
                                                       QueryTriggerInteraction.Collide);

        // The count is reset before refilling. Readers of inCameraCharacters see a consistent set
        // only between calls.
        inCameraCharactersCount = 0;
        for (int i = 0; i < collderCount; i++)
        {
            // One character can own several colliders, so the same character can be found more
            // than once.
            var foundChara = SceneManager.GetRootGameObject(cameraZoneColliders[i].transform).GetComponent<CharacterController>();
            if (foundChara != null && foundChara.characterType != CharacterController.CharacterType.Decoration && 
                                      !foundChara.characterPrefab.isNeutralElement && 
                                      foundChara.characterType != CharacterController.CharacterType.Trap &&
                                      foundChara.s_dialogAllowed.asBool == false)
            {
                // In-range lists are cleared here, before the pair pass below refills them, so
                // stale neighbours do not carry over between frames.
                if(foundChara.characterType != CharacterController.CharacterType.Player &&
                   foundChara.targetingBehaviour != null)
                {
                    foundChara.targetingBehaviour.inRangeCameraCharacters.Clear();
                }
            
                inCameraCharacters[inCameraCharactersCount++] = foundChara;

                //This doesn't create a reference, as myTransform.position is a Vector3 struct
                //it creates a new variable with the same values.
                foundChara.currentTargetingFramePosition = foundChara.myTransform.position;
            }
        }

        // Each unordered pair is visited once. The squared distance is computed once and tested
        // against each side's own aggro range. Example: range 5 becomes 25, so characters 4 apart
        // (16) are in range.
        for(int i = 0; i < inCameraCharactersCount - 1; i++)
        {
            var characterA = inCameraCharacters[i];
            var aggroRangeSquared = characterA.s_aggroRange.asFloat;
            aggroRangeSquared *= aggroRangeSquared;
            
            for(int j = i + 1; j < inCameraCharactersCount; j++)
            {
                var characterB = inCameraCharacters[j];
                // Skips duplicate entries from characters that had more than one collider hit.
                if(characterA == characterB)
                    continue;

                var xDistance = (characterA.currentTargetingFramePosition - characterB.currentTargetingFramePosition).sqrMagnitude;

                // Players never collect targets, and invulnerable characters are never added as
                // targets.
                if(characterA.characterType != CharacterController.CharacterType.Player &&
                   !characterB.characterPrefab.invulnerable &&
                   characterA.targetingBehaviour != null &&
                   xDistance < aggroRangeSquared)
                {
                    characterA.targetingBehaviour.inRangeCameraCharacters.Add(characterB);
                }
                if(characterB.characterType != CharacterController.CharacterType.Player &&
                   !characterA.characterPrefab.invulnerable &&
                   characterB.targetingBehaviour != null)
                {
                    var bAggroRange = characterB.s_aggroRange.asFloat;
                    bAggroRange *= bAggroRange;
                    if(xDistance < bAggroRange)
                    {
                        characterB.targetingBehaviour.inRangeCameraCharacters.Add(characterA);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets pc's four movement locks from where its camera lock sits in the viewport. Then, with a
    /// timer and BelsalorGameplay present outside the arena, it warns about and warps a non-leader
    /// player who is too far from the leader.
    /// </summary>
    public void checkPlayersCameraBounds(PlayerController pc, TimeBuildupEvent thisPlayerTimer = null)
    {
        // Locks are recomputed from scratch each call. Xn, Xp, Zn and Zp block movement toward the
        // left, right, bottom and top edges.
        pc.lockXn = false;
        pc.lockXp = false;
        pc.lockZn = false;
        pc.lockZp = false;

        Vector3 posInWorld = pc.myTransform.position;

        CharacterPrefab lefty = pc.characterPrefab;

        // The locks are tested on the camera lock point. The body position is used only to measure
        // the collider's size on screen.
        Vector3 posOnScreenCameraLook = camera.WorldToViewportPoint(lefty.cameraLock.position);
        Vector3 posOnScreenWorld = camera.WorldToViewportPoint(posInWorld);
        
        // Converts the collider's half extents into viewport fractions, so the edge margin grows
        // with how large the character appears.
        Vector3 halfSize = lefty.characterCollider.bounds.extents;
        Vector3 damnedVector3 = pc.myTransform.position;
        damnedVector3.x += halfSize.x;
        float circleOffsetScreenOffsetX = Mathf.Abs((camera.WorldToViewportPoint(damnedVector3) - posOnScreenWorld).x);
        damnedVector3 = pc.myTransform.position;
        damnedVector3.y += halfSize.y;
        float circleOffsetScreenOffsetY = Mathf.Abs((camera.WorldToViewportPoint(damnedVector3) - posOnScreenWorld).y);



        // The side margin grows toward the top of the screen. Example: the arena at level 1 (0.07,
        // 0) at viewport y 0.5 adds 0.035 to each side.
        float perspectiveOffsetX = (fovLeftRightBorderMaxCorrection - fovLeftRightBorderMinCorrection) * posOnScreenCameraLook.y;
        float leftLimitWithPerspective = leftPlayableAnchor + fovLeftRightBorderMinCorrection + perspectiveOffsetX;
        float rightLimitWithPerspective = rightPlayableAnchor - fovLeftRightBorderMinCorrection - perspectiveOffsetX;

        // This value is negative, so it tightens the top and bottom thresholds. Example: level 1
        // gives -0.1, and a safe border of 0.05 gives -0.005.
        float safeBorderFovOffset = viewportSafeBorder * viewportBorderFovFactor;
        if (posOnScreenCameraLook.x <= leftLimitWithPerspective + circleOffsetScreenOffsetX + viewportSafeBorder)
        {
            pc.lockXn = true;
        }
        if (posOnScreenCameraLook.x >= rightLimitWithPerspective - circleOffsetScreenOffsetX - viewportSafeBorder)
        {
            pc.lockXp = true;
        }
        if (posOnScreenCameraLook.y <= botPlayableAnchor + circleOffsetScreenOffsetY + viewportSafeBorder + safeBorderFovOffset)
        {
            pc.lockZn = true;
        }
        if (posOnScreenCameraLook.y >= topPlayableAnchor - circleOffsetScreenOffsetY - viewportSafeBorder - safeBorderFovOffset)
        {
            pc.lockZp = true;
        }

        // Locking applies everywhere. Warping needs a timer and a running BelsalorGameplay, and
        // never happens in the arena.
        if (thisPlayerTimer == null || BelsalorGameplay.Self == null)
        {
            // Callers without a timer get only the locks.
            return;
        }

        if(ArenaGameplay.Self != null)
        {
            return;
        }

        // With no leader, no warning or warp occurs.
        PlayerController leaderPlayer = BelsalorGameplay.Self.getLeaderPlayerPC();
        if (leaderPlayer != null)
        {
            // The leader is never warped, and any pending countdown for it is cancelled.
            if (pc == leaderPlayer)
            {
                thisPlayerTimer.CancelEvent();
                pc.disableWrapWarning();
            }
            else
            {
                // Pixel distance between the two players' ghosts. Players within 80% of the screen
                // height of the leader are not warned.
                float screenProximity = Vector3.Distance(camera.WorldToScreenPoint(findExistingTarget(pc).targetTransform.position), camera.WorldToScreenPoint(findExistingTarget(leaderPlayer).targetTransform.position));
                // Example: on a 1080-pixel screen, ghosts closer than 864 pixels cancel the
                // warning.
                if (screenProximity < Screen.height * 0.8f)
                {
                    thisPlayerTimer.CancelEvent();
                    pc.disableWrapWarning();
                }
                else
                {
                    bool wrap = false;
                    bool startwarning = false;
                    // A camera lock outside the 0..1 viewport warps at once, without waiting for
                    // the warning timer.
                    if (posOnScreenCameraLook.x < 0 || posOnScreenCameraLook.x > 1 || posOnScreenCameraLook.y < 0 || posOnScreenCameraLook.y > 1)
                    {
                        wrap = true;
                    }

                    float safeBorderFovOffsetTwo = viewportSafeBorder * viewportBorderFovFactor;
                    // The warning band is the lock band widened by viewportWarpBorder, without the
                    // perspective correction.
                    if (posOnScreenCameraLook.x <= leftPlayableAnchor + circleOffsetScreenOffsetX + viewportSafeBorder + viewportWarpBorder)
                    {
                        startwarning = true;
                    }
                    if (posOnScreenCameraLook.x >= rightPlayableAnchor - circleOffsetScreenOffsetX - viewportSafeBorder - viewportWarpBorder)
                    {
                        startwarning = true;
                    }
                    if (posOnScreenCameraLook.y <= botPlayableAnchor + circleOffsetScreenOffsetY + viewportSafeBorder + viewportWarpBorder + safeBorderFovOffsetTwo)
                    {
                        startwarning = true;
                    }
                    if (posOnScreenCameraLook.y >= topPlayableAnchor - circleOffsetScreenOffsetY - viewportSafeBorder - viewportWarpBorder - safeBorderFovOffsetTwo)
                    {
                        startwarning = true;
                    }
                    
                    if (startwarning)
                    {
                        pc.enableWrapWarning();
                        // The countdown does not advance while the player is stopped for dialog,
                        // although the warning stays shown.
                        if (!pc.dialogStopped)
                        {
                            // The timer advances by gameplay delta, measured against
                            // warpWarningTime. When it reports completion, the warp happens this
                            // same frame.
                            if (thisPlayerTimer.iterateEvent(EvilTimer.gameplayTimer.deltaTime, warpWarningTime))
                            {
                                wrap = true;
                            }
                        }
                    }
                    else
                    {
                        thisPlayerTimer.CancelEvent();
                        pc.disableWrapWarning();
                    }

                    // Warping cancels the timer, clears the warning, drops any carried object, and
                    // plays an effect where the player was.
                    if (wrap)
                    {
                        thisPlayerTimer.CancelEvent();
                        pc.disableWrapWarning();
                        pc.dropObject();
                        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/azureSpawnBlast", posInWorld, Quaternion.identity);

                        // Lands within 0.1 units of the leader on the XZ plane. damnedVector3 is
                        // reused only to hold this offset.
                        Vector2 rndPos = UnityEngine.Random.insideUnitCircle * 0.1f;
                        damnedVector3.x = rndPos.x;
                        damnedVector3.y = 0;
                        damnedVector3.z = rndPos.y;
                        Vector3 placeToGo = (leaderPlayer.myTransform.position) + damnedVector3;
                        CameraGhost playerGhost = findExistingTarget(pc);
                        pc.clearLiquidContactEffect();
                        // The ghost glides to the leader over warpGhostTime and then links to its
                        // target again.
                        playerGhost.moveToWorldPosition(placeToGo, warpGhostTime, true, delegate(CameraGhost _playerGhost)
                            {
                                _playerGhost.linkStatus = CameraGhost.CameraGhostLink.LinkedToTarget;
                            });
                        wrap = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// On death the player's ghost drifts over deathGhostOutTime to where the camera looks, then
    /// links to the camera. The caller gets the ghost back. It is found through pc's camera lock,
    /// so a player without a ghost is not handled here.
    /// </summary>
    public CameraGhost playerDeathCameraGhosting(PlayerController pc)
    {
        CameraGhost playerGhost = findExistingTarget(pc);
        // groundWatchedPoint is passed as its value at call time, not as a live reference.
        playerGhost.moveToDynamicPosition(groundWatchedPoint, deathGhostOutTime, false, delegate(CameraGhost _playerGhost)
                                {
                                    _playerGhost.linkStatus = CameraGhost.CameraGhostLink.LinkedToCamera;
                                });

        return playerGhost;
    }

    /// <summary>
    /// Moves the player's ghost over respawnGhostInTime to the spawn point, then links it to the
    /// camera, and returns it.
    /// </summary>
    public CameraGhost playerRespawnCameraGhosting(PlayerController pc, Vector3 spawnPoint)
    {
        CameraGhost playerGhost = findExistingTarget(pc);
        playerGhost.moveToWorldPosition(spawnPoint, respawnGhostInTime, false, delegate(CameraGhost _playerGhost)
                                {
                                    _playerGhost.linkStatus = CameraGhost.CameraGhostLink.LinkedToCamera;
                                });

        return playerGhost;
    }

    /// <summary>
    /// Starts the 0.5-second snap window that LateUpdate reads. Calling it again restarts the
    /// window.
    /// </summary>
    public void SetImmediatePosToTarget()
    {
        immediate = true;
        immediateElapsed = 0;
    }

    /// <summary>
    /// Creates at most one ghost per camera lock. If the player's prefab is not set up yet,
    /// creation waits one frame. The deferred path reads characterPrefab again and assumes it is
    /// present by then.
    /// </summary>
    public void AddTrackingTargetPlayer(PlayerController targetPlayer)
    {
        if (targetPlayer.characterPrefab == null)
        {
            Easing.easeNextFrame("GameCamera", delegate(Easing es)
            {
                Transform t = targetPlayer.characterPrefab.cameraLock;
                CameraGhost ghostHolder = findExistingTarget(t);
                if (ghostHolder == null)
                {
                    // The ghost spawns directly on the camera lock and targets it at once, so it
                    // joins the framing with no glide.
                    GameObject camGhost = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/cameraGhostFlame", t.position, Quaternion.identity);
                    CameraGhost newGhost = camGhost.GetComponent<CameraGhost>();
                    cameraTargets.Add(newGhost);
                    newGhost.setTarget(targetPlayer);
                }
            }, RenderTimerType.UnityUpdate);
        }
        else
        {
            Transform t = targetPlayer.characterPrefab.cameraLock;
            CameraGhost ghostHolder = findExistingTarget(t);
            if (ghostHolder == null)
            {
                GameObject camGhost = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/cameraGhostFlame", t.position, Quaternion.identity);
                CameraGhost newGhost = camGhost.GetComponent<CameraGhost>();
                cameraTargets.Add(newGhost);
                newGhost.setTarget(targetPlayer);
            }
        }
    }

    /// <summary>
    /// A new ghost starts at the watched ground point. Immediate mode puts it on the target and
    /// snaps the camera. Otherwise it glides with duration argument 1 and binds to the target only
    /// on arrival.
    /// </summary>
    public void AddTrackingTarget(Transform target, bool immediate)
    {
        CameraGhost ghostHolder = findExistingTarget(target);
        if (ghostHolder == null)
        {
            GameObject camGhost = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/cameraGhostFlame", groundWatchedPoint, Quaternion.identity);
            CameraGhost newGhost = camGhost.GetComponent<CameraGhost>();
            cameraTargets.Add(newGhost);
            if (immediate)
            {
                SetImmediatePosToTarget();
                newGhost.transform.position = target.position;
                newGhost.setTarget(target);
            }
            else
            {
                // Until this callback runs, the ghost is in the list but not yet bound to the
                // target, so findExistingTarget on the same transform returns null.
                newGhost.moveToTransformPosition(target, 1, false, delegate(CameraGhost _newGhost)
                {
                    _newGhost.setTarget(target);
                });
            }
        }
    }

    /// <summary>
    /// Same as the Transform overload, but follows the character's camera lock and binds through
    /// the character.
    /// </summary>
    public void AddTrackingTarget(CharacterController target, bool immediate)
    {
        CameraGhost ghostHolder = findExistingTarget(target);
        if (ghostHolder == null)
        {
            GameObject camGhost = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/cameraGhostFlame", groundWatchedPoint, Quaternion.identity);
            CameraGhost newGhost = camGhost.GetComponent<CameraGhost>();
            cameraTargets.Add(newGhost);
            if (immediate)
            {
                SetImmediatePosToTarget();
                newGhost.transform.position = target.characterPrefab.cameraLock.position;
                newGhost.setTarget(target);
            }
            else
            {
                newGhost.moveToTransformPosition(target.characterPrefab.cameraLock, 1, false, delegate (CameraGhost _newGhost)
                {
                    _newGhost.setTarget(target);
                });
            }
        }
    }

    /// <summary>
    /// Both overloads send the ghost back toward the camera center before recycling it. Its removal
    /// from the list happens in a later LateUpdate.
    /// </summary>
    public void RemoveTrackingTarget(Transform target, bool immediate)
    {
        removeTrackingTargetGhost(target, immediate);
    }

    /// <summary>
    /// Looks up the ghost by the character's camera lock, so it matches ghosts created by either
    /// AddTrackingTarget overload.
    /// </summary>
    public void RemoveTrackingTarget(CharacterController targetChar, bool immediate)
    {
        Transform target = targetChar.characterPrefab.cameraLock;
        removeTrackingTargetGhost(target, immediate);
    }

    /// <summary>
    /// Example: an aspect of 1.78 lowers the level-0 thresholds to about 1.4 and 14, so the same
    /// spread reads as wider.
    /// </summary>
    public void toggleGameboyMode(bool activate)
    {
        if (activate)
        {
            aspectRatioCorrection = camera.aspect;
        }
        else
        {
            aspectRatioCorrection = 1f;
        }
    }

    /// <summary>
    /// Switches the whole Gameboy look at once. It covers the radio audio filters on the listener,
    /// color reduction and CRT on the UI camera, the fill camera, the vignette (the inverse of
    /// _on), zoom aspect correction, and viewport rects.
    /// </summary>
    public void SetGameboyMode(bool _on)
    {
        Camera cam, uiCam, selfCam;
        EvilColorReduction colorReduction;
        EvilCRT crtEffect;
        cam = camera;
        selfCam = Self.GetComponent<Camera>();
        uiCam = GameOptions.Self.GuiRootCamera;
        colorReduction = uiCam.GetComponent<EvilColorReduction>();
        crtEffect = uiCam.GetComponent<EvilCRT>();
        if (cam == null && singletonExists)
        {
            cam = Self.GetComponent<Camera>();
        }
        if (vignetteAndChromAberr == null)
        {
            vignetteAndChromAberr = cam.GetComponent<VignetteAndChromaticAberration>();
        }

        // These filters come from Start. Calling this before Start has run would hit null fields.
        audioRadioFilterHigh.enabled = _on;
        audioRadioFilterLow.enabled = _on;
        audioRadioFilterBoost.enabled = _on;

        colorReduction.enabled = _on;
        colorReduction.ColorReductionType = EvilColorReduction.ColorReductionTypeEnum.Nintendo_Gameboy_Hires8;

        crtEffect.enabled = _on;

        if (gameboyFillCam != null)
        {
            gameboyFillCam.enabled = _on;
        }

        // SetGameboyAR sets a full-screen rect for both values of _on.
        SetGameboyAR(selfCam, _on);

        if (cam != null)
        {
            if (cam != null && vignetteAndChromAberr != null)
            {
                // Vignette and chromatic aberration are shown only outside Gameboy mode.
                vignetteAndChromAberr.enabled = (_on == false);
            }
            Self.toggleGameboyMode(_on);
            SetGameboyAR(cam, _on);
        }
    }

    /// <summary>
    /// True when the point projects inside the viewport and in front of the camera. With a positive
    /// radius, a downward sphere cast must also hit map geometry no higher than y 2.5.
    /// </summary>
    public static bool isTargetOnCamera(Vector3 position, float validRoomSphereCastRadius = -1)
    {
        Vector3 viewportPoint = Self.camera.WorldToViewportPoint(position);
        // z < 0 means the point is behind the camera, where x and y can still fall in 0..1.
        if(viewportPoint.x < 0 ||
           viewportPoint.x > 1 ||
           viewportPoint.y < 0 ||
           viewportPoint.y > 1 ||
           viewportPoint.z < 0)
        {
            return false;
        }

        if(validRoomSphereCastRadius > 0)
        {
            var hitinfo = new RaycastHit();
            // Casts from 20 above the point for 40 units, reaching 20 below it. Triggers are
            // ignored.
            if(Physics.SphereCast(position + Vector3.up * 20, 
                                  validRoomSphereCastRadius, 
                                  Vector3.down, 
                                  out hitinfo, 
                                  40, 
                                  (1 << GameOptions.mapLayer | 1 << GameOptions.mapDecorationLayer),
                                  QueryTriggerInteraction.Ignore) == false)
            {
                return false;
            }
            else if(hitinfo.point.y > 2.5f)
            {
                return false;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Samples random points within randomizationRadius of the center until one passes
    /// isTargetOnCamera. After the allowed attempts it returns the center without testing it.
    /// </summary>
    public static Vector3 getValidSpawnPoint(Vector3 spawnCenter, float randomizationRadius, float spherecastOcclusionRadius, int maxAttemptsAtFiring = 20)
    {
        int attempts = 1;
        Vector3 returnPoint;
        do
        {
            // With the default of 20, exactly 20 samples are tried. With 0 or less, the center is
            // returned immediately.
            if (attempts > maxAttemptsAtFiring)
            {
                returnPoint = spawnCenter;
                break;
            }
            Vector2 spawnVariation2d = UnityEngine.Random.insideUnitCircle * randomizationRadius;
            returnPoint = spawnCenter + new Vector3(spawnVariation2d.x, 0, spawnVariation2d.y);
            attempts++;
        } while (isTargetOnCamera(returnPoint, spherecastOcclusionRadius) == false);

        return returnPoint;
    }

    /// <summary>
    /// Picks a random viewport point inside the given margins and casts to map geometry. Example:
    /// boundsX 0.05 keeps x within 0.05..0.95.
    /// </summary>
    public static Vector3 getRandomVisiblePoint(float boundsX = 0.05f, float boundsY = 0.1f)
    {
        boundsX = Mathf.Clamp01(UnityEngine.Random.Range(boundsX, 1 - boundsX));
        boundsY = Mathf.Clamp01(UnityEngine.Random.Range(boundsY, 1 - boundsY));
        var camRay = Self.camera.ViewportPointToRay(new Vector3(boundsX, boundsY, 0));
        var result = new RaycastHit();
        // The hit result is not checked. A miss leaves the default RaycastHit, whose point is
        // Vector3.zero.
        Physics.Raycast(camRay, out result, 10000f, 1 << GameOptions.mapLayer | 1 << GameOptions.mapDecorationLayer);
        return result.point;
    }

	//For gameboy mode
    void SetGameboyAR(Camera _cam, bool _on)
    {
        // The _on argument does not change the outcome. The rect always becomes the whole screen.
        _cam.rect = new Rect(0f, 0f, 1f, 1f);
    }

    /// <summary>
    /// Maps a shake class to frequency and magnitude. Huge is the slowest and largest, Buzz the
    /// fastest and smallest.
    /// </summary>
    public Easing shakeCamera(float time, ShakeClass shakeClass)
    {
        //limit shakes to one at a time
        if (shaking == true)
            return null;

        // An unknown class returns null, the same as when a shake is already running.
        switch (shakeClass)
        {
            case ShakeClass.Normal:
                return this.shakeCamera(time, 10, 0.6f);
            case ShakeClass.Minor:
                return this.shakeCamera(time, 10, 0.4f);
            case ShakeClass.Buzz:
                return this.shakeCamera(time, 20, 0.2f);
            case ShakeClass.Huge:
                return this.shakeCamera(time, 8, 1.4f);
        }
        return null;
    }

    /// <summary>
    /// Returns null while another shake is running, so callers must handle a null Easing. The
    /// shaking flag is cleared only by the completion callback.
    /// </summary>
    public Easing shakeCamera(float time, float frequency = 10, float magnitude = 0.6f)
    {
        //limit shakes to one at a time
        if (shaking == true)
            return null;

        shaking = true;
        
        // val runs linearly from 0 to 1 over time seconds. The offset is recomputed from scratch
        // on every step.
        Easing ea = Easing.easeFloat(0, 1, time, EasingType.Linear).setOnEasingProgressFloat(delegate(Easing es, float val)
                {
                    // Over the whole shake, x completes frequency × time cycles. Example: 10 × 2
                    // seconds gives 20. Z runs at a third of that and Y at a tenth, with smaller
                    // amplitudes.
                    shakeBias.x = magnitude * Mathf.Sin(Mathf.PI * 2 * frequency * val * time);
                    shakeBias.z = magnitude * 0.5f * Mathf.Sin(Mathf.PI * 2 * frequency * 0.33f * val * time);
                    shakeBias.y = magnitude * 0.2f * Mathf.Sin(Mathf.PI * 2 * frequency * 0.1f * val * time);
                    // Envelope exp(-1/(1-val)): 0.37 at the start, 0.14 at val 0.5, and falling to
                    // 0 as val nears 1, so the shake fades out.
                    shakeBias *= Mathf.Exp(-1f / (1f - val));
                }).setOnEasingComplete(delegate(Easing a)
                {
                    // Clears the offset, so LateUpdate stops adding it.
                    shakeBias = Vector3.zero;
                    shaking = false;
                });

        return ea;
    }

    Vector3 shakeBias = Vector3.zero;

    /// <summary>
    /// Eases the red and blue refraction apart when turning on (0.9/1.1 to 0.98/1.02) and back to
    /// 1/1 when turning off, after which the effect is disabled.
    /// </summary>
    void set3dMode(bool status)
    {
        // Repeated calls with the current status do nothing, which keeps Update's per-frame call
        // from restarting the ease.
        if(status == current3dModeStatus)
        {
            return;
        }
        // A switch during a running ease cancels it by group name, so the new ease starts from
        // fixed values rather than from midway.
        if(switching3dEffect)
        {
            EasingManager.removeEasingGroup("3dEffectSwitch");
        }
        current3dModeStatus = status;
        switching3dEffect = true;
        if (status)
        {
            chromaticAberration3dEffect.RedRefraction = 0.9f;
            chromaticAberration3dEffect.BlueRefraction = 1.1f;
            chromaticAberration3dEffect.enabled = true;
            Easing.easeFloat(0, 0.08f, 0.6f, EasingType.OutCubic, "3dEffectSwitch").setOnEasingProgressFloat(delegate (Easing es, float val)
                {
                    chromaticAberration3dEffect.RedRefraction = 0.9f + val;
                    chromaticAberration3dEffect.BlueRefraction = 1.1f - val;
                }).setOnEasingComplete(delegate (Easing es2)
                {
                chromaticAberration3dEffect.RedRefraction = 0.98f;
                chromaticAberration3dEffect.BlueRefraction = 1.02f;
                switching3dEffect = false;
            });
        }
        else
        {
            chromaticAberration3dEffect.RedRefraction = 0.98f;
            chromaticAberration3dEffect.BlueRefraction = 1.02f;
            Easing.easeFloat(0, 0.02f, 0.6f, EasingType.OutCubic, "3dEffectSwitch").setOnEasingProgressFloat(delegate (Easing es, float val)
            {
                chromaticAberration3dEffect.RedRefraction = 0.98f + val;
                chromaticAberration3dEffect.BlueRefraction = 1.02f - val;
            }).setOnEasingComplete(delegate (Easing es2)
            {
                chromaticAberration3dEffect.RedRefraction = 1;
                chromaticAberration3dEffect.BlueRefraction = 1;
                switching3dEffect = false;
                chromaticAberration3dEffect.enabled = false;
            });
        }
    }


    /// <summary>
    /// Sets clip planes, zoom range, camera height and screen anchors for one view level, then
    /// derives maxOverlookSize and snaps. Only level 0 sets tgtSqrDstMinZoom, tgtSqrDstMaxZoom,
    /// defFollowtime and maxFollowSpeed. Levels 1 to 3 keep whatever those held before.
    /// </summary>
    void setupFovLevel(int fovLevel)
    {
        // Example: level 0 gives -0.05, and level 3 gives -0.2.
        viewportBorderFovFactor =  -(fovLevel + 1) * 0.05f;
        // Higher levels lower the camera and widen the FOV range. Only in the arena do the side
        // borders get a perspective correction.
        switch (fovLevel)
        {
            case 0:
                camera.nearClipPlane = 390;
                camera.farClipPlane = 450;
                maxFovZoom = 2;
                minFovZoom = 1.2f;
                enlargedMaxFov = 3;
                tgtSqrDstMinZoom = 2.5f;
                tgtSqrDstMaxZoom = 25f;
                defFollowtime = 0.2f;
                maxFollowSpeed = 30;
                camY = 280;

                if(ArenaGameplay.Self != null)
                {
                    fovLeftRightBorderMaxCorrection = 0.02f;
                    fovLeftRightBorderMinCorrection = 0;
                }
                else
                {
                    fovLeftRightBorderMaxCorrection = 0;
                    fovLeftRightBorderMinCorrection = 0;
                }

                botPlayableAnchor = 0;
                topPlayableAnchor = 1;
                break;
            case 1:
                camera.nearClipPlane = 100;
                camera.farClipPlane = 160;
                maxFovZoom = 6;
                minFovZoom = 4;
                enlargedMaxFov = 9;
                camY = 93.5f;
                if (ArenaGameplay.Self != null)
                {
                    fovLeftRightBorderMaxCorrection = 0.07f;
                    fovLeftRightBorderMinCorrection = 0;
                }
                else
                {
                    fovLeftRightBorderMaxCorrection = 0;
                    fovLeftRightBorderMinCorrection = 0;
                }
                botPlayableAnchor = 0;
                topPlayableAnchor = 0.975f;
                break;
            case 2:
                camera.nearClipPlane = 45;
                camera.farClipPlane = 100;
                maxFovZoom = 10;
                minFovZoom = 6.5f;
                enlargedMaxFov = 12;
                camY = 56.5f;
                if (ArenaGameplay.Self != null)
                {
                    fovLeftRightBorderMaxCorrection = 0.11f;
                    fovLeftRightBorderMinCorrection = 0;
                }
                else
                {
                    fovLeftRightBorderMaxCorrection = 0;
                    fovLeftRightBorderMinCorrection = 0;
                }

                botPlayableAnchor = 0;
                topPlayableAnchor = 0.96f;
                break;
            case 3:
                camera.nearClipPlane = 25;
                camera.farClipPlane = 80;
                maxFovZoom = 15;
                minFovZoom = 10;
                enlargedMaxFov = 15;
                camY = 43;
                if (ArenaGameplay.Self != null)
                {
                    fovLeftRightBorderMaxCorrection = 0.11f;
                    fovLeftRightBorderMinCorrection = 0;
                }
                else
                {
                    fovLeftRightBorderMaxCorrection = 0;
                    fovLeftRightBorderMinCorrection = 0;
                }

                botPlayableAnchor = 0;
                topPlayableAnchor = 0.96f;
                break;
        }
        // Example at level 0: (25 + 280 × cos 2° × sin 2°) × 0.5 ≈ (25 + 9.77) × 0.5 ≈ 17.4.
        maxOverlookSize = (tgtSqrDstMaxZoom + (camY * Mathf.Cos(maxFovZoom * Mathf.Deg2Rad) * Mathf.Sin(maxFovZoom * Mathf.Deg2Rad))) * 0.5f;
        currentFovLevel = fovLevel;
        SetImmediatePosToTarget();
    }

    /// <summary>
    /// Linear search by bound transform. A ghost still gliding toward its target has not been bound
    /// yet and is not found.
    /// </summary>
    CameraGhost findExistingTarget(Transform target)
    {
        foreach (CameraGhost g in cameraTargets)
        {
            if (g.targetTransform == target)
            {
                return g;
            }
        }
        return null;
    }

    /// <summary>
    /// Same search, keyed on the character's camera lock.
    /// </summary>
    CameraGhost findExistingTarget(CharacterController targetChar)
    {
        Transform target = targetChar.characterPrefab.cameraLock;
        foreach (CameraGhost g in cameraTargets)
        {
            if (g.targetTransform == target)
            {
                return g;
            }
        }
        return null;
    }

    /// <summary>
    /// Does nothing if no ghost follows the target. Otherwise the ghost returns to the camera
    /// center and is flagged. The next LateUpdate removes it from the list and from the scene.
    /// </summary>
    void removeTrackingTargetGhost(Transform target, bool immediate)
    {
        CameraGhost ghostHolder = findExistingTarget(target);
        if (ghostHolder != null)
        {
            // The immediate path moves the ghost and snaps the camera in one step, so framing
            // changes in a single frame.
            if (immediate)
            {
                SetImmediatePosToTarget();
                ghostHolder.transform.position = groundWatchedPoint;
                ghostHolder.flagForRecycle();
            }
            else
            {
                ghostHolder.moveToDynamicPosition(groundWatchedPoint, 1, false, delegate(CameraGhost _cg)
                {
                    _cg.flagForRecycle();
                });
            }
        }
    }

    public bool debugExtendedCameraRect;
    /// <summary>
    /// Half sizes of the rectangle around groundWatchedPoint used by the static checks and the
    /// targeting box. Awake also copies them into the overlap box.
    /// </summary>
    public int extendedCameraRectHalfX;
    public int extendedCameraRectHalfZ;

    public AnimationCurve glitchTearingIntensity;
    public AnimationCurve glitchInterferenceSpeed;
    public float glitchInterferenceStart;

    /// <summary>
    /// Rebuilt each LateUpdate from groundWatchedPoint. Until the first one runs, they stay at 0.
    /// </summary>
    static float extendedMaxX;
    static float extendedMinX;

    static float extendedMaxZ;
    static float extendedMinZ;

    /// <summary>
    /// Picks the glitch mode by distance against glitchInterferenceStart and drives interference
    /// speed and tearing intensity from curves evaluated at that distance.
    /// </summary>
    void manageGlitchEffectIntensity()
    {
        // Past the start distance only tearing is shown. At or below it the complete glitch mode
        // is used.
        if (glithcEffectDistance > glitchInterferenceStart)
        {
            glitchEffect.Mode = Colorful.Glitch.GlitchingMode.Tearing;
        }
        else
        {
            glitchEffect.Mode = Colorful.Glitch.GlitchingMode.Complete;
        }
        glitchEffect.SettingsInterferences.Speed = glitchInterferenceSpeed.Evaluate(glithcEffectDistance);

        glitchEffect.SettingsTearing.Intensity = glitchTearingIntensity.Evaluate(glithcEffectDistance);
    }

    /// <summary>
    /// Reports everything as inside when no camera exists, so callers keep running with no camera
    /// present.
    /// </summary>
    public static bool checkIfObjectIsInsideExtendedCameraRect(float posX, float posZ)
    {
        if (!singletonExists)
        {
            return true;
        }

        if (posX > extendedMaxX)
        {
            return false;
        }
        if (posX < extendedMinX)
        {
            return false;
        }
        if (posZ > extendedMaxZ)
        {
            return false;
        }
        if (posZ < extendedMinZ)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when the rectangle overlaps the extended rect at all, not only when it lies fully
    /// inside.
    /// </summary>
    public static bool checkIfObjectIsInsideExtendedCameraRect(Rect rect)
    {
        if (!singletonExists)
        {
            return true;
        }

        return Rect.MinMaxRect(extendedMinX, extendedMinZ, extendedMaxX, extendedMaxZ).Overlaps(rect);
    }

    /// <summary>
    /// Slides a world point along the camera's view axis, back toward the camera, until it meets
    /// the horizontal plane at the camera's height. This gives coordinates that do not depend on
    /// the target's height.
    /// </summary>
    Vector3 worldToCameraPlane(Vector3 worldPoint)
    {
        Plane floorPlane = new Plane(Vector3.up, transform.position);
		Ray newRay = new Ray(worldPoint, -transform.forward);
        float dist;
        floorPlane.Raycast(newRay, out dist);
        return newRay.GetPoint(dist);
    }

    /// <summary>
    /// Returns every ghost to SceneManager and marks the singleton gone, so the static checks fall
    /// back to treating everything as inside.
    /// </summary>
    private void OnDestroy()
    {
        // A copy is iterated so the list can be modified during the loop.
        CameraGhost[] gahosts = cameraTargets.ToArray();
        for (int i = 0; i < gahosts.Length; i++)
        {
            cameraTargets.Remove(gahosts[i]);

            if (gahosts[i] != null && SceneManager.Self != null)
            {
                SceneManager.Self.NewRemoveGamePrefab(gahosts[i].gameObject, false);
            }
        }
        cameraTargets.Clear();
        singletonExists = false;
    }
}

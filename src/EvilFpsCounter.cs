/*
 * Shows a frames-per-second label in world space in front of the camera, built in Start from a
 * black quad and a TextMesh. SetCounterStatus and the toggle key only change isCounterActive.
 * Update turns that flag into showing or hiding the label and starting or stopping a repeating
 * UpdateFPSlabel call. While the label is shown, CalcFPS measures the frame rate every frame over
 * windows of 1/calcRate seconds. UpdateFPSlabel samples that value every labelUpdateRate seconds
 * into a running average, which restarts when the label is hidden.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class EvilFpsCounter : MonoBehaviour 
{
    protected static EvilFpsCounter _self;
    /// <summary>
    /// Stores the result of FindObjectOfType on first access and searches again whenever the stored
    /// value reads null, including after that instance is destroyed.
    /// </summary>
    public static EvilFpsCounter Self
    {
        get
        {
            // If _self is null, let's try to find this manager
            if (_self == null) { _self = FindObjectOfType(typeof(EvilFpsCounter)) as EvilFpsCounter; }
            return _self;
        }
    }

    [Header("REFERENCES")]
    public Transform playerCamera;
    
    /// <summary>
    /// When false, Awake removes this component before Start can build any label.
    /// </summary>
    public bool worksInBuild = true;
    public KeyCode toggleKey = KeyCode.F;
    /// <summary>
    /// Number of frame-rate windows per second; a value of 2 recomputes fps every 0.5 s.
    /// </summary>
    public float calcRate = 1;
    /// <summary>
    /// Seconds between label refreshes, passed to InvokeRepeating as its repeat interval.
    /// </summary>
    public float labelUpdateRate = 1f;
    public float labelScale = 1f;
    /// <summary>
    /// Label position in the camera's local space, applied in Start and again by each
    /// SetCounterStatus call; rotOffset holds Euler degrees in the same way.
    /// </summary>
    public Vector3 posOffset = new Vector3(0, .25f, .6f);
    public Vector3 rotOffset = new Vector3(-40f, 0f, 0f);
    [Header("CONFIGS")]
    public string text2Add;
    public bool autoSpawnInEditor;
    public bool autoSpawnInBuild;

    /// <summary>
    /// Root of the label, built in Start; Update does nothing while it is null.
    /// </summary>
    private GameObject labelObj;

    //label parts
    private Transform bkgTr;
    private GameObject fpsTextObj;
    private TextMesh fpsText;

    /// <summary>
    /// Requested visibility; Update compares it with labelObj.activeSelf, so each change is applied
    /// only once.
    /// </summary>
    private bool isCounterActive;

    /// <summary>
    /// Frames and seconds gathered in the current window; dt carries its overflow into the next
    /// window.
    /// </summary>
    float frameCount = 0;
    float dt = 0.0f;
    float fps = 0.0f;
    /// <summary>
    /// Running average across label refreshes, computed from the sum and count of the fps samples
    /// taken.
    /// </summary>
    float fpsMedi = 0.0f;
    float fpsMediSum = 0.0f;
    float fpsMediCounter = 0.0f;

    private void Awake()
    {
        if (!worksInBuild)
        {
            Destroy(this);
            return;
        }
    }
    void Start ()
    {
        // Falls back to the main camera; if there is no camera at all, the component removes
        // itself and no label is built.
        if (playerCamera == null && Camera.main != null)
        {
            playerCamera = Camera.main.transform;
        }
        else if (playerCamera == null)
        {
            Destroy(this);
            return;
        }

        colorPropertyId = GameOptions.shaderPropertyId_Color;

        labelObj = new GameObject();
        labelObj.name = "FPSCOUNTER";
        // Parenting keeps the world pose, so the next two lines overwrite it with the configured
        // local offsets.
        labelObj.transform.SetParent(playerCamera,true);
        labelObj.transform.localPosition = posOffset;
        labelObj.transform.localRotation = Quaternion.Euler(rotOffset);

        // A quad primitive comes with a MeshCollider, which the loop below disables; its material
        // colour is set to black through the cached property id.
        bkgTr = GameObject.CreatePrimitive(PrimitiveType.Quad).transform;
        bkgTr.name = "background";
        bkgTr.SetParent(labelObj.transform, true);
        bkgTr.localPosition = Vector3.zero;
        bkgTr.localRotation = Quaternion.identity;
        bkgTr.GetComponent<Renderer>().material.SetColor(colorPropertyId, Color.black);
        bkgTr.localScale = new Vector3(0.35f,0.15f,1f );

        fpsTextObj = new GameObject();
        fpsTextObj.name = "label";
        fpsTextObj.transform.SetParent(labelObj.transform,true);
        fpsTextObj.transform.localPosition = Vector3.zero;
        fpsTextObj.transform.localRotation = Quaternion.identity;
        fpsText = fpsTextObj.AddComponent<TextMesh>();
        fpsText.color = Color.red;
        fpsText.text = "FPS";
        fpsText.anchor = TextAnchor.MiddleCenter;
        fpsText.alignment = TextAlignment.Center;
        fpsText.fontSize = 128;
        fpsText.characterSize = 0.002f;

        labelObj.transform.localScale = new Vector3(labelScale, labelScale, labelScale);

        // Turns off shadow casting, shadow receiving and motion vectors on the renderers of both
        // the quad and the text.
        ConfigureRenderer(labelObj);

        // turn off colliders, we don't need them
        foreach (Collider col in labelObj.GetComponentsInChildren<Collider>())
        {
            col.enabled = false;
        }

        // The label is still active at this point, so the first Update sees the mismatch, hides it
        // and clears the average.
        SetCounterStatus(false);

        if (worksInBuild && autoSpawnInBuild)
        {
            // Auto-show is passed to Delayer with a frame count of 1 rather than applied here.
            Delayer.Frames(this, 1, delegate 
            {
                SetCounterStatus(true);
            }
            );
        }
    }

    void ConfigureRenderer(GameObject _go)
    {
        foreach (Renderer rndr in _go.GetComponentsInChildren<Renderer>())
        {
            rndr.shadowCastingMode = ShadowCastingMode.Off;
            rndr.receiveShadows = false;
            rndr.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
        }
    }

    /// <summary>
    /// Only records the flag and re-parents the label to Camera.main, which may differ from
    /// playerCamera, then resets its local offsets. Update does the actual showing or hiding.
    /// labelObj must already have been built by Start.
    /// </summary>
    public void SetCounterStatus(bool _newState)
    {
        isCounterActive = _newState;

        labelObj.transform.parent = Camera.main.transform;
        labelObj.transform.localPosition = posOffset;
        labelObj.transform.localRotation = Quaternion.Euler(rotOffset);
    }

    void Update()
    {
        // There is nothing to drive until Start has built the label, or once it has been
        // destroyed.
        if (!labelObj) return;

        if (Input.GetKeyDown(toggleKey)) SetCounterStatus(!isCounterActive);

        // Reacts only to state changes, so each show starts InvokeRepeating once and each hide
        // cancels it once.
        if (isCounterActive && !labelObj.activeSelf)
        {
            labelObj.SetActive(true);
            InvokeRepeating("UpdateFPSlabel", 0, labelUpdateRate);
        }
        else if (!isCounterActive && labelObj.activeSelf)
        {
            labelObj.SetActive(false);
            CancelInvoke("UpdateFPSlabel");

            // also reset some values
            fpsMediSum = 0;
            // Only the average restarts; fps, frameCount and dt keep their values, so the first
            // refresh after showing again can use the old fps.
            fpsMediCounter = 0;
        }

        if (labelObj.activeSelf)
        {
            // Frames are counted only while the label is shown.
            CalcFPS();
        }
    }

    /// <summary>
    /// For example, with calcRate 1 and frames of 1/60 s, dt reaches about 1.0167 after 61 frames
    /// and exceeds 1. fps then becomes 61 / 1.0167 ≈ 60, and dt keeps about 0.0167 for the next
    /// window. With calcRate 0 the window is infinite and fps stays 0.
    /// </summary>
    void CalcFPS()
    {
        frameCount++;
        dt += Time.deltaTime;
        if (dt > 1.0 / calcRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            dt -= 1 / calcRate;
        }
    }

    /// <summary>
    /// Shader colour property id, copied from GameOptions in Start.
    /// </summary>
    int colorPropertyId;

    /// <summary>
    /// Runs on InvokeRepeating while the label is shown. It averages the sampled fps values rather
    /// than frames, so samples of 60 and then 30 give an average of 45. Both numbers are floored,
    /// giving text such as "FPS: 60 (avg: 45)".
    /// </summary>
    void UpdateFPSlabel()
    {
        // don't do anything if FPS wasn't calculated yet
        if (fps == 0) return;

        fpsMediSum += fps;
        fpsMediCounter++;
        fpsMedi = fpsMediSum / fpsMediCounter;

        string _text2Display = "FPS: " + Mathf.FloorToInt(fps) + " (avg: "+ Mathf.FloorToInt(fpsMedi) + ")";
        if (text2Add != string.Empty) _text2Display += "\n" + text2Add;


        fpsText.text = _text2Display;
    }

}

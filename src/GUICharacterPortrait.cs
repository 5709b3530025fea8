/*
 * Renders a character model into a RenderTexture and shows it on the UITexture of this object.
 * Each instance takes the lowest free slot number in a static table. It places its own disabled
 * orthographic camera at a height set by that slot, with a two-unit far plane, so one portrait's
 * camera does not capture another portrait's character. Changing character or calling
 * linkCharacterPreset clears _initPreset, and LateUpdate then rebuilds the character through init
 * before it renders the camera with the portrait material's shader each frame. init spawns the
 * unit, strips its controllers, applies the preset and equipment, parents it under the camera and
 * adds a CharacterPortraitAnimator.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUICharacterPortrait : MonoBehaviour
{
    public delegate void OnInitComplete(GUICharacterPortrait portrait);
    /// <summary>
    /// fullCreation spawns the unit and applies the preset; OnlyInstantiateGu only spawns it;
    /// OnlyAddPreset only applies the preset to a gameUnit that must already exist.
    /// </summary>
    public enum PortraitCreation
    {
        fullCreation,
        OnlyInstantiateGu,
        OnlyAddPreset
    }


    public bool isAnimatedPausedGui;
    private string _character = string.Empty;
    public string character
    {
        get
        {
            return _character;
        }
        set
        {
            // Assigning the same name only re-seats the current unit. ReferenceEquals checks the
            // plain C# reference and skips Unity's null overload.
            if (_character == value)
            {
                if (!System.Object.ReferenceEquals(gameUnit, null))
                {
                    setupPosition();
                }
                return;
            }
            _character = value;
            // A new name drops the old unit and equipment, and the next LateUpdate builds the new
            // one.
            _initPreset = false;
            freeGameUnit();
            equipment = null;
        }
    }

    public CharacterPreset.Equipment equipment;

    public UITexture uiTexture;
    private Camera portraitCamera;
    public GameUnit gameUnit;
    [HideInInspector]
    public CharacterPortraitAnimator characterAnimator;
    public RenderTexture rTexture;
    private Shader shader;
    public OnInitComplete onInitComplete;

    /// <summary>
    /// Maps slot numbers to live portraits; a slot is freed in OnDestroy and can then be reused.
    /// </summary>
    private static Dictionary<int, GUICharacterPortrait> openPortraits = new Dictionary<int, GUICharacterPortrait>();

    private int pos;
    private bool _initPreset = true;
    private CharacterPreset characterPreset;

    /// <summary>
    /// Marks the portrait for rebuilding, and init then copies preset and equipment from this
    /// CharacterPreset instead of using the equipment field.
    /// </summary>
    public void linkCharacterPreset(CharacterPreset character)
    {
        characterPreset = character;
        _initPreset = false;
    }

    private CharacterPortraitAnimator.CharacterExpression currentExpression;
    private bool isDialogPortrait;
    public void setCharacterDialogExpression(CharacterPortraitAnimator.CharacterExpression expression)
    {
        currentExpression = expression;
        isDialogPortrait = true;
    }

    void Awake()
    {
        // Takes the lowest free slot: with slots 0 and 2 in use, i goes 0, then 1, so pos is 1 and
        // the camera sits at y = 1010.
        int i = -1;
        while (openPortraits.ContainsKey(++i)) ;

        pos = i;
        openPortraits.Add(pos, this);

        Material material = (Material)Resources.Load("PortraitMaterial");
        shader = material.shader;

        uiTexture = GetComponent<UITexture>();

        rTexture = new RenderTexture(1024, 1024, 16);
        uiTexture.mainTexture = rTexture;

        setupPortraitCamera();
    }

    private void setupPortraitCamera()
    {
        GameObject g = new GameObject("PORTRAIT_CAMERA");
        portraitCamera = g.AddComponent<Camera>();
        portraitCamera.targetTexture = rTexture;
        portraitCamera.backgroundColor = new Color(0, 0, 0, 0);
        portraitCamera.transform.position = new Vector3(0, 1000 + pos * 10, 0);
        portraitCamera.clearFlags = CameraClearFlags.SolidColor;
        portraitCamera.allowHDR = false;
        portraitCamera.useOcclusionCulling = false;
        portraitCamera.allowMSAA = false;
        // The widget sizes are divided as floats, so a 300x200 widget gives an aspect of 1.5.
        float aspect = (float)uiTexture.width / uiTexture.height;

        portraitCamera.farClipPlane = 2f;
        // With an aspect of 1.5 the camera draws into the bottom 0.667 of the texture height.
        portraitCamera.rect = new Rect(0, 0, 1f, 1 / aspect);
        portraitCamera.orthographicSize = 1.5f;
        portraitCamera.orthographic = true;
        portraitCamera.enabled = false;
    }

    /// <summary>
    /// Points both the widget and the camera at the new texture so they stay in step.
    /// </summary>
    public void SetTextureSize(int width, int height)
    {
        // The earlier texture is destroyed before being replaced.
        if (rTexture != null) Destroy(rTexture);
        rTexture = new RenderTexture(width, height, 16);
        this.uiTexture.mainTexture = rTexture;
        this.portraitCamera.targetTexture = rTexture;
    }

    public void init(PortraitCreation creationParameter)
    {
        // Set before any early return, so an empty character name does not make LateUpdate retry
        // init every frame.
        _initPreset = true;
        if(creationParameter !=  PortraitCreation.OnlyAddPreset)
        {
            if (gameUnit != null) freeGameUnit();

            if (character.IsNullOrEmpty())
            {
                Debug.LogWarning("Dialog Character Empty");
                return;
            }

            gameUnit = GameUnitFactory.instantiateGameUnit(character, Vector3.zero, Quaternion.identity);
            gameUnit.gameObject.name = character;
            // Controllers are torn down at once so that none of them runs on the portrait copy.
            GenericController[] ctrls =  gameUnit.connector.GetComponents<GenericController>();
            foreach (var ctrl in ctrls)
            {
                ctrl._OnDestroy();
                DestroyImmediate(ctrl);
            }
           
            CharacterPrefab prefab = gameUnit.gameObject.GetComponent<CharacterPrefab>();
            prefab.setShouldNotBeNpcMarker();
            prefab.portraitCharacterFix(portraitCamera);
        }
        if(creationParameter == PortraitCreation.OnlyInstantiateGu)
            return;
        
            CharacterPreset preset = gameUnit.gameObject.GetComponent<CharacterPreset>();
            preset.Start();
            if(characterPreset != null)
            {
                preset.preset = this.characterPreset.preset;
                preset.equipment = this.characterPreset.equipment;
                preset.disableItemsForDialog();
            }
            else
            {
                preset.equipment = equipment;
            }
            preset.Refresh();

        gameUnit.gameObject.transform.parent = portraitCamera.transform;
        setupPosition();
        PerspectiveScaleFixer scale = gameUnit.gameObject.GetComponent<PerspectiveScaleFixer>();
        if(scale != null)
            Destroy(scale);

        GamePlayManager.charsToStopInDialogs.Remove(gameUnit.gameObject.GetComponent<CharacterController>());
        // Negating both x and z is the same as a half turn about the vertical axis.
        gameUnit.gameObject.transform.localScale = new Vector3(-1, 1, -1);
        characterAnimator = gameUnit.gameObject.AddComponent<CharacterPortraitAnimator>();
        characterAnimator.isAnimatedPausedGui = isAnimatedPausedGui;
        characterAnimator.setExpression(currentExpression, isDialogPortrait);

        if (!System.Object.ReferenceEquals(onInitComplete, null))
        {
            onInitComplete(this);
        }
    }

    private void setupPosition()
    {
        // Places the unit one unit in front of the camera and 1.2 units below it, inside the
        // two-unit far clip plane.
        gameUnit.gameObject.transform.localPosition = Vector3.forward - Vector3.up * 1.2f;
    }

    void LateUpdate()
    {
        if (!_initPreset)
        {
            init(PortraitCreation.fullCreation);
        }
        // Rendering is done by hand here because the camera is disabled.
        portraitCamera.RenderWithShader(shader, string.Empty);
    }

    void OnDestroy()
    {
        openPortraits.Remove(pos);
        free();
    }

    private void free()
    {
        freeGameUnit();
        if (rTexture != null) Destroy(rTexture);
        if (portraitCamera != null) Destroy(portraitCamera.gameObject);
    }

    void freeGameUnit()
    {
        // The animator is removed before the unit is returned, and the unit is detached from the
        // camera so it no longer follows it.
        if (characterAnimator != null) DestroyImmediate(characterAnimator); //CharacterPortraitAnimator
        if (gameUnit != null && gameUnit.connector != null)
        {
            gameUnit.gameObject.transform.parent = null;
            GameUnitFactory.freeGameUnit(gameUnit, true,false);
            ResourceManager.freeGameObject(gameUnit.gameObject);
            DestroyImmediate(gameUnit.gameObject);
        }
        gameUnit = null;
    }
}

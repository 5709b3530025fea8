/*
 * Switches the scene's look and sound between named presets. setParametersByTemplate fills the
 * gradient, detail and lighting fields for a preset, sets the reverb preset on the audio
 * listener's reverb zone, eases or snaps the ambient light, picks day or night player-light
 * values, and swaps camera particle and image effects through the currentSpecialEffectSetup
 * setter. It then calls SetAllParameters to push the fields into global shader properties. Start
 * pushes the inspector values once, so a scene that never asks for a preset renders with the
 * values set in the editor. Awake needs GameOptions.Self to exist already, and the presets need
 * mainDirectional assigned.
 */
using UnityEngine;

/* The AmbientSettingsManager manages:
 *  - Ambient light
 *  - VerticalGradientTexture (With its properties. shader property)
 *  - Rain effects
 */
public class AmbientSettingsManager : MonoBehaviour
{
	/// <summary>
	/// Each value has its own case in setParametersByTemplate. A value added without a case changes
	/// no field, but it is still recorded as current and the shader globals are pushed again.
	/// </summary>
	public enum AmbientSettingsPresets
	{
		Default,
		DarkVolcano,
		Mountain,
		SunnyDay,
		RainyDay,
		SnowyDay,
		Depths,
		MinorCreepy,
		Creepy,
		Dark,
        Space,
        RealWorld,
        Epilogue,
        CaveDepths,
        AlmostDark,



    };

    /// <summary>
    /// Each value is handled in the currentSpecialEffectSetup setter. None and Epilogue both end
    /// with every listed effect off and no skybox.
    /// </summary>
    public enum CameraSpecialEffectSetups
    {
        None,
        Rain,
        Snow,
        Depths,
        FireSparks,
        Space,
        RealWorld,
        Epilogue
    };

    /// <summary>
    /// setParametersByTemplate compares requests against this field and skips a preset equal to it.
    /// With the initial Default, the first request for Default therefore applies nothing.
    /// </summary>
    public AmbientSettingsPresets _currentAmbientSettings = AmbientSettingsPresets.Default;

    [HideInInspector]
    public AmbientSettingsPresets currentAmbientSettings
    {
        get
        {
            return _currentAmbientSettings;
        }
    }

    // PLayerLight
    bool playerLightEnabled;
    /// <summary>
    /// Filled by setDayPlayerLight or setNightPlayerLight, and copied onto a light only when
    /// setPlayerLight is called.
    /// </summary>
    float playerLightIntensity;
    float playerLightRadius;
    Color playerLightColor;


     /// <summary>
     /// Assigned to RenderSettings.skybox by the Depths and Space effect setups. Every other setup
     /// leaves the skybox null.
     /// </summary>
     [Header("Skyboxes")]
    public Material depthsSkybox;
    public Material spaceSkybox;


    [Space(15)]
    CameraSpecialEffectSetups _currentSpecialEffectSetup = CameraSpecialEffectSetups.None;




    /// <summary>
    /// Setting this first resets the camera: every particle effect is stopped, the four image
    /// effects are disabled and the skybox is cleared. Only then are the chosen setup's pieces
    /// turned on. Without the CameraController singleton only the value is stored, and nothing on
    /// the camera or skybox changes.
    /// </summary>
    CameraSpecialEffectSetups currentSpecialEffectSetup
    {
        get
        {
            return _currentSpecialEffectSetup;
        }
        set
        {
            _currentSpecialEffectSetup = value;

            if (CameraController.singletonExists)
            {
                CameraController.Self.rainEffect.Stop();
                CameraController.Self.snowEffect.Stop();
                CameraController.Self.bubblesEffect.Stop();
                CameraController.Self.fireSparksEffect.Stop();
                CameraController.Self.spaceEffect.Stop();
                CameraController.Self.analogTvEffect.enabled = false;
                CameraController.Self.wiggleEffect.enabled = false;
                CameraController.Self.glitchEffect.enabled = false;
                CameraController.Self.comicEffect.enabled = false;

                // Because the skybox is cleared here, only Depths and Space end with a skybox.
                RenderSettings.skybox = null;

                switch (_currentSpecialEffectSetup)
                {
                    case CameraSpecialEffectSetups.None:

                        break;

                    case CameraSpecialEffectSetups.Rain:

                        CameraController.Self.rainEffect.Play();
                        break;

                    case CameraSpecialEffectSetups.Snow:

                        CameraController.Self.snowEffect.Play();
                        break;
                    case CameraSpecialEffectSetups.FireSparks:

                        CameraController.Self.fireSparksEffect.Play();
                        break;

                    // Depths combines three pieces: the wiggle image effect, the bubbles particles
                    // and the depths skybox.
                    case CameraSpecialEffectSetups.Depths:

                        CameraController.Self.wiggleEffect.enabled = true;
                        CameraController.Self.bubblesEffect.Play();
                        RenderSettings.skybox = depthsSkybox;
                        break;
                    case CameraSpecialEffectSetups.Space:

                        CameraController.Self.spaceEffect.Play();
                        RenderSettings.skybox = spaceSkybox;
                        break;

                    case CameraSpecialEffectSetups.RealWorld:

                        CameraController.Self.analogTvEffect.enabled = true;
                        break;
                    // Nothing is turned on here, so the result is the same as None.
                    case CameraSpecialEffectSetups.Epilogue:



                        break;


                }

            }
        }
    }


    /// <summary>
    /// Only its rotation is touched here, and every preset sets the same Euler angles (50, -160,
    /// 0).
    /// </summary>
    [Header("HANDLES")]
    public Light mainDirectional;

    /// <summary>
    /// SetAllParameters sends these fields to the shaders. Each preset overwrites all of them, so
    /// inspector values last only until the first preset is applied.
    /// </summary>
    [Header("LEVELS")]
	public Texture2D verticalGradientTex;
	public float verticalGradientTopY;
	public float verticalGradientBottomY;
	public float topGradientLuminosity;
    public float bottomGradientLuminosity;
    public float gradToHorizontal;
    public float itemsGradientMUL;

    public Texture2D detailTex;
    public Vector4 detailScale;

    [Header("DEBUG")]
    public bool forceContinuosUpdate;

    /// <summary>
    /// Set in Awake. If several instances exist, Self returns whichever woke last.
    /// </summary>
    protected static AmbientSettingsManager _self;

    AudioReverbZone audioReverb;

    /// <summary>
    /// These hold the last ambient intensity and color that were fully applied. An eased transition
    /// starts from these values, and they change only when the easing completes or an instant
    /// change is made.
    /// </summary>
    float mainLightIntesity;
    Color mainLightColor;

    /// <summary>
    /// Handle to the running ambient-light easing, kept so that an instant change can remove it.
    /// </summary>
    Easing lightEasing;

    public static AmbientSettingsManager Self
    {
        get
        {
            return _self;
        }
    }

    private void Awake()
    {
        _self = this;
        // Reads GameOptions.Self during Awake, so that singleton must be set up earlier. Its audio
        // listener must also carry an AudioReverbZone; otherwise audioReverb is empty and
        // setAudiopreset fails on the first preset change.
        audioReverb = GameOptions.Self.audioListener.GetComponent<AudioReverbZone>();

    }

    /// <summary>
    /// Stores the preset on the reverb zone and then sets the zone's enabled flag to false, so the
    /// shown code leaves the zone switched off.
    /// </summary>
    void setAudiopreset(AudioReverbPreset preset)
    {
        audioReverb.reverbPreset = preset;
        audioReverb.enabled = false;
    }

    // Use this for initialization
    void Start ()
	{
        // Pushes the inspector values once at startup. No preset is applied here.
        SetAllParameters();
	}

	/// <summary>
	/// Copies the current field values into global shader properties, so every material that reads
	/// these names updates together. Call it after changing the fields; setParametersByTemplate
	/// does so at its end.
	/// </summary>
	public void SetAllParameters()
    {
		if(verticalGradientTex != null)
        {
            Shader.SetGlobalTexture("_VerticalGradientTex", verticalGradientTex);
        } else
        {
            // Only logs. No texture is set, so the previously bound global gradient texture stays
            // in place.
            Debug.LogError("VerticalGradientTex NULL");
        }

        Shader.SetGlobalFloat("_VerticalGradientTopY", verticalGradientTopY);
        Shader.SetGlobalFloat("_VerticalGradientBottomY", verticalGradientBottomY);
        Shader.SetGlobalFloat("_TopLum", topGradientLuminosity);
        Shader.SetGlobalFloat("_BottomLum", bottomGradientLuminosity);
        Shader.SetGlobalFloat("_GradToHorizontal", gradToHorizontal);


        Shader.SetGlobalFloat("_ItemsGradientMUL", itemsGradientMUL);

        // A null detail texture is skipped silently, which leaves whatever global _DetailTex was
        // set before. _DetailScale below is still updated.
        if (detailTex != null)
        {
            Shader.SetGlobalTexture("_DetailTex", detailTex);
        } else
        {
        }

        Shader.SetGlobalVector("_DetailScale", detailScale);
        
    }


    /// <summary>
    /// Copies the stored intensity and radius onto the given light and switches the light off.
    /// playerLightEnabled and the color field are not read. The values come from whichever day or
    /// night setter the last applied preset called.
    /// </summary>
    public void setPlayerLight(Light playerLight)
    {
        playerLight.enabled = false;
        playerLight.intensity = playerLightIntensity;
        playerLight.range = playerLightRadius;
    }

    /// <summary>
    /// Goes through the same early return, so it does nothing when the current preset is already
    /// Default.
    /// </summary>
    public void resetAmbient()
    {
        setParametersByTemplate(AmbientSettingsPresets.Default);
    }    

    /// <summary>
    /// With easeTime 0 the ambient light is set at once, and any running easing is removed first so
    /// it cannot overwrite the new value later. Otherwise a linear easing from 0 to 1 blends from
    /// the last committed color and intensity to the targets. Example: going from 0.9 white to 0.5
    /// white, at progress 0.5 the intensity is 0.7 and the ambient light is white times 0.7.
    /// </summary>
    void setMainLight(float intensity, Color color, float easeTime)
    {
        if (easeTime == 0)
        {
            if (lightEasing != null)
            {
                EasingManager.removeEasingImmediate(lightEasing);
                lightEasing = null;
            }

            mainLightColor = color;
            mainLightIntesity = intensity;
            // The ambient light is the color scaled by the intensity, so intensity 0 (the Dark
            // preset) gives black.
            RenderSettings.ambientLight = color * intensity;
        } else
        {
            // mainLightColor and mainLightIntesity are updated only in the completion callback.
            // During the easing they keep the start point that the progress callback interpolates
            // from.
            lightEasing = Easing.easeFloat(0, 1, easeTime, EasingType.Linear, RenderTimerType.DaldaDexplay).setOnEasingProgressFloat((Easing es, float val) => {

                Color newColor = Color.Lerp(mainLightColor, color, val);
                float newIntensity = Mathf.Lerp(mainLightIntesity, intensity, val);

                RenderSettings.ambientLight = newColor * newIntensity;

            } ).setOnEasingComplete((Easing es) => {

                mainLightColor = color;
                mainLightIntesity = intensity;

                RenderSettings.ambientLight = color * intensity;

            } );
        }
    }


    // Resets everything
    public void setParametersByTemplate(AmbientSettingsPresets newSetting = AmbientSettingsPresets.Default, float easeTime = 0)
    {
        // Requesting the active preset returns at once, so neither shader globals nor effects are
        // applied again. SetAllParameters can be called directly to push the fields again.
        // easeTime defaults to 0, which makes the light change instant.
        if(newSetting == _currentAmbientSettings)
        {
            return;
        }


        // Each case rewrites the gradient, detail, light, player-light and effect state. The
        // outcome therefore does not depend on the previous preset, except that an eased light
        // starts from the last committed values. Textures are loaded from Resources, and a missing
        // asset becomes null through the as-cast; SetAllParameters then reports this for the
        // gradient.
        switch (newSetting)
        {

            case AmbientSettingsPresets.DarkVolcano:
                setAudiopreset(AudioReverbPreset.Plain);
                verticalGradientTex = Resources.Load("AmbientGradients/volcano_purple") as Texture2D;
                verticalGradientTopY = 2.5F;
                verticalGradientBottomY = -2;
                topGradientLuminosity = 1.5F;
                bottomGradientLuminosity = 0.5F;
                gradToHorizontal = 1;
                itemsGradientMUL = .5F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);

                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);




                setMainLight(0.9f, Color.white, easeTime);
                setDayPlayerLight();
                // Assigning through the property rather than the field is what stops the old
                // effects and starts the new ones.
                currentSpecialEffectSetup = CameraSpecialEffectSetups.FireSparks;
                break;

            case AmbientSettingsPresets.SunnyDay:
                setAudiopreset(AudioReverbPreset.Plain);
                verticalGradientTex = Resources.Load("AmbientGradients/daylight_clean") as Texture2D;
                verticalGradientTopY = 2F;
                verticalGradientBottomY = -2;
                topGradientLuminosity = 1.3F;
                bottomGradientLuminosity = 1;
                gradToHorizontal = 0.8f;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);

                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(1, Color.white, easeTime);
                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.None;
                break;

            case AmbientSettingsPresets.Mountain:
                setAudiopreset(AudioReverbPreset.Plain);
                verticalGradientTex = Resources.Load("AmbientGradients/mountain_mist_ambient_gradient") as Texture2D;
                verticalGradientTopY = 6F;
                // Mountain and SnowyDay differ only in verticalGradientBottomY: -4 here and -2
                // there.
                verticalGradientBottomY = -4;
                topGradientLuminosity = 1F;
                bottomGradientLuminosity = 1;
                gradToHorizontal = 0.8f;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);

                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(1, new Color(1, .93f, .97f), easeTime);
                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.Snow;
                break;

            case AmbientSettingsPresets.SnowyDay:
                setAudiopreset(AudioReverbPreset.Plain);
                verticalGradientTex = Resources.Load("AmbientGradients/mountain_mist_ambient_gradient") as Texture2D;
                verticalGradientTopY = 6F;
                verticalGradientBottomY = -2;
                topGradientLuminosity = 1F;
                bottomGradientLuminosity = 1;
                gradToHorizontal = 0.8f;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);

                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(1, new Color(1, .93f, .97f), easeTime);
                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.Snow;
                break;

            case AmbientSettingsPresets.RainyDay:
                setAudiopreset(AudioReverbPreset.Plain);
                verticalGradientTex = Resources.Load("AmbientGradients/daylight_clean") as Texture2D;
                verticalGradientTopY = 2F;
                verticalGradientBottomY = -2;
                topGradientLuminosity = 1.3F;
                bottomGradientLuminosity = 1;
                gradToHorizontal = 0.8f;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);

                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);

                // Same values as SunnyDay except for the lower light intensity, 0.65 instead of 1,
                // and the Rain effect.
                setMainLight(0.65f, Color.white, easeTime);
                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.Rain;
                break;

            case AmbientSettingsPresets.Depths:
                setAudiopreset(AudioReverbPreset.Plain);
                verticalGradientTex = Resources.Load("AmbientGradients/underwater_100") as Texture2D;
                verticalGradientTopY = 3F;
                verticalGradientBottomY = -.5F;
                topGradientLuminosity = 2.5f;
                bottomGradientLuminosity = 1.5F;
                gradToHorizontal = 1;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);

                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);



                setMainLight(0.9f, Color.white, easeTime);
                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.Depths;
                break;

            // Same values as Depths but with the None effect setup, so there are no bubbles, no
            // wiggle and no skybox.
            case AmbientSettingsPresets.CaveDepths:
                setAudiopreset(AudioReverbPreset.Plain);
                verticalGradientTex = Resources.Load("AmbientGradients/underwater_100") as Texture2D;
                verticalGradientTopY = 3F;
                verticalGradientBottomY = -.5F;
                topGradientLuminosity = 2.5f;
                bottomGradientLuminosity = 1.5F;
                gradToHorizontal = 1;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);



                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(0.9f, Color.white, easeTime);
                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.None;
                break;


            case AmbientSettingsPresets.MinorCreepy:
                setAudiopreset(AudioReverbPreset.Stoneroom);
                verticalGradientTex = Resources.Load("AmbientGradients/creepy_50") as Texture2D;
                verticalGradientTopY = 3F;
                verticalGradientBottomY = -.5F;
                topGradientLuminosity = 2.5f;
                bottomGradientLuminosity = 1.5F;
                gradToHorizontal = 1;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);



                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                // MinorCreepy, AlmostDark and Dark share the same gradient values and differ only
                // in the light and the player-light setter. Here the light is half-strength white.
                setMainLight(0.5f, Color.white, easeTime);

                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.None;
                break;
            case AmbientSettingsPresets.Creepy:
                setAudiopreset(AudioReverbPreset.Stoneroom);
                verticalGradientTex = Resources.Load("AmbientGradients/creepy_50") as Texture2D;
                verticalGradientTopY = 3F;
                verticalGradientBottomY = -1F;
                topGradientLuminosity = 2.5f;
                bottomGradientLuminosity = 1.5F;
                gradToHorizontal = 1;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);


                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(1, new Color(0.3f, 0.4f, 0.9f), easeTime);
                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.None;
                break;


            case AmbientSettingsPresets.AlmostDark:
                setAudiopreset(AudioReverbPreset.Stoneroom);
                verticalGradientTex = Resources.Load("AmbientGradients/creepy_50") as Texture2D;
                verticalGradientTopY = 3F;
                verticalGradientBottomY = -.5F;
                topGradientLuminosity = 2.5f;
                bottomGradientLuminosity = 1.5F;
                gradToHorizontal = 1;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);



                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(0.2f, new Color(0.3f, 0.2f, 0.7f), easeTime);
                // AlmostDark and Dark are the only presets that use the night player-light values.
                setNightPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.None;
                break;

            case AmbientSettingsPresets.Dark:
                setAudiopreset(AudioReverbPreset.Stoneroom);
                verticalGradientTex = Resources.Load("AmbientGradients/creepy_50") as Texture2D;
                verticalGradientTopY = 3F;
                verticalGradientBottomY = -.5F;
                topGradientLuminosity = 2.5f;
                bottomGradientLuminosity = 1.5F;
                gradToHorizontal = 1;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);



                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(0, Color.white, easeTime);
                setNightPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.None;
                break;

            case AmbientSettingsPresets.Space:
                setAudiopreset(AudioReverbPreset.Plain);
                verticalGradientTex = Resources.Load("AmbientGradients/daylight_clean") as Texture2D;
                verticalGradientTopY = 2F;
                verticalGradientBottomY = -2;
                topGradientLuminosity = 1.3F;
                bottomGradientLuminosity = 1;
                gradToHorizontal = 0.8f;
                itemsGradientMUL = .8F;



                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);


                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(1, Color.white, easeTime);
                setDayPlayerLight();
                // Space, RealWorld and Epilogue reuse the SunnyDay gradient and light, and differ
                // only in the camera effect setup.
                currentSpecialEffectSetup = CameraSpecialEffectSetups.Space;
                break;

            case AmbientSettingsPresets.RealWorld:
                setAudiopreset(AudioReverbPreset.Plain);
                verticalGradientTex = Resources.Load("AmbientGradients/daylight_clean") as Texture2D;
                verticalGradientTopY = 2F;
                verticalGradientBottomY = -2;
                topGradientLuminosity = 1.3F;
                bottomGradientLuminosity = 1;
                gradToHorizontal = 0.8f;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);


                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(1, Color.white, easeTime);

                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.RealWorld;
                break;

            case AmbientSettingsPresets.Default:
                // Livingroom reverb is used only in this preset. The white textures, zero detail
                // scale, luminosity 1 and gradToHorizontal 0 give a flat look.
                setAudiopreset(AudioReverbPreset.Livingroom);
                verticalGradientTex = Resources.Load("AmbientGradients/white") as Texture2D;
                verticalGradientTopY = 0;
                verticalGradientBottomY = 0;
                topGradientLuminosity = 1;
                bottomGradientLuminosity = 1;
                gradToHorizontal = 0;
                itemsGradientMUL = 1;

                detailTex = Resources.Load("AmbientGradients/white") as Texture2D;
                detailScale = Vector4.zero;



                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(0.9f, Color.white, easeTime);
                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.None;
                break;

            case AmbientSettingsPresets.Epilogue:
                setAudiopreset(AudioReverbPreset.Plain);
                verticalGradientTex = Resources.Load("AmbientGradients/daylight_clean") as Texture2D;
                verticalGradientTopY = 2F;
                verticalGradientBottomY = -2;
                topGradientLuminosity = 1.3F;
                bottomGradientLuminosity = 1;
                gradToHorizontal = 0.8f;
                itemsGradientMUL = .8F;

                detailTex = Resources.Load("AmbientGradients/color_offset_detail") as Texture2D;
                detailScale = new Vector4(30, 30, 0.4f, 0);


                mainDirectional.gameObject.transform.rotation = Quaternion.Euler(50, -160, 0);


                setMainLight(1, Color.white, easeTime);
                setDayPlayerLight();
                currentSpecialEffectSetup = CameraSpecialEffectSetups.Epilogue;
                break;


        }

        // Recorded only after the case has run, and then the updated fields are pushed to the
        // shaders.
        _currentAmbientSettings = newSetting;
        SetAllParameters();
    }

    void setDayPlayerLight()
    {
        // Only writes the stored values. They reach a light when setPlayerLight is called.
        playerLightEnabled = false;
        playerLightIntensity = 0.2f;
		playerLightRadius = 5f;
    }

    void setNightPlayerLight()
    {
        playerLightEnabled = false;
        // Same radius as the day values but double the intensity: 0.4 instead of 0.2.
        playerLightIntensity = 0.4f;
        playerLightRadius = 5f;
    }




}

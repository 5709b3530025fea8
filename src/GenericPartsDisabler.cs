/*
 * Swaps two groups of scene objects from logic-engine calls: disableParts hides partsToDisable and
 * shows partsToEnable, and reenableParts does the reverse. Objects carrying a DisappearingObject
 * are told of each change. Deactivation is announced before SetActive(false); activation and
 * OnSceneLoaded follow SetActive(true). Each call then spawns its optional effect prefab and 3D
 * sound and reports done synchronously.
 */
using UnityEngine;

/// <summary>
/// Class to ENABLE/DISABLE groups of parts on request, with optional effects and sounds.
/// </summary>

[LogicEngineClass]
public class GenericPartsDisabler : MonoBehaviour {

    public GameObject[] partsToDisable;
    public GameObject[] partsToEnable;
    public Transform disableEffectTransform;
    public Transform reenableEffectTransform;
    public string disableGfx;
    public string disableSfx;
    public string reenableGfx;
    public string reenableSfx;

    private bool hasDisableGfx;
    private bool hasDisableSfx;
    private bool hasReenableGfx;
    private bool hasReenableSfx;

    void Awake()
    {
        // Records which effect and sound names are set, so an empty name simply skips that effect.
        // A missing effect transform falls back to this object's own position.
        hasDisableGfx = !disableGfx.IsNullOrEmpty();
        hasDisableSfx = !disableSfx.IsNullOrEmpty();
        hasReenableGfx = !reenableGfx.IsNullOrEmpty();
        hasReenableSfx = !reenableSfx.IsNullOrEmpty();

        if (disableEffectTransform == null)
        {
            disableEffectTransform = transform;
        }
        if (reenableEffectTransform == null)
        {
            reenableEffectTransform = transform;
        }
    }

    [LogicEngineMethod(null, "done")]
    public void disableParts(LEBCallMethod.MessageCallback callback)
    {
        for (int i = 0; i < partsToDisable.Length; i++)
        {
            // Deactivation is announced while the object is still active, then the object is
            // hidden.
            DisappearingObject disappiore = partsToDisable[i].GetComponent<DisappearingObject>();
            if (disappiore != null)
                disappiore.onObjectDeactivated(null);
            partsToDisable[i].SetActive(false);
        }
        for (int i = 0; i < partsToEnable.Length; i++)
        {
            // The object is activated first, so the DisappearingObject handlers below run on an
            // active object.
            partsToEnable[i].SetActive(true);

            DisappearingObject disappiore = partsToEnable[i].GetComponent<DisappearingObject>();
            if (disappiore != null)
            {
                disappiore.onObjectActivated(null);
                disappiore.OnSceneLoaded();
            }
        }
        if (hasDisableGfx)
        {
            // The effect prefab is spawned with identity rotation at the disable effect
            // transform's position.
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + disableGfx, disableEffectTransform.position, Quaternion.identity);
        }
        if (hasDisableSfx)
        {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", disableSfx, disableEffectTransform.position, EvilAudioManager.LoopType.NoLoop);
        }
        callback("done", null);
    }

    [LogicEngineMethod(null, "done")]
    public void reenableParts(LEBCallMethod.MessageCallback callback)
    {
        // Same sequence as disableParts with the two groups swapped, using the reenable effect and
        // sound.
        for (int i = 0; i < partsToEnable.Length; i++)
        {
            DisappearingObject disappiore = partsToEnable[i].GetComponent<DisappearingObject>();
            if (disappiore != null)
                disappiore.onObjectDeactivated(null);

            partsToEnable[i].SetActive(false);
        }

        for (int i = 0; i < partsToDisable.Length; i++)
        {
            partsToDisable[i].SetActive(true);
            DisappearingObject disappiore = partsToDisable[i].GetComponent<DisappearingObject>();
            if (disappiore != null)
            {
                disappiore.onObjectActivated(null);
                disappiore.OnSceneLoaded();
            }
        }
        
        if (hasReenableGfx)
        {
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + reenableGfx, reenableEffectTransform.position, Quaternion.identity);
        }
        if (hasReenableSfx)
        {
            EvilAudioManager.Self.PlaySFX3D("3DSOUND", reenableSfx, reenableEffectTransform.position, EvilAudioManager.LoopType.NoLoop);
        }
        callback("done", null);
    }

}

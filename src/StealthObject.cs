/*
 * Hides a set of child renderers and projectors while the object is stealthed and shows them on
 * demand. Awake gathers every Renderer and Projector in the hierarchy, inactive ones included,
 * drops those in the ignored lists and hides the rest. While it is stealthed and its
 * ObjectController reports it visible, Update spawns a blink effect near discoveryPoint every 4 to
 * 6 seconds. removeStealth shows everything with a smoke effect and a sound, and resetStealth
 * hides it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A stealth object. It uses a seemingly "regular" mesh attached to them (only use non-shadow casting etc. settings).
/// </summary>
public class StealthObject : MonoBehaviour {
	
	public Transform discoveryPoint;                            //A discovery point, where robots focus on when they detect them.

	List<Renderer> renderers;                                   //The underlying renderers which make this invisible or visible are kept here.
	List<Projector> projectors;      //The underlying projectors which make this invisible or visible are kept here.

    bool stealthed = false;                                     //Current stealth status.

    public List<Renderer> ignoredRenderers;
    public List<Projector> ignoredProjectors;

    private ObjectController objectController;

    float lastShine;
    float newShineRand;


    void Awake(){
        objectController = GetComponent<ObjectController>();
        // Falls back to the object's own transform, where blink and smoke effects then appear.
        if (!discoveryPoint) discoveryPoint = transform;

        renderers = GetComponentsInChildren<Renderer>(true).ToList();
        projectors = GetComponentsInChildren<Projector>(true).ToList();

        //REMOVE ignored renderers and projectors
        foreach (Renderer renderer in ignoredRenderers) {
            renderers.Remove(renderer);
        }
        foreach (Projector projector in ignoredProjectors) {
            projectors.Remove(projector);
        }

        // stealthed starts false, so this call does hide the components and set the flag.
        resetStealth();
    }

    void Update() {
        if (stealthed && objectController.isVisible) {//visible on screen

            // lastShine and newShineRand start at 0, so the first blink comes on the first
            // qualifying frame; each blink then picks the wait before the next.
            if (EvilTimer.gameplayTimer.time > (lastShine + newShineRand)) {
                //one shine every 4 to 6 seconds
                newShineRand = UnityEngine.Random.Range(4f, 6f);
                lastShine = EvilTimer.gameplayTimer.time;
                SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/stealthBlink",
                    discoveryPoint.position + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), UnityEngine.Random.Range(-0.1f, 0.1f), 0.1f),
                    Quaternion.Euler(0, -180f, UnityEngine.Random.Range(0, 360)), null);
            }
        }
    }


	/// <summary>
	/// This object's Removes it's stealth property i.e. becomes visible.
    /// Returns false if this object is already de-stealthed.
	/// </summary>
	public bool removeStealth(){
        if (!stealthed) {
            return false;
        }

		for (int index = 0; index < renderers.Count; index++){
			renderers[index].enabled = true;
		}

		for(int index = 0; index < projectors.Count; index++){
            projectors[index].enabled = true;
		}
        

        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/SmokeSwirl",discoveryPoint.position + new Vector3(0, 0, 0.1f), Quaternion.identity, null);
        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "grassCut", transform.position, EvilAudioManager.LoopType.NoLoop);

        stealthed = false;

        return true;
    }

    public void resetStealth() {
        // Returns at once when already stealthed, so repeated calls do nothing.
        if (stealthed) {
            return;
        }

        for (int index = 0; index < renderers.Count; index++) {
            renderers[index].enabled = false;
        }

        for (int index = 0; index < projectors.Count; index++) {
            projectors[index].enabled = false;
        }

        stealthed = true;
    }

}

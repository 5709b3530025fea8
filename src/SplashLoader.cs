/*
 * Passes a 0.2 second wait to Delayer.Seconds, then asynchronously loads and instantiates the
 * EvilAudioManager resource before loading the MAIN scene in single mode, yielding a frame at a
 * time during each load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;



/// <summary>
/// Loads the audio manager, then the main scene.
/// </summary>
public class SplashLoader : MonoBehaviour {

    void Start() {
        Delayer.Seconds(this, 0.2f, delegate () {
            StartCoroutine(LoadAsyncScene());
        });
    }

    IEnumerator LoadAsyncScene() {
        ResourceRequest rr = Resources.LoadAsync("EvilAudioManager");
        while (!rr.isDone) {
            yield return null;
        }
        // DontDestroyOnLoad lets the audio manager survive the single-mode load below, which
        // unloads every other scene object.
        DontDestroyOnLoad((GameObject)Instantiate(rr.asset));

        // The Application loads the Scene in the background, let rendering
        // continue until the Scene is loaded.
        AsyncOperation asyncLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync ("MAIN", LoadSceneMode.Single);
        // Wait until the asynchronous scene fully loads
        while (!asyncLoad.isDone) {
            yield return null;
        }
    }
}

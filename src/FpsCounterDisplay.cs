/*
 * F10 toggles the framerate option and the label. While the option is on, the label shows the
 * rounded detected framerate and is refreshed at most every half second of interface time.
 */
using UnityEngine;

public class FpsCounterDisplay : MonoBehaviour {
    private float fpsShownLastTime = 0f;
    private float fpsShowPeriod = 0.5f;

    public UILabel fpsCounter;

    // Use this for initialization
    void Awake() {
        fpsCounter = GetComponent<UILabel>();
    }

    // Update is called once per frame
    void Update() {
        if(Input.GetKeyDown(KeyCode.F10)) {
            GameOptions.Self.showFramerate = !GameOptions.Self.showFramerate;
            fpsCounter.enabled = GameOptions.Self.showFramerate;
        }

        // With a 0.5 s period, a refresh at time 3.2 means the next one waits until the time
        // passes 3.7.
        if(GameOptions.Self.showFramerate && EvilTimer.interfaceTimer.time > fpsShownLastTime + fpsShowPeriod) {
            fpsShownLastTime = EvilTimer.interfaceTimer.time;
            fpsCounter.text = "FPS: " + Mathf.RoundToInt(GameOptions.Self.detectedFrameRate);
        }
    }
}

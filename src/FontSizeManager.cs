/*
 * Tracks the screen height as a ratio to 1080 pixels. Update recomputes the ratio and raises a
 * static event whenever the height changes.
 */
using UnityEngine;

public class FontSizeManager : MonoBehaviour {

    public delegate void OnScreenHeightChanged();
    public static event OnScreenHeightChanged onScreenHeightChanged;

    private int currentScreenHeight;
    private static float _screenHeightFactor;

    public static float screenHeightFactor {
        get {
            return _screenHeightFactor;
        }
    }

	void Awake () {
        currentScreenHeight = Screen.height;
        // For example, a 720-pixel screen gives 0.667 and a 2160-pixel screen gives 2.
        _screenHeightFactor = Screen.height / 1080f;
    }
    void Update() {
        int newScreenHeight = Screen.height;
        if (newScreenHeight != currentScreenHeight) {
            currentScreenHeight = newScreenHeight;
            _screenHeightFactor = Screen.height / 1080f;
            // The event is null while no handler is subscribed.
            if(onScreenHeightChanged != null) {
                onScreenHeightChanged();
            }
        }
    }

}

/*
 * Shows the frame rate in the top-left corner, in the editor only.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float frameCount = 0;
    float dt = 0.0f;
    float fps = 0.0f;
    float updateRate = 1.0f;

    private void Start()
    {
        if (!Application.isEditor)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        frameCount++;
        dt += Time.deltaTime;
        // Averages over one-second windows: 62 frames in 1.02 s give about 60.8 fps, and the 0.02
        // s overshoot carries into the next window.
        if (dt > 1.0 / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            dt -= 1.0f / updateRate;
        }
    }

    private void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        // Both the label height and the font size are 2% of the screen height.
        Rect r = new Rect(0, 0, w, h * 2 / 100);

        GUIStyle style = new GUIStyle();
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        string text = string.Format("({0:0.} fps)", fps);
        GUI.Label(r, text, style);
    }
}

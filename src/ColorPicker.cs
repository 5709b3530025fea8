using System;
using UnityEngine;

/// <summary>
/// Editor dialog that picks a colour. Open puts it on a GameObject of its own, which draws a window
/// with the old and new colour side by side, hue/saturation/brightness/alpha sliders and the RGB
/// values; Ok hands the new colour to the callback, Cancel drops it. Only one picker is open at a
/// time: opening another closes the first without calling its callback.
/// </summary>
public class ColorPicker : MonoBehaviour {
    static ColorPicker current;

    Action<Color> onSelect;
    Color originalColor;
    HSBColor hsb;
    Rect windowRect = new Rect(Screen.width / 2 - 130, Screen.height / 2 - 120, 260, 240);
    Texture2D originalSwatch;
    Texture2D newSwatch;

    public static void Open(Color color, Action<Color> onSelect) {
        if (current != null)
            Destroy(current.gameObject);

        GameObject go = new GameObject("ColorPicker");
        current = go.AddComponent<ColorPicker>();
        current.onSelect = onSelect;
        current.originalColor = color;
        current.hsb = new HSBColor(color);
    }

    void OnDestroy() {
        if (current == this)
            current = null;
        if (originalSwatch != null)
            Destroy(originalSwatch);
        if (newSwatch != null)
            Destroy(newSwatch);
    }

    static Texture2D swatch(Texture2D tex, Color color) {
        if (tex == null)
            tex = new Texture2D(1, 1);
        tex.SetPixel(0, 0, color);
        tex.Apply();
        return tex;
    }

    void OnGUI() {
        windowRect = GUI.ModalWindow(99410, windowRect, window, "Color");
    }

    void window(int id) {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        Color color = hsb.ToColor();
        originalSwatch = swatch(originalSwatch, originalColor);
        newSwatch = swatch(newSwatch, color);

        GUILayout.BeginVertical();

        GUILayout.BeginHorizontal();
        GUILayout.Box(string.Empty, GUILayout.Width(115), GUILayout.Height(30));
        GUI.DrawTexture(GUILayoutUtility.GetLastRect(), originalSwatch);
        GUILayout.Box(string.Empty, GUILayout.Width(115), GUILayout.Height(30));
        GUI.DrawTexture(GUILayoutUtility.GetLastRect(), newSwatch);
        GUILayout.EndHorizontal();

        hsb.h = slider("H", hsb.h);
        hsb.s = slider("S", hsb.s);
        hsb.b = slider("B", hsb.b);
        hsb.a = slider("A", hsb.a);

        // RGB as 0..255; an edited channel is converted back, so the sliders follow it.
        GUILayout.BeginHorizontal();
        int r = channel("R", color.r);
        int g = channel("G", color.g);
        int b = channel("B", color.b);
        GUILayout.EndHorizontal();
        Color typed = new Color(r / 255f, g / 255f, b / 255f, hsb.a);
        if (r != Mathf.RoundToInt(color.r * 255f) || g != Mathf.RoundToInt(color.g * 255f) || b != Mathf.RoundToInt(color.b * 255f)) {
            float hue = hsb.h;
            hsb = new HSBColor(typed);
            // A grey has no hue of its own; the slider keeps the last one.
            if (hsb.s <= 0f)
                hsb.h = hue;
        }

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Ok")) {
            Action<Color> callback = onSelect;
            Destroy(gameObject);
            if (callback != null)
                callback(hsb.ToColor());
        }
        if (GUILayout.Button("Cancel")) {
            Destroy(gameObject);
        }
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
    }

    static float slider(string label, float value) {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label, GUILayout.Width(20));
        value = GUILayout.HorizontalSlider(value, 0f, 1f, GUILayout.Width(170));
        GUILayout.Label(Mathf.RoundToInt(value * 100f).ToString(), GUILayout.Width(30));
        GUILayout.EndHorizontal();
        return value;
    }

    static int channel(string label, float value) {
        return Mathf.Clamp(LEGUIHelper.intField(label, Mathf.RoundToInt(value * 255f)), 0, 255);
    }
}

using UnityEngine;

/// <summary>
/// A colour as hue, saturation, brightness and alpha, each 0..1 (the hue goes once round the colour
/// wheel: 0 red, 1/3 green, 2/3 blue). Used where a colour is animated or picked by its hue.
/// </summary>
[System.Serializable]
public struct HSBColor {
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b, float a) {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    public HSBColor(Color col) {
        HSBColor hsb = FromColor(col);
        h = hsb.h;
        s = hsb.s;
        b = hsb.b;
        a = hsb.a;
    }

    /// <summary>
    /// Brightness is the largest channel, saturation how far the smallest falls below it. A grey
    /// (all channels equal) has no hue and gets 0.
    /// </summary>
    public static HSBColor FromColor(Color color) {
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        float delta = max - min;

        float hue = 0f;
        if (delta > 0f) {
            if (max == color.r) {
                hue = (color.g - color.b) / delta;
            } else if (max == color.g) {
                hue = (color.b - color.r) / delta + 2f;
            } else {
                hue = (color.r - color.g) / delta + 4f;
            }
            hue /= 6f;
            if (hue < 0f)
                hue += 1f;
        }
        float saturation = max > 0f ? delta / max : 0f;
        return new HSBColor(hue, saturation, max, color.a);
    }

    /// <summary>
    /// The hue wraps, so 1.25 gives the same colour as 0.25; saturation and brightness are clamped
    /// to 0..1.
    /// </summary>
    public static Color ToColor(HSBColor hsb) {
        float s = Mathf.Clamp01(hsb.s);
        float v = Mathf.Clamp01(hsb.b);
        if (s <= 0f)
            return new Color(v, v, v, hsb.a);

        float hue = hsb.h - Mathf.Floor(hsb.h);
        float sector = hue * 6f;
        int i = (int)Mathf.Floor(sector);
        float f = sector - i;
        float p = v * (1f - s);
        float q = v * (1f - s * f);
        float t = v * (1f - s * (1f - f));

        switch (i % 6) {
            case 0: return new Color(v, t, p, hsb.a);
            case 1: return new Color(q, v, p, hsb.a);
            case 2: return new Color(p, v, t, hsb.a);
            case 3: return new Color(p, q, v, hsb.a);
            case 4: return new Color(t, p, v, hsb.a);
            default: return new Color(v, p, q, hsb.a);
        }
    }

    public Color ToColor() {
        return ToColor(this);
    }
}

/*
 * Draws a text string and, when width or height is left to be measured, sizes the box from the
 * text as the label style renders it. measure and drawContent share one cached style copy from
 * getTextStyle, which carries the component's font size and text anchor, so the measured size and
 * the drawn text use the same settings.
 */
using UnityEngine;

/// <summary>
/// A line of text; its box fits the text, and the alignment also aligns the text.
/// </summary>
public class EvilGuiLabel : EvilGuiComponent {
    protected string text;

    /// <summary>
    /// The cached copy and the three inputs it was built from, compared on every call to decide
    /// whether to rebuild.
    /// </summary>
    GUIStyle textStyle;
    GUIStyle textStyleSource;
    int textStyleFontSize;
    TextAnchor textStyleAnchor;

    public static EvilGuiLabel create(string name, string text, float x, float y, EvilGuiComponent parent = null, Align vertical = Align.Top, Align horizontal = Align.Left) {
        EvilGuiLabel label = new EvilGuiLabel();
        label.text = text;
        label.setup(name, x, y, -1f, -1f, parent, vertical, horizontal);
        return label;
    }

    public void setText(string newText) {
        text = newText;
    }

    protected override GUIStyle defaultStyle(GUISkin skin) {
        // With no skin this is null, and getTextStyle then starts from a fresh GUIStyle.
        return skin != null ? skin.label : null;
    }

    /// <summary>
    /// The style with this label's font size and alignment, rebuilt only when one of them changes.
    /// </summary>
    GUIStyle getTextStyle() {
        int size = Mathf.RoundToInt(fontSizeInPixels());
        TextAnchor anchor = textAnchor();
        // The copy is also rebuilt when the base style object is replaced, since it would
        // otherwise keep the old style's settings.
        if (textStyle == null || textStyleSource != style || textStyleFontSize != size || textStyleAnchor != anchor) {
            textStyle = style != null ? new GUIStyle(style) : new GUIStyle();
            // A size that rounds to zero or below leaves the base style's own font size in place.
            if (size > 0)
                textStyle.fontSize = size;
            textStyle.alignment = anchor;
            textStyleSource = style;
            textStyleFontSize = size;
            textStyleAnchor = anchor;
        }
        return textStyle;
    }

    protected override Vector2 measure(float pw, float ph, bool autoWidth, bool autoHeight, Rect area) {
        // With both sides fixed, the text is not measured at all.
        if (!autoWidth && !autoHeight)
            return new Vector2(pw, ph);

        // Only the free sides take the measured size: with width free and height fixed at 30, a
        // text measuring 80x18 gives 80x30.
        Vector2 size = getTextStyle().CalcSize(new GUIContent(text ?? string.Empty));
        if (!autoWidth)
            size.x = pw;
        if (!autoHeight)
            size.y = ph;
        return size;
    }

    protected override void drawContent() {
        GUI.Label(screenRect, text ?? string.Empty, getTextStyle());
    }
}

using UnityEngine;

/// <summary>
/// A box drawn with its skin's style (the box style without a skin), holding other components.
/// </summary>
public class EvilGuiPanel : EvilGuiComponent {
    public static EvilGuiPanel create(string name, float x, float y, float w, float h, EvilGuiComponent parent = null, Align vertical = Align.Top, Align horizontal = Align.Left) {
        EvilGuiPanel panel = new EvilGuiPanel();
        panel.setup(name, x, y, w, h, parent, vertical, horizontal);
        return panel;
    }

    protected override GUIStyle defaultStyle(GUISkin skin) {
        return skin != null ? skin.box : null;
    }

    protected override void drawContent() {
        if (style != null)
            GUI.Box(screenRect, string.Empty, style);
        else
            GUI.Box(screenRect, string.Empty);
    }
}

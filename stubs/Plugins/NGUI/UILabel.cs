// Stand-in for NGUI (the UI plug-in): UILabel, a text widget; also lists the texts now visible.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget {
    // Lets a listener rewrite a new text before the label keeps it.
    public delegate void OnTextChanged(ref string text);

    public event OnTextChanged onTextChanged;

    [SerializeField] string mText = "";
    [SerializeField] UIFont mFont;
    [SerializeField] int mFontSize = 16;
    [SerializeField] int mSpacingX;
    [SerializeField] int mOverflowWidth;

    public string text {
        get => mText;
        set {
            if (value == mText)
                return;
            onTextChanged?.Invoke(ref value);
            mText = value ?? "";
        }
    }

    public UIFont bitmapFont {
        get => mFont;
        set => mFont = value;
    }

    public int fontSize {
        get => mFontSize;
        set => mFontSize = value;
    }

    public int spacingX {
        get => mSpacingX;
        set => mSpacingX = value;
    }

    public int overflowWidth {
        get => mOverflowWidth;
        set => mOverflowWidth = value;
    }

    // NGUI's inline markup: colours [rrggbb], [rrggbbaa], [-] and the style tags; it is not shown.
    static readonly Regex markup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bius]|/?sub|/?sup|/?url(?:=[^\]]*)?|c|/c)\]");

    // The texts of the labels now visible (enabled, on active objects, not faded out, not in a disabled
    // panel, not empty), markup removed, in hierarchy order, roots in creation order.
    public static List<string> VisibleTexts() {
        var roots = new List<Transform>();
        foreach (UILabel label in FindObjectsOfType<UILabel>()) {
            Transform root = label.transform.root;
            if (!roots.Contains(root))
                roots.Add(root);
        }
        var texts = new List<string>();
        foreach (Transform root in roots)
            foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
                if (label.Shown()) {
                    string t = markup.Replace(label.mText, "");
                    if (t.Trim().Length > 0)
                        texts.Add(t);
                }
        return texts;
    }

    bool Shown() {
        if (!enabled || mColor.a <= 0f)
            return false;
        UIPanel panel = GetComponentInParent<UIPanel>();
        return panel == null || (panel.enabled && panel.alpha > 0f);
    }
}

// Stand-in for the Unity engine: IMGUI styling types (GUIStyle, GUIStyleState, GUISkin, GUIContent, RectOffset, FontStyle).
using System;
using System.Collections.Generic;

namespace UnityEngine {

    /// <summary>
    /// Imitates Unity's IMGUI styling types, with sizes worked out by simple per-character
    /// arithmetic and drawing reduced to passing the drawn text to GUI.Record.
    /// </summary>
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    [Serializable]
    public class RectOffset {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom) {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }

        public Rect Add(Rect rect) {
            return new Rect(rect.x - left, rect.y - top, rect.width + horizontal, rect.height + vertical);
        }

        public Rect Remove(Rect rect) {
            return new Rect(rect.x + left, rect.y + top, rect.width - horizontal, rect.height - vertical);
        }

        internal RectOffset Clone() { return new RectOffset(left, right, top, bottom); }

        public override string ToString() {
            return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
        }
    }

    [Serializable]
    public class GUIContent {
        static readonly GUIContent s_None = new GUIContent();

        public string text = string.Empty;
        public Texture image;
        public string tooltip = string.Empty;

        public GUIContent() { }
        public GUIContent(string text) : this(text, null, string.Empty) { }
        public GUIContent(Texture image) : this(string.Empty, image, string.Empty) { }
        public GUIContent(string text, Texture image) : this(text, image, string.Empty) { }
        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
        public GUIContent(Texture image, string tooltip) : this(string.Empty, image, tooltip) { }

        public GUIContent(string text, Texture image, string tooltip) {
            this.text = text ?? string.Empty;
            this.image = image;
            this.tooltip = tooltip ?? string.Empty;
        }

        public GUIContent(GUIContent src) : this(src.text, src.image, src.tooltip) { }

        public static GUIContent none { get { return s_None; } }

        // The name a host uses to click or find this content: its text, else its image's name.
        internal string Key {
            get {
                if (!string.IsNullOrEmpty(text)) return text;
                return image != null ? image.name : string.Empty;
            }
        }

        internal static GUIContent[] FromStrings(string[] texts) {
            var result = new GUIContent[texts.Length];
            for (int i = 0; i < texts.Length; i++) result[i] = new GUIContent(texts[i]);
            return result;
        }

        internal static GUIContent[] FromTextures(Texture[] images) {
            var result = new GUIContent[images.Length];
            for (int i = 0; i < images.Length; i++) result[i] = new GUIContent(images[i]);
            return result;
        }
    }

    [Serializable]
    public class GUIStyleState {
        public Color textColor = new Color(0f, 0f, 0f, 1f);
        public Texture2D background;

        internal GUIStyleState Clone() {
            return new GUIStyleState { textColor = textColor, background = background };
        }
    }

    [Serializable]
    public class GUIStyle {
        static GUIStyle s_None;

        public string name = string.Empty;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState focused = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState();
        public GUIStyleState onHover = new GUIStyleState();
        public GUIStyleState onActive = new GUIStyleState();
        public GUIStyleState onFocused = new GUIStyleState();
        // Plain references: assigning one RectOffset to several of these shares it, as the game expects.
        public RectOffset border = new RectOffset();
        public RectOffset padding = new RectOffset();
        public RectOffset margin = new RectOffset();
        public RectOffset overflow = new RectOffset();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText = true;
        public Vector2 contentOffset;
        public float fixedWidth;
        public float fixedHeight;
        public bool stretchWidth;
        public bool stretchHeight;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other) {
            name = other.name;
            normal = other.normal.Clone();
            hover = other.hover.Clone();
            active = other.active.Clone();
            focused = other.focused.Clone();
            onNormal = other.onNormal.Clone();
            onHover = other.onHover.Clone();
            onActive = other.onActive.Clone();
            onFocused = other.onFocused.Clone();
            border = other.border.Clone();
            padding = other.padding.Clone();
            margin = other.margin.Clone();
            overflow = other.overflow.Clone();
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            contentOffset = other.contentOffset;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
        }

        public static GUIStyle none { get { return s_None ?? (s_None = new GUIStyle { name = "none" }); } }

        // A style name converts to the style of that name in the current skin.
        public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

        int EffectiveFontSize { get { return fontSize > 0 ? fontSize : 12; } }

        /// <summary>
        /// Derived from the font size alone: 1.2 times, rounded up, which gives 15 for the default
        /// size of 12. Unity instead takes the line height from the style's font.
        /// </summary>
        public float lineHeight { get { return (float)Math.Ceiling(EffectiveFontSize * 1.2f); } }

        // Text measured as a fixed-pitch font: every character is half the font size wide.
        public Vector2 CalcSize(GUIContent content) {
            string text = content != null ? content.text ?? string.Empty : string.Empty;
            string[] lines = text.Length == 0 ? new string[0] : text.Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Math.Max(longest, line.Length);
            float w = longest * EffectiveFontSize * 0.5f;
            float h = Math.Max(1, lines.Length) * lineHeight;
            Texture image = content != null ? content.image : null;
            if (image != null) {
                w += image.width;
                h = Math.Max(h, image.height);
            }
            w += padding.horizontal;
            h += padding.vertical;
            return new Vector2(fixedWidth > 0f ? fixedWidth : w, fixedHeight > 0f ? fixedHeight : h);
        }

        public float CalcHeight(GUIContent content, float width) {
            if (fixedHeight > 0f) return fixedHeight;
            Vector2 size = CalcSize(content);
            float inner = width - padding.horizontal;
            float textWidth = size.x - padding.horizontal;
            if (!wordWrap || inner <= 0f || textWidth <= inner) return size.y;
            // Wrapping is estimated by dividing the unwrapped text width by the available width,
            // not by breaking at words as Unity's text layout does. For example, 120 px of text in
            // 50 px of inner width gives 3 lines.
            int lines = (int)Math.Ceiling(textWidth / inner);
            return lines * lineHeight + padding.vertical;
        }

        /// <summary>
        /// Draws nothing, unlike Unity, which renders the style's background for the given state
        /// flags. The position and the flags are ignored.
        /// </summary>
        public void Draw(Rect position, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }

        /// <summary>
        /// Rendering is replaced by handing the text to GUI.Record, and the position and state
        /// flags are ignored.
        /// </summary>
        public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) {
            GUI.Record(text);
        }

        /// <summary>
        /// Records the content's text, or its image's name when the text is empty, instead of
        /// rendering it.
        /// </summary>
        public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) {
            GUI.Record(content != null ? content.Key : null);
        }

        public override string ToString() { return "GUIStyle '" + name + "'"; }
    }

    public sealed class GUISkin : ScriptableObject {
        public GUIStyle box = Make("box", 4, 4, 4, 4);
        public GUIStyle button = Make("button", 6, 6, 3, 3);
        public GUIStyle toggle = Make("toggle", 15, 0, 3, 0);
        public GUIStyle label = Make("label", 2, 2, 1, 2);
        public GUIStyle textField = Make("textfield", 3, 3, 3, 3);
        public GUIStyle textArea = Make("textarea", 3, 3, 3, 3);
        public GUIStyle window = Make("window", 8, 8, 20, 8);
        public GUIStyle horizontalSlider = Make("horizontalslider", 0, 0, 0, 0);
        public GUIStyle horizontalSliderThumb = Make("horizontalsliderthumb", 7, 7, 0, 0);
        public GUIStyle verticalSlider = Make("verticalslider", 0, 0, 0, 0);
        public GUIStyle verticalSliderThumb = Make("verticalsliderthumb", 0, 0, 7, 7);
        public GUIStyle scrollView = Make("scrollview", 0, 0, 0, 0);
        public GUIStyle[] customStyles = new GUIStyle[0];

        static readonly HashSet<string> s_Missing = new HashSet<string>();

        public GUISkin() {
            label.wordWrap = true;
            label.normal.textColor = new Color(0.9f, 0.9f, 0.9f, 1f);
            button.normal.textColor = new Color(0.9f, 0.9f, 0.9f, 1f);
            button.alignment = TextAnchor.MiddleCenter;
            box.alignment = TextAnchor.UpperCenter;
            window.alignment = TextAnchor.UpperCenter;
            horizontalSlider.fixedHeight = 12f;
            horizontalSliderThumb.fixedHeight = 12f;
            verticalSlider.fixedWidth = 12f;
            verticalSliderThumb.fixedWidth = 12f;
            box.margin = new RectOffset(4, 4, 4, 4);
            button.margin = new RectOffset(4, 4, 4, 4);
            toggle.margin = new RectOffset(4, 4, 4, 4);
            label.margin = new RectOffset(4, 4, 4, 4);
            textField.margin = new RectOffset(4, 4, 4, 4);
            textArea.margin = new RectOffset(4, 4, 4, 4);
        }

        static GUIStyle Make(string name, int left, int right, int top, int bottom) {
            return new GUIStyle { name = name, padding = new RectOffset(left, right, top, bottom) };
        }

        IEnumerable<GUIStyle> AllStyles() {
            yield return box; yield return button; yield return toggle; yield return label;
            yield return textField; yield return textArea; yield return window;
            yield return horizontalSlider; yield return horizontalSliderThumb;
            yield return verticalSlider; yield return verticalSliderThumb; yield return scrollView;
            if (customStyles != null)
                foreach (GUIStyle s in customStyles) yield return s;
        }

        // Style names match without regard to case, as in Unity.
        public GUIStyle FindStyle(string styleName) {
            foreach (GUIStyle s in AllStyles())
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }

        // A missing style is warned about (once per name, not every frame) and replaced by an empty style.
        public GUIStyle GetStyle(string styleName) {
            GUIStyle found = FindStyle(styleName);
            if (found != null) return found;
            if (s_Missing.Add(styleName)) Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return GUIStyle.none;
        }
    }
}

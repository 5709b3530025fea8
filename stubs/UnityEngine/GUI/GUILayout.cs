// Stand-in for the Unity engine: GUILayout, GUILayoutOption and GUILayoutUtility (a one-pass flow layout).
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public sealed class GUILayoutOption {
        internal enum Type { FixedWidth, FixedHeight, MinWidth, MaxWidth, MinHeight, MaxHeight, StretchWidth, StretchHeight }

        internal readonly Type type;
        internal readonly float value;

        internal GUILayoutOption(Type type, float value) {
            this.type = type;
            this.value = value;
        }
    }

    // Controls are placed one after another in the open horizontal or vertical group, as they are asked
    // for: sizes come from the style (GUIStyle.CalcSize) and the Width/Height options, margins collapse
    // between neighbours, and nothing is stretched. Good enough for GetRect/GetLastRect and hit tests.
    public class GUILayoutUtility {
        enum Kind { Root, Layout, Scroll }

        sealed class Group {
            public Kind kind;
            public bool horizontal;
            public Vector2 origin;      // absolute position of (0, 0) of the coordinates inside this group
            public Vector2 start;       // where content begins, in those coordinates
            public float along;
            public float across;
            public float lastTrail;
            public int count;
            public GUIStyle style;
            public GUILayoutOption[] options;

            float Gap(float lead) { return count == 0 ? lead : Math.Max(lastTrail, lead); }

            public Vector2 Next(RectOffset margin) {
                return horizontal
                    ? new Vector2(start.x + along + Gap(margin.left), start.y + margin.top)
                    : new Vector2(start.x + margin.left, start.y + along + Gap(margin.top));
            }

            public Rect Commit(Vector2 size, RectOffset margin) {
                Vector2 pos = Next(margin);
                if (horizontal) {
                    along += Gap(margin.left) + size.x;
                    lastTrail = margin.right;
                    across = Math.Max(across, size.y + margin.vertical);
                } else {
                    along += Gap(margin.top) + size.y;
                    lastTrail = margin.bottom;
                    across = Math.Max(across, size.x + margin.horizontal);
                }
                count++;
                return new Rect(pos.x, pos.y, size.x, size.y);
            }

            public Vector2 ContentSize {
                get {
                    float a = along + (count > 0 ? lastTrail : 0f);
                    return horizontal ? new Vector2(a, across) : new Vector2(across, a);
                }
            }
        }

        static readonly List<Group> s_Stack = new List<Group>();
        static Rect s_LastRect;

        static Group Top { get { return s_Stack[s_Stack.Count - 1]; } }

        internal static int Depth { get { return s_Stack.Count; } }

        // Absolute position of the local origin of the current window, area, group or scroll view.
        internal static Vector2 Origin {
            get {
                GUI.BeginPass();
                return Top.origin;
            }
        }

        internal static void Reset() {
            s_Stack.Clear();
            s_Stack.Add(new Group { kind = Kind.Root });
            s_LastRect = new Rect(0f, 0f, 1f, 1f);
        }

        internal static void PopTo(int depth) {
            while (s_Stack.Count > depth && s_Stack.Count > 1) s_Stack.RemoveAt(s_Stack.Count - 1);
        }

        static void Push(Group g) { s_Stack.Add(g); }

        static Group Pop() {
            Group g = Top;
            if (s_Stack.Count > 1) s_Stack.RemoveAt(s_Stack.Count - 1);
            return g;
        }

        // Windows use screen coordinates whatever encloses them; content starts inside the style's padding.
        internal static void BeginWindow(Rect rect, GUIStyle style) {
            Push(new Group {
                kind = Kind.Root,
                origin = new Vector2(rect.x, rect.y),
                start = new Vector2(style.padding.left, style.padding.top)
            });
        }

        // GUI.BeginGroup and GUILayout.BeginArea: a new local origin with its own layout.
        internal static void BeginClip(Rect rect) {
            Vector2 o = Top.origin;
            Push(new Group { kind = Kind.Root, origin = new Vector2(o.x + rect.x, o.y + rect.y) });
        }

        internal static void End() { Pop(); }

        internal static void BeginLayoutGroup(bool horizontal, GUIStyle style, GUILayoutOption[] options) {
            GUI.BeginPass();
            Group parent = Top;
            Vector2 pos = parent.Next(style.margin);
            Push(new Group {
                kind = Kind.Layout,
                horizontal = horizontal,
                origin = parent.origin,
                start = new Vector2(pos.x + style.padding.left, pos.y + style.padding.top),
                style = style,
                options = options
            });
        }

        internal static void BeginScrollGroup(Vector2 scrollPosition, GUIStyle style, GUILayoutOption[] options) {
            GUI.BeginPass();
            Group parent = Top;
            Vector2 pos = parent.Next(style.margin);
            Push(new Group {
                kind = Kind.Scroll,
                origin = new Vector2(parent.origin.x + pos.x - scrollPosition.x, parent.origin.y + pos.y - scrollPosition.y),
                style = style,
                options = options
            });
        }

        // Closes a layout group or scroll view and places it, at its content size, in the enclosing group.
        internal static void EndLayoutGroup() {
            Group g = Top;
            // EndHorizontal, EndVertical or EndScrollView with no open group return silently here,
            // while Unity reports an error when an end call has no matching begin.
            if (g.kind == Kind.Root) return;
            Pop();
            Vector2 size = g.ContentSize;
            if (g.kind == Kind.Layout) size = new Vector2(size.x + g.style.padding.horizontal, size.y + g.style.padding.vertical);
            s_LastRect = Top.Commit(ApplyOptions(size, g.options), g.style.margin);
        }

        internal static Vector2 ApplyOptions(Vector2 size, GUILayoutOption[] options) {
            if (options == null) return size;
            foreach (GUILayoutOption o in options) {
                switch (o.type) {
                    case GUILayoutOption.Type.FixedWidth: size.x = o.value; break;
                    case GUILayoutOption.Type.FixedHeight: size.y = o.value; break;
                    case GUILayoutOption.Type.MinWidth: size.x = Math.Max(size.x, o.value); break;
                    case GUILayoutOption.Type.MaxWidth: size.x = Math.Min(size.x, o.value); break;
                    case GUILayoutOption.Type.MinHeight: size.y = Math.Max(size.y, o.value); break;
                    case GUILayoutOption.Type.MaxHeight: size.y = Math.Min(size.y, o.value); break;
                }
            }
            return size;
        }

        internal static Rect Place(Vector2 size, GUIStyle style, GUILayoutOption[] options) {
            GUI.BeginPass();
            s_LastRect = Top.Commit(ApplyOptions(size, options), style.margin);
            return s_LastRect;
        }

        internal static void Space(float pixels) {
            GUI.BeginPass();
            Group g = Top;
            g.along += pixels;
            g.lastTrail = 0f;
            g.count++;
        }

        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
            return Place(style.CalcSize(content), style, options);
        }

        public static Rect GetLastRect() { return s_LastRect; }
    }

    public class GUILayout {
        static Rect DoLabel(GUIContent content, GUIStyle style, GUILayoutOption[] options) {
            Rect r = GUILayoutUtility.GetRect(content, style, options);
            GUI.DoControl(r, content);
            return r;
        }

        static bool DoButton(GUIContent content, GUIStyle style, GUILayoutOption[] options) {
            return GUI.DoButton(GUILayoutUtility.GetRect(content, style, options), content);
        }

        public static void Label(string text, params GUILayoutOption[] options) { DoLabel(new GUIContent(text), GUI.skin.label, options); }
        public static void Label(Texture image, params GUILayoutOption[] options) { DoLabel(new GUIContent(image), GUI.skin.label, options); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { DoLabel(content, GUI.skin.label, options); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { DoLabel(new GUIContent(text), style, options); }
        public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) { DoLabel(new GUIContent(image), style, options); }
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { DoLabel(content, style, options); }

        public static void Box(string text, params GUILayoutOption[] options) { DoLabel(new GUIContent(text), GUI.skin.box, options); }
        public static void Box(Texture image, params GUILayoutOption[] options) { DoLabel(new GUIContent(image), GUI.skin.box, options); }
        public static void Box(GUIContent content, params GUILayoutOption[] options) { DoLabel(content, GUI.skin.box, options); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { DoLabel(new GUIContent(text), style, options); }
        public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { DoLabel(new GUIContent(image), style, options); }
        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { DoLabel(content, style, options); }

        public static bool Button(string text, params GUILayoutOption[] options) { return DoButton(new GUIContent(text), GUI.skin.button, options); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return DoButton(new GUIContent(image), GUI.skin.button, options); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return DoButton(content, GUI.skin.button, options); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return DoButton(new GUIContent(text), style, options); }
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return DoButton(new GUIContent(image), style, options); }
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return DoButton(content, style, options); }

        // Headless, a repeat button is clicked like a button: true in the pass the host clicks it.
        public static bool RepeatButton(string text, params GUILayoutOption[] options) { return DoButton(new GUIContent(text), GUI.skin.button, options); }
        public static bool RepeatButton(Texture image, params GUILayoutOption[] options) { return DoButton(new GUIContent(image), GUI.skin.button, options); }
        public static bool RepeatButton(GUIContent content, params GUILayoutOption[] options) { return DoButton(content, GUI.skin.button, options); }
        public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { return DoButton(new GUIContent(text), style, options); }
        public static bool RepeatButton(Texture image, GUIStyle style, params GUILayoutOption[] options) { return DoButton(new GUIContent(image), style, options); }
        public static bool RepeatButton(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return DoButton(content, style, options); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return Toggle(value, new GUIContent(text), GUI.skin.toggle, options); }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return Toggle(value, content, GUI.skin.toggle, options); }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return Toggle(value, new GUIContent(text), style, options); }

        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
            return GUI.DoToggle(GUILayoutUtility.GetRect(content, style, options), value, content);
        }

        public static string TextField(string text, params GUILayoutOption[] options) { return TextField(text, -1, GUI.skin.textField, options); }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return TextField(text, maxLength, GUI.skin.textField, options); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, -1, style, options); }

        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) {
            return GUI.DoTextField(GUILayoutUtility.GetRect(new GUIContent(text), style, options), text ?? string.Empty, maxLength);
        }

        public static string TextArea(string text, params GUILayoutOption[] options) { return TextField(text, -1, GUI.skin.textArea, options); }

        /// <summary>
        /// The slider always takes 100 pixels by the style's fixed height, and it returns the value
        /// it was given unchanged. Unity's slider returns the value as the user has dragged it.
        /// </summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) {
            GUIStyle style = GUI.skin.horizontalSlider;
            Rect r = GUILayoutUtility.Place(new Vector2(100f, style.fixedHeight), style, options);
            GUI.DoControl(r, null);
            return value;
        }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return Toolbar(selected, GUIContent.FromStrings(texts), GUI.skin.button, options); }
        public static int Toolbar(int selected, Texture[] images, params GUILayoutOption[] options) { return Toolbar(selected, GUIContent.FromTextures(images), GUI.skin.button, options); }
        public static int Toolbar(int selected, GUIContent[] contents, params GUILayoutOption[] options) { return Toolbar(selected, contents, GUI.skin.button, options); }
        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) { return Toolbar(selected, GUIContent.FromStrings(texts), style, options); }

        public static int Toolbar(int selected, GUIContent[] contents, GUIStyle style, params GUILayoutOption[] options) {
            return SelectionGrid(selected, contents, Math.Max(1, contents.Length), style, options);
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return SelectionGrid(selected, GUIContent.FromStrings(texts), xCount, GUI.skin.button, options); }
        public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options) { return SelectionGrid(selected, GUIContent.FromTextures(images), xCount, GUI.skin.button, options); }
        public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, params GUILayoutOption[] options) { return SelectionGrid(selected, contents, xCount, GUI.skin.button, options); }

        // Cells are as large as the largest item, xCount to a row.
        public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, params GUILayoutOption[] options) {
            float w = 0f, h = 0f;
            foreach (GUIContent c in contents) {
                Vector2 s = style.CalcSize(c);
                w = Math.Max(w, s.x);
                h = Math.Max(h, s.y);
            }
            xCount = Math.Max(1, xCount);
            int rows = (contents.Length + xCount - 1) / xCount;
            Rect r = GUILayoutUtility.Place(new Vector2(w * Math.Min(xCount, contents.Length), h * rows), style, options);
            return GUI.DoSelection(r, selected, contents);
        }

        public static void Space(float pixels) { GUILayoutUtility.Space(pixels); }

        /// <summary>
        /// No room is taken and nothing is added to the group here, while in Unity this element
        /// absorbs the space left over in the group.
        /// </summary>
        public static void FlexibleSpace() { GUI.BeginPass(); }

        public static void BeginHorizontal(params GUILayoutOption[] options) { GUILayoutUtility.BeginLayoutGroup(true, GUIStyle.none, options); }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginLayoutGroup(true, style, options); }
        public static void EndHorizontal() { GUILayoutUtility.EndLayoutGroup(); }

        public static void BeginVertical(params GUILayoutOption[] options) { GUILayoutUtility.BeginLayoutGroup(false, GUIStyle.none, options); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginLayoutGroup(false, style, options); }
        public static void EndVertical() { GUILayoutUtility.EndLayoutGroup(); }

        public static void BeginArea(Rect screenRect) {
            GUI.BeginPass();
            GUILayoutUtility.BeginClip(screenRect);
        }

        public static void EndArea() { GUILayoutUtility.End(); }

        // Returns the position it is given: nothing scrolls headless.
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) {
            GUILayoutUtility.BeginScrollGroup(scrollPosition, GUI.skin.scrollView, options);
            return scrollPosition;
        }

        public static void EndScrollView() { GUILayoutUtility.EndLayoutGroup(); }

        /// <summary>
        /// The window rect is passed on as given and the options are ignored. Unity's layout window
        /// sizes itself to fit its content and the options.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) {
            return GUI.DoWindow(id, screenRect, func, new GUIContent(text));
        }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, params GUILayoutOption[] options) {
            return GUI.DoWindow(id, screenRect, func, content);
        }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Type.FixedWidth, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Type.FixedHeight, height); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Type.MinWidth, minWidth); }
        public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Type.MaxWidth, maxWidth); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(GUILayoutOption.Type.MinHeight, minHeight); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(GUILayoutOption.Type.MaxHeight, maxHeight); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.StretchWidth, expand ? 1f : 0f); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.StretchHeight, expand ? 1f : 0f); }
    }
}

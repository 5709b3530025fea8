using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the EvilGui components. A component sits in its parent's area (the screen for a root):
/// x and y are its offset from the edges chosen by the alignment (Left/Right/Middle,
/// Top/Bottom/Middle; Middle offsets from the centre), w and h its size. With Relative coords the
/// four are fractions of the parent's width and height, with Absolute coords pixels; a negative w
/// or h is worked out from the content (an image keeps its aspect, a label fits its text).
/// </summary>
public abstract class EvilGuiComponent {
    public enum Align {
        Top,
        Bottom,
        Middle,
        Left,
        Right
    }

    public enum CoordsType {
        Relative,
        Absolute
    }

    public delegate void EvilGuiEvent(EvilGuiComponent sender);

    public string name;
    public string guiID;
    public EvilGuiComponent parentComponent;
    public int zorder;
    public float x;
    public float y;
    public float w;
    public float h;
    /// <summary>
    /// The component takes the mouse clicks (or moves) over it, so nothing beneath gets them.
    /// </summary>
    public bool gatherClicks;
    public bool gatherMoves;

    internal string fullName;
    internal int creationOrder;
    internal bool destroyed;
    internal List<EvilGuiComponent> children = new List<EvilGuiComponent>();
    internal Rect screenRect;
    internal float alpha = 1f;

    protected CoordsType coordsType = CoordsType.Absolute;
    protected internal Align verticalAlign = Align.Top;
    protected internal Align horizontalAlign = Align.Left;
    protected Color color = Color.white;
    protected float fontSize;
    protected string skinName;
    protected GUIStyle style;
    Dictionary<string, EvilGuiEvent> delegates;

    /// <summary>
    /// Names the component ("guiID.name"), places it and adds it to EvilGui.
    /// </summary>
    protected void setup(string _fullName, float _x, float _y, float _w, float _h, EvilGuiComponent parent, Align vertical, Align horizontal) {
        fullName = _fullName;
        int dot = _fullName.IndexOf('.');
        if (dot >= 0) {
            guiID = _fullName.Substring(0, dot);
            name = _fullName.Substring(dot + 1);
        } else {
            guiID = parent != null ? parent.guiID : string.Empty;
            name = _fullName;
        }
        x = _x;
        y = _y;
        w = _w;
        h = _h;
        setAlignment(vertical, horizontal);
        EvilGui.Self.addComponent(this, parent);
    }

    public void setCoordsType(CoordsType type) {
        coordsType = type;
    }

    public void setAlignment(Align vertical, Align horizontal) {
        verticalAlign = vertical;
        horizontalAlign = horizontal;
    }

    /// <summary>
    /// The name of a style of the EvilGui skin.
    /// </summary>
    public void setSkin(string styleName) {
        skinName = styleName;
        style = null;
    }

    public void setColor(Color c) {
        color = c;
    }

    /// <summary>
    /// A fraction of the parent's height with Relative coords, pixels with Absolute coords.
    /// </summary>
    public void setFontSize(float size) {
        fontSize = size;
    }

    public void setAlpha(float a, bool recursive) {
        alpha = a;
        if (recursive) {
            foreach (EvilGuiComponent child in children)
                child.setAlpha(a, true);
        }
    }

    /// <summary>
    /// Fades the component and its children in from transparent, after delay seconds.
    /// </summary>
    public Easing appear(float time, float delay = 0f) {
        return fade(0f, 1f, time, delay);
    }

    public Easing disappear(float time, float delay = 0f) {
        return fade(1f, 0f, time, delay);
    }

    Easing fade(float from, float to, float time, float delay) {
        Easing e = Easing.easeFloat(from, to, time, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingProgressFloat(delegate (Easing es, float val) {
            setAlpha(val, true);
        });
        if (delay > 0f)
            e.setDelay(delay);
        return e;
    }

    /// <summary>
    /// Moves the component to from at once and slides it back to where it was.
    /// </summary>
    public Easing slideFrom(Vector2 from, float time, EasingType type) {
        Vector2 to = new Vector2(x, y);
        x = from.x;
        y = from.y;
        return slideInOut(from, to, time, type);
    }

    /// <summary>
    /// Slides x and y from from to to; the position changes only once the easing runs.
    /// </summary>
    public Easing slideInOut(Vector2 from, Vector2 to, float time, EasingType type) {
        return Easing.easeFloat(0f, 1f, time, type, RenderTimerType.UnityUpdate).setOnEasingProgressFloat(delegate (Easing es, float val) {
            x = from.x + (to.x - from.x) * val;
            y = from.y + (to.y - from.y) * val;
        });
    }

    /// <summary>
    /// Listens to a mouse event over the component: "onMouseDown", "onMouseUp", "onMouseMove" or
    /// "onMouseDrag".
    /// </summary>
    public void registerDelegate(string eventName, EvilGuiEvent callback) {
        if (delegates == null)
            delegates = new Dictionary<string, EvilGuiEvent>();

        EvilGuiEvent existing;
        if (delegates.TryGetValue(eventName, out existing))
            delegates[eventName] = existing + callback;
        else
            delegates[eventName] = callback;
    }

    internal bool fireEvent(string eventName) {
        EvilGuiEvent callback;
        if (delegates == null || !delegates.TryGetValue(eventName, out callback) || callback == null)
            return false;
        callback(this);
        return true;
    }

    /// <summary>
    /// Works out the rectangle on screen of the component and its children.
    /// </summary>
    public void Update() {
        if (destroyed)
            return;

        Rect area = parentComponent != null ? parentComponent.childArea(this) : new Rect(0f, 0f, Screen.width, Screen.height);

        float px = x, py = y, pw = w, ph = h;
        if (coordsType == CoordsType.Relative) {
            px *= area.width;
            py *= area.height;
            pw *= area.width;
            ph *= area.height;
        }
        Vector2 size = measure(pw, ph, w < 0f, h < 0f, area);

        float left, top;
        switch (horizontalAlign) {
            case Align.Right: left = area.xMax - px - size.x; break;
            case Align.Middle: left = area.center.x - size.x * 0.5f + px; break;
            default: left = area.x + px; break;
        }
        switch (verticalAlign) {
            case Align.Bottom: top = area.yMax - py - size.y; break;
            case Align.Middle: top = area.center.y - size.y * 0.5f + py; break;
            default: top = area.y + py; break;
        }
        screenRect = new Rect(left, top, size.x, size.y);

        foreach (EvilGuiComponent child in children.ToArray())
            child.Update();
    }

    /// <summary>
    /// Lays the component out again, e.g. after a child changed size.
    /// </summary>
    public void refresh() {
        Update();
    }

    /// <summary>
    /// The size in pixels; autoWidth/autoHeight are set when w/h are negative.
    /// </summary>
    protected virtual Vector2 measure(float pw, float ph, bool autoWidth, bool autoHeight, Rect area) {
        return new Vector2(Mathf.Max(pw, 0f), Mathf.Max(ph, 0f));
    }

    /// <summary>
    /// The area a child is placed in: this component's rectangle, or a slot of a container.
    /// </summary>
    internal virtual Rect childArea(EvilGuiComponent child) {
        return screenRect;
    }

    internal float fontSizeInPixels() {
        if (fontSize <= 0f)
            return 0f;
        if (coordsType == CoordsType.Absolute)
            return fontSize;
        Rect area = parentComponent != null ? parentComponent.screenRect : new Rect(0f, 0f, Screen.width, Screen.height);
        return fontSize * area.height;
    }

    internal TextAnchor textAnchor() {
        int row = verticalAlign == Align.Bottom ? 2 : (verticalAlign == Align.Middle ? 1 : 0);
        int col = horizontalAlign == Align.Right ? 2 : (horizontalAlign == Align.Middle ? 1 : 0);
        return (TextAnchor)(row * 3 + col);
    }

    internal void resolveStyle(GUISkin skin) {
        if (style != null)
            return;
        if (skinName != null && skin != null)
            style = skin.FindStyle(skinName);
        if (style == null)
            style = defaultStyle(skin);
    }

    protected virtual GUIStyle defaultStyle(GUISkin skin) {
        return null;
    }

    /// <summary>
    /// Adds this component and its children, by zorder, in drawing order.
    /// </summary>
    internal void collect(List<EvilGuiComponent> list) {
        list.Add(this);
        EvilGui.sortComponents(children);
        foreach (EvilGuiComponent child in children)
            child.collect(list);
    }

    internal void draw() {
        if (alpha <= 0f)
            return;
        GUI.color = new Color(color.r, color.g, color.b, color.a * alpha);
        drawContent();
    }

    protected abstract void drawContent();
}

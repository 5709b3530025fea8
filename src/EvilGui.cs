using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The overlay GUI of named components (labels, images, panels, containers) drawn with
/// UnityEngine.GUI. A component is created under a full name "guiID.name": the part before the
/// first dot is the gui it belongs to (a name without a dot takes its parent's gui), so a whole gui
/// can be removed at once with destroyGui. Roots are drawn by zorder, children over their parent.
/// </summary>
public class EvilGui : MonoBehaviour {
    protected static EvilGui _self;

    /// <summary>
    /// Made on first use when no EvilGui was placed in the scene.
    /// </summary>
    public static EvilGui Self {
        get {
            if (_self == null) {
                GameObject go = new GameObject("EvilGui");
                DontDestroyOnLoad(go);
                _self = go.AddComponent<EvilGui>();
            }
            return _self;
        }
    }

    /// <summary>
    /// The skin whose styles setSkin names; without one the current GUI.skin is used.
    /// </summary>
    public GUISkin skin;

    Dictionary<string, EvilGuiComponent> components = new Dictionary<string, EvilGuiComponent>();
    List<EvilGuiComponent> roots = new List<EvilGuiComponent>();
    List<EvilGuiComponent> drawList = new List<EvilGuiComponent>();
    int creationCounter;

    void Awake() {
        if (_self == null)
            _self = this;
    }

    void OnDestroy() {
        if (_self == this)
            _self = null;
    }

    /// <summary>
    /// Returns null when there is no component with that full name, or it is not a T.
    /// </summary>
    public T getComponent<T>(string fullName) where T : EvilGuiComponent {
        EvilGuiComponent c;
        if (fullName == null || !components.TryGetValue(fullName, out c))
            return null;
        return c as T;
    }

    /// <summary>
    /// Removes every component of the gui guiID, with its children.
    /// </summary>
    public void destroyGui(string guiID) {
        List<EvilGuiComponent> toDestroy = new List<EvilGuiComponent>();
        foreach (EvilGuiComponent c in components.Values) {
            if (c.guiID == guiID)
                toDestroy.Add(c);
        }
        foreach (EvilGuiComponent c in toDestroy)
            removeComponent(c);
    }

    public void destroyGuiComponent(string guiID, string name) {
        EvilGuiComponent found = null;
        foreach (EvilGuiComponent c in components.Values) {
            if (c.guiID == guiID && c.name == name) {
                found = c;
                break;
            }
        }
        if (found != null)
            removeComponent(found);
    }

    /// <summary>
    /// Called by the create methods: a component of the same full name is replaced.
    /// </summary>
    internal void addComponent(EvilGuiComponent c, EvilGuiComponent parent) {
        EvilGuiComponent old;
        if (components.TryGetValue(c.fullName, out old))
            removeComponent(old);

        c.creationOrder = creationCounter++;
        components[c.fullName] = c;
        if (parent != null) {
            c.parentComponent = parent;
            parent.children.Add(c);
        } else {
            roots.Add(c);
        }
    }

    void removeComponent(EvilGuiComponent c) {
        // Children first; the list is copied because each removal changes it.
        foreach (EvilGuiComponent child in c.children.ToArray())
            removeComponent(child);

        EvilGuiComponent registered;
        if (components.TryGetValue(c.fullName, out registered) && registered == c)
            components.Remove(c.fullName);

        if (c.parentComponent != null)
            c.parentComponent.children.Remove(c);
        else
            roots.Remove(c);
        c.destroyed = true;
    }

    void Update() {
        foreach (EvilGuiComponent c in roots.ToArray())
            c.Update();
    }

    void OnGUI() {
        GUISkin guiSkin = skin != null ? skin : GUI.skin;

        drawList.Clear();
        sortComponents(roots);
        foreach (EvilGuiComponent c in roots)
            c.collect(drawList);

        Event e = Event.current;
        if (e != null && e.isMouse)
            handleMouse(e);

        // Styles are only reachable inside OnGUI; the layout that follows measures labels with them.
        foreach (EvilGuiComponent c in drawList)
            c.resolveStyle(guiSkin);
        foreach (EvilGuiComponent c in roots.ToArray())
            c.Update();

        Color oldColor = GUI.color;
        foreach (EvilGuiComponent c in drawList)
            c.draw();
        GUI.color = oldColor;
    }

    /// <summary>
    /// The top component under the mouse that listens to the event, or gathers clicks (down, up)
    /// or moves (move, drag), takes it; the event is then used so nothing below sees it.
    /// </summary>
    void handleMouse(Event e) {
        string eventName;
        bool isClick;
        switch (e.type) {
            case EventType.MouseDown: eventName = "onMouseDown"; isClick = true; break;
            case EventType.MouseUp: eventName = "onMouseUp"; isClick = true; break;
            case EventType.MouseMove: eventName = "onMouseMove"; isClick = false; break;
            case EventType.MouseDrag: eventName = "onMouseDrag"; isClick = false; break;
            default: return;
        }

        for (int i = drawList.Count - 1; i >= 0; --i) {
            EvilGuiComponent c = drawList[i];
            if (c.alpha <= 0f || !c.screenRect.Contains(e.mousePosition))
                continue;

            bool fired = c.fireEvent(eventName);
            if (fired || (isClick && c.gatherClicks) || (!isClick && c.gatherMoves)) {
                e.Use();
                return;
            }
        }
    }

    internal static void sortComponents(List<EvilGuiComponent> list) {
        list.Sort(delegate (EvilGuiComponent a, EvilGuiComponent b) {
            int z = a.zorder.CompareTo(b.zorder);
            return z != 0 ? z : a.creationOrder.CompareTo(b.creationOrder);
        });
    }
}

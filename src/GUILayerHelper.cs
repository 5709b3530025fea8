/*
 * Shows a small "Layers" window that lists tags which are both registered and named in
 * visibleTags. Clicking a tag toggles whether renderers are enabled on its objects and on the
 * editor marker. registerTag and deregisterTag keep a per-tag object list and a count, and they
 * drop the tag entry once its count falls below 1. apply(GameObject) applies each tag's current
 * state to a single object. The constructor stores itself in the static field returned by Self, so
 * that accessor reaches the most recently built instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILayerHelper
{
    string mouseOver;
    public Rect windowRect;
    public float height = 100;
    protected static GUILayerHelper _self;
    private Vector2 slider = Vector2.zero;

    public string[] visibleTags = new string[2] { "liquid", "spawner" };

    public GUILayerHelper()
    {
        _self = this;
        float a = 145;
        // The window is 145 pixels wide, with its right edge 260 pixels from the screen's right
        // side and its bottom at the screen bottom; at a width of 1920 this gives x = 1515.
        windowRect = new Rect((Screen.width - a) - 260, Screen.height - height, a, height);
    }

    public static GUILayerHelper Self { get { return _self; } }

    private class TagInfo
    {
        public List<GameObject> obj = new List<GameObject>();
        public bool enabled = true;
        public int count = 0;
    }

    Dictionary<string, TagInfo> tags = new Dictionary<string, TagInfo>();

    public bool MouseHover()
    {
        Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        if (windowRect.Contains(point))
        {
            return true;
        }
        return false;
    }

    bool VisibleTag(string tag)
    {
        foreach(var vt in visibleTags)
        {
            if (vt == tag) return true;
        }
        return false;
    }

    public void OnGui()
    {
        windowRect = GUI.Window(668, windowRect, DoWindow, new GUIContent("Layers", "Layers"));
    }

    void DoWindow(int windowID)
    {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        slider = GUILayout.BeginScrollView(slider);
        GUILayout.BeginVertical();
        foreach(var tag in tags.Keys)
        {
            // Registered tags that are missing from visibleTags get no button, but
            // apply(GameObject) still applies their state.
            if (!VisibleTag(tag)) continue;
            Color backup = GUI.color;
            if (tags[tag].enabled) GUI.color = Color.green;
            if (GUILayout.Button(tag))
            {
                tags[tag].enabled = !tags[tag].enabled;
                applyTag(tag, tags[tag].enabled);
            }
            GUI.color = backup;
        }
        GUILayout.EndVertical();
        GUILayout.EndScrollView();

        if (Event.current.type == EventType.Repaint)
        {
            mouseOver = GUI.tooltip;
        }
        Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        if (windowRect.Contains(point))
        {
            mouseOver = "layerHelper";
        }
    }

    public void applyTag(string tag, bool enabled)
    {
        // The editor marker follows the same on or off state as the tag's registered objects.
        GameObject marker = EditorGui.Self.getMarker();
        if (marker != null) apply(tag, enabled, marker.transform);
        foreach (var prefab in tags[tag].obj)
        {
            apply(tag, enabled, prefab.transform);
        }
    }

    /// <summary>
    /// Each tag is applied in dictionary order, and apply only switches renderers on or off, so
    /// with several tags the last one enumerated decides the object's final state.
    /// </summary>
    public void apply(GameObject go)
    {
        foreach (var tag in tags.Keys)
        {
            apply(tag, tags[tag].enabled,go.transform);
        }        
    }

    void apply(string tag, bool enabled, Transform obj)
    {
        if (!enabled)
        {
            obj.gameObject.DisableRenderers();
        }
        else
        {
            obj.gameObject.EnableRenderers();
        }
    }

    /// <summary>
    /// A new tag starts enabled with a count of 1. The object is appended in both branches, so
    /// registering the same object twice lists it twice and counts 2.
    /// </summary>
    public void registerTag(string tag, GameObject obj)
    {
        if (tags.ContainsKey(tag))
        {
            tags[tag].count++;
        }
        else
        {
            TagInfo t = new TagInfo();
            t.count = 1;
            t.enabled = true; 
            tags.Add(tag, t);
        }
        tags[tag].obj.Add(obj);
    }

    /// <summary>
    /// An unknown tag is ignored. The count drops even when obj was not in the list, and removing
    /// the entry loses its enabled flag, so a tag registered again starts enabled.
    /// </summary>
    public void deregisterTag(string tag, GameObject obj)
    {
        if (tags.ContainsKey(tag))
        {
            tags[tag].count--;
            tags[tag].obj.Remove(obj);
        }
        else
        {
            return;
        }
        if (tags[tag].count < 1)
        {
            tags.Remove(tag);
        }
    }

	
}

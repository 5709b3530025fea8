/*
 * Draws a draggable, collapsible window that shows scene objects as an indented tree, with game
 * units on one tab and prefabs on the other, plus a search filter and buttons to focus, unparent
 * or reparent the selection. OnGui builds the style and textures on first use, then DoWindow lays
 * out the window on each GUI pass. drawElement draws one row and recurses through childrensOf,
 * which finds children by scanning SceneManager's parent map. tmpStack holds, for each recursion
 * level, whether that row is the last sibling, and that choice picks the connector images.
 * Parenting takes two steps: the Parent button copies the selection into toParent and sets
 * parentMode, and onSelection then parents those objects to a selected object that is not among
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GUISceneHierarchy
{
    /// <summary>
    /// Used only by the constructor, to place the window against the right edge of the screen.
    /// </summary>
    int width = 250;
    /// <summary>
    /// Holds the tooltip captured on repaint, replaced by "sceneHierarchy" while the cursor is
    /// inside the window.
    /// </summary>
    string mouseOver;
    /// <summary>
    /// True from the Parent click until onSelection applies the parenting; while set, the bottom
    /// bar shows a prompt instead of buttons.
    /// </summary>
    bool parentMode;
    /// <summary>
    /// Objects waiting to be reparented; their rows are tinted red.
    /// </summary>
    List<GameObject> toParent = new List<GameObject>();
    GUIStyle style;
    public Rect windowRect;
    Vector2 scrollPosition = Vector2.zero;
    /// <summary>
    /// Connector images: h1 for a row that has later siblings, h2 for the last sibling, and h3 as a
    /// vertical line for an ancestor level that still has siblings below.
    /// </summary>
    Texture h1, h2, h3;
    int tab;
    string search = string.Empty;
    /// <summary>
    /// GUI.skin can only be read inside an OnGUI call, so the style is built on the first OnGui
    /// rather than in the constructor.
    /// </summary>
    bool needInit = true;
    /// <summary>
    /// The window starts collapsed.
    /// </summary>
    bool hide = true;
    /// <summary>
    /// Holds one entry per drawElement level on the call stack, true when that element is the last
    /// child of its parent; each call pushes on entry and pops on exit.
    /// </summary>
    Stack<bool> tmpStack = new Stack<bool>();
    public GUISceneHierarchy()
    {
        // In a new instance windowRect is an all-zero Rect, so the window starts 220 px from the
        // top against the right edge; DoWindow sets the height later.
        if (windowRect.width == 0)
            windowRect = new Rect(Screen.width - width, 220, width, 0);
    }

    void init()
    {
        // A 1x1 background texture lets GUI.backgroundColor tint each row, and zero border,
        // padding and margin pack the rows tightly.
        style = new GUIStyle(GUI.skin.label);
        style.normal.background = new Texture2D(1, 1);
        style.border = new RectOffset(0, 0, 0, 0);
        style.padding = style.border;
        style.margin = style.border;
        h1 = (Texture)Resources.Load("h1");
        h2 = (Texture)Resources.Load("h2");
        h3 = (Texture)Resources.Load("h3");
        needInit = false;
    }

    public void reset()
    {
        // Drops a pending parent operation without applying it.
        toParent.Clear();
        parentMode = false;
    }

    public bool MouseHover()
    {
        // Input.mousePosition counts y up from the bottom while GUI rects count down from the top,
        // so y is flipped: with a 1080 px screen, a mouse y of 1000 becomes GUI y 80.
        Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        if(windowRect.Contains(mouse))
            return true;
        return false;
    }

    public void OnGui()
    {
        if (needInit)
            init();
        // GUI.Window returns the rect after any drag, so assigning it back keeps the window where
        // the user moved it.
        windowRect = GUI.Window(667, windowRect, DoWindow, new GUIContent(string.Empty, "Object"));
    }

    void DoWindow(int windowID)
    {
        string buttonLabel = "show hierarchy";
        if (!hide)
        {
            buttonLabel = "hide hierarchy";
        }

        if (GUI.Button(new Rect(2, 2, windowRect.width - 4, 18), buttonLabel))
        {
            hide = !hide;
        }

        if (hide)
        {
            // A height of 25 fits only the 18 px toggle button drawn at y 2.
            windowRect.height = 25;
            return;
        }

        // When expanded, the window reaches down to 130 px above the screen bottom; at a height of
        // 1080 and y of 220 this gives 730.
        windowRect.height = Screen.height - windowRect.y - 130;

        tab = GUILayout.Toolbar(tab, new string[] { "GameUnits", "Prefabs" });

        // Only the top 20 px strip drags the window, and a width of 10000 covers any window width.
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        style.padding.top = 0;
        GUILayout.BeginHorizontal();
        GUILayout.Label("Search", GUILayout.Width(45));
        search = GUILayout.TextField(search);
        if (GUILayout.Button("x",GUILayout.Width(18)))
        {
            search = string.Empty;
        }
        GUILayout.EndHorizontal();

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        if (tab == 0)
        {
            // On the game unit tab, external units come first as flat rows with no children,
            // followed by a 20 px gap.
            foreach (GameUnit gu in EditorGui.Self.externalGameUnits)
            {
                drawExternalGameUnit(gu);
            }
            GUILayout.Space(20);
        }

        switch (tab)
        {
            case 0:
                foreach(GameUnit gu in SceneManager.Self.gameUnits)
                {
                    // Objects that appear as keys in the parent map are drawn under their parent
                    // by recursion, so only roots start here; the LogicEngineDummy unit is left
                    // out.
                    if (!SceneManager.Self.gameObjectsParents.ContainsKey(gu.connector) && gu.gameObject.name != "LogicEngineDummy")
                    {
                        drawElement(gu.connector);
                    }                    
                }
                break;
            case 1:
                foreach (GamePrefab gp in SceneManager.Self.gamePrefabs)
                {
                    if (!SceneManager.Self.gameObjectsParents.ContainsKey(gp))
                    {
                        drawElement(gp);
                    }
                }
                break;
        }

        GUILayout.EndScrollView();
        GUILayout.BeginHorizontal();

        // The action bar appears only while something is selected.
        if(EditorGui.Self.selectedObjects.Count > 0)
        {
            if (parentMode)
            {
                GUILayout.Label("SELECT PARENT OBJECT");
            }
            else
            {
                if (EditorGui.Self.selectedObject != null && GUILayout.Button("GOTO (F)"))
                {
                    EditorGui.Self.FocusCameraOnGameObject(EditorGui.Self.selectedObject);
                }
                GUILayout.Space(20);
                if (GUILayout.Button("Unparent"))
                {
                    // Unparent applies to every selected object, through its SceneObject
                    // component.
                    foreach (GameObject go in EditorGui.Self.selectedObjects)
                    {
                        SceneManager.Self.unparentObject(go.GetComponent<SceneObject>());
                    }
                }
                if (GUILayout.Button("Parent"))
                {
                    parentMode = true;
                    // A copy, so later selection changes do not alter the set waiting to be
                    // parented.
                    toParent = new List<GameObject>(EditorGui.Self.selectedObjects);
                }
            }
        }
        GUILayout.EndHorizontal();
        // The tooltip is sampled only on Repaint events.
        if (Event.current.type == EventType.Repaint)
        {
            mouseOver = GUI.tooltip;
        }
        // Same y flip as MouseHover; while the cursor is inside the window, the marker string
        // replaces any tooltip.
        Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        if (windowRect.Contains(mouse))
        {
            mouseOver = "sceneHierarchy";
        }
    }

    /// <summary>
    /// Collects every object whose descriptor names this prefab as parent and draws each one a
    /// level deeper; only the final one gets last = true. With three children, i runs 1, 2, 3 and
    /// only the third gets the h2 connector.
    /// </summary>
    void childrensOf(GamePrefab parent, int depth)
    {
        List<SceneObject> childs = new List<SceneObject>();
        List<SceneObject> keys = SceneManager.Self.gameObjectsParents.Keys.ToList();
        foreach (SceneObject go in keys)
        {
            SceneManager.ParentDescriptor parentDescriptor = SceneManager.Self.gameObjectsParents[go];
            if (parentDescriptor.parentType == SceneObjectType.GamePrefab && parentDescriptor.gamePrefab == parent)
            {
                childs.Add(go);
            }
        }
        int i = 1;
        int l = childs.Count;
        foreach (SceneObject go in childs)
        {
            drawElement(go, depth + 1, i == l);
            i++;
        }
    }

    void childrensOf(GameUnit parent, int depth)
    {
        // ScenePrefab units never list children.
        if (parent.gameUnitName == "ScenePrefab")
        {
            return;
        }
        List<SceneObject> childs = new List<SceneObject>();
        foreach (SceneObject go in SceneManager.Self.gameObjectsParents.Keys)
        {
            SceneManager.ParentDescriptor parentDescriptor = SceneManager.Self.gameObjectsParents[go];
            if (parentDescriptor.parentType == SceneObjectType.GameUnit && parentDescriptor.gameUnit == parent)
            {
                childs.Add(go);
            }
        }
        int i = 1;
        int l = childs.Count;
        foreach (SceneObject go in childs)
        {            
            drawElement(go, depth+1, i == l);
            i++;
        }
    }

    void drawExternalGameUnit(GameUnit gu)
    {
        // This filter is case-sensitive, unlike the lowercased match in drawElement.
        if (search != string.Empty && !gu.gameUnitName.Contains(search))
            return;
        GUI.backgroundColor = Color.clear;

        GUILayout.BeginHorizontal();
        if (gu.connector.logicGraph != null)
        {
            if (GUILayout.Button(EditorGui.Self.subTools[1], style, GUILayout.Width(20), GUILayout.Height(20)))
            {
                openGraph(gu.connector);
            }
            else
            {
                GUILayout.Box(string.Empty, style, GUILayout.Width(20), GUILayout.Height(20));
            }

        }

        GUILayout.Space(5);
        GUILayout.Button(gu.gameUnitName, style);

        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// go must carry either a GamePrefab or a GameUnitConnector, because the connector is
    /// dereferenced whenever the prefab component is missing. After its own row, each element draws
    /// its children through childrensOf, which calls back here with depth + 1.
    /// </summary>
    void drawElement(SceneObject go, int depth = 0, bool last = false)
    {
        // Pushed before drawing, so this row's flag is at index 0 of ToArray in the connector
        // loops below.
        tmpStack.Push(last);

        Texture deep = h1;
        if (last)
        {
            deep = h2;
        }

        // The pending-parent red takes priority over the selection blue.
        if (toParent.Contains(go.gameObject))
        {
            GUI.backgroundColor = new Color(1, 0.298f, 0.27f);
        }
        else if (EditorGui.Self.selectedObjects.Contains(go.gameObject))
        {
            GUI.backgroundColor = new Color(0.5f, 0.5f, 1);
        }
        else
        {
            GUI.backgroundColor = Color.clear;
        }

        
        GamePrefab gp = go.GetComponent<GamePrefab>();
        GameUnitConnector gc = go.GetComponent<GameUnitConnector>();
        if (gp == null)
        {
            // Search matches the GameObject name, ignoring case, not the displayed label; children
            // are visited even when this row is filtered out, so matching descendants still
            // appear, without connectors.
            if (search == string.Empty || go.name.ToLower().Contains(search.ToLower()))
            {
                string name = gc.gameUnit.gameUnitLabel;
                // An empty label falls back to the logic ID in angle brackets.
                if (name == null || name == string.Empty)
                    name = "<" + gc.gameUnit.gameUnitLogicID + ">";
                GUILayout.BeginHorizontal();
                if (gc.logicGraph != null)
                {
                    if (GUILayout.Button(EditorGui.Self.subTools[1], style, GUILayout.Width(20), GUILayout.Height(20)))
                    {
                        openGraph(gc);
                    }
                }
                else
                {
                    GUILayout.Box(string.Empty, style, GUILayout.Width(20), GUILayout.Height(20));
                }

                if (search == string.Empty)
                {
                    // Stack.ToArray lists the top first, so index 0 is this row and Count-1 is the
                    // root; the loop runs from just below the root toward this row, left to right.
                    // Ancestors draw h3 if they were not last and a blank otherwise, and this row
                    // draws h1 or h2. With the stack [true, false, false], i = 1 gives h3 and i =
                    // 0 gives h2. A root row has Count 1, so the loop never runs.
                    for (int i = tmpStack.Count - 2; i >= 0; i--)
                    {
                        if (i == 0)
                        {
                            GUILayout.Box(deep, style, GUILayout.Width(10), GUILayout.Height(20));
                        }
                        else
                        {
                            if (!tmpStack.ToArray()[i])
                            {
                                GUILayout.Box(h3, style, GUILayout.Width(10), GUILayout.Height(20));
                            }
                            else
                            {
                                GUILayout.Space(10);
                            }
                        }
                    }
                }
                GUILayout.Space(5);
                Color prevColor = style.normal.textColor;
                // Inactive objects use light grey text; the colour is restored afterwards because
                // every row shares one style.
                if(!gc.gameObject.activeSelf)
                    style.normal.textColor = new Color(0.9f, 0.9f, 0.9f);
                if (GUILayout.Button(name, style))
                {
                    EditorGui.Self.selectGameObject(gc.gameObject, true);
                }
                style.normal.textColor = prevColor;
                GUILayout.EndHorizontal();
            }

            childrensOf(gc.gameUnit, depth);
        }
        else
        {
            if (search == string.Empty || go.name.ToLower().Contains(search.ToLower()))
            {
                string prefabName = go.name;
                if (gc != null)
                {
                    // A prefab that also carries a connector gets its logic ID as a prefix.
                    prefabName = "<" + gc.gameUnit.gameUnitLogicID + "> " + prefabName;
                }
                GUILayout.BeginHorizontal();
                if (gc != null && gc.logicGraph != null)
                {
                    if (GUILayout.Button(EditorGui.Self.subTools[1], style, GUILayout.Width(20), GUILayout.Height(20)))
                    {
                        openGraph(gc);
                    }
                }
                else
                {
                    GUILayout.Box(string.Empty, style, GUILayout.Width(20), GUILayout.Height(20));
                }

                if (search == string.Empty)
                {
                    for (int i = tmpStack.Count - 2; i >= 0; i--)
                    {
                        if (i == 0)
                        {
                            GUILayout.Box(deep, style, GUILayout.Width(10), GUILayout.Height(20));
                        }
                        else
                        {
                            if (!tmpStack.ToArray()[i])
                            {
                                GUILayout.Box(h3, style, GUILayout.Width(10), GUILayout.Height(20));
                            }
                            else
                            {
                                GUILayout.Space(10);
                            }
                        }
                    }
                }
                GUILayout.Space(5);
                if (GUILayout.Button(prefabName, style))
                {
                    EditorGui.Self.selectGameObject(gp.gameObject, true);
                }
                GUILayout.EndHorizontal();
            }
            childrensOf(gp, depth);
        }


        // Resets the tint so later controls are not coloured.
        GUI.backgroundColor = Color.white;

        tmpStack.Pop();
    }

    /// <summary>
    /// Selects the unit and switches to sub-tool 1, the same tool whose icon is drawn on the graph
    /// button.
    /// </summary>
    void openGraph(GameUnitConnector connector)
    {
        EditorGui.Self.selectGameObject(connector.gameObject, true);
        EditorGui.Self.selectedSubTool = 1;
    }

    public void onSelection()
    {        
        GameObject go = EditorGui.Self.selectedObject;
        // Selecting an object that is already in the pending set keeps parent mode active; any
        // other selection parents the whole set to it and then empties the set.
        if (go != null && parentMode && !toParent.Contains(go))
        {
            parentMode = false;
            foreach (GameObject child in toParent)
            {
                SceneManager.Self.ParentTo(child.GetComponent<SceneObject>(), go);
            }
            toParent.Clear();
        }
    }
}

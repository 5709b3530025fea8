/*
 * Edits a logic graph inside an immediate-mode GUI: each drawEditor call handles pan and Escape,
 * paints connection lines on repaint, and opens one window per graph element plus the options
 * window. Window functions find their element through windowElements, which is filled in the same
 * pass, and they record the screen rects of sockets, properties and variables; the next repaint's
 * drawConnections joins these with lines. Making a link is a two-click state machine held in state
 * and the pending fields, and it only returns to idle through cancelLink. Edits go through the
 * graph's own methods and set changed, which save clears once the file is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The level editor's node editor for a logic graph. Every graph element is a window placed by its
/// LEElementDrawInfo (kept in the graph, so the layout is saved with it): states list their blocks
/// with the blocks' properties and sockets, variables their properties, sub-graphs the sockets and
/// variables of the graph they embed. Sockets are linked by clicking one end and then the other
/// (clicking a linked pair again unlinks it); a property is linked to a variable by its "v" button
/// and then the variable's "link here". The options window adds elements, saves the graph and
/// shows the exposed properties. The view pans with a middle-button drag (or Alt and left drag).
/// changed tells whether the graph was edited since it was loaded or saved.
/// </summary>
public class LogicEngineEditor {

    public class OptionsWindow {
        /// <summary>
        /// Its start is read from Screen.width when the editor is built: 240 pixels from the right
        /// edge, 230 wide and 420 tall. GUI.Window writes the dragged rect back here.
        /// </summary>
        public Rect optionsWinRect = new Rect(Screen.width - 240, 0, 230, 420);
    }

    /// <summary>
    /// The options window uses 19999, and element windows add their draw-info windowID to 20000, so
    /// element IDs from zero up never meet the options window's.
    /// </summary>
    const int optionsWindowID = 19999;
    const int elementWindowBase = 20000;
    const float stateWidth = 270f;
    const float elementWidth = 210f;

    public OptionsWindow optionsWindow = new OptionsWindow();
    public bool showOptionWindow = true;
    /// <summary>
    /// Tints the elements that are active, to follow a running graph.
    /// </summary>
    public bool debug;
    public bool disableSaveAs;
    /// <summary>
    /// Set by every edit and by dragging a window to a new place; cleared only by a successful
    /// save.
    /// </summary>
    public bool changed;

    LogicEngineGraph graph;
    LogicEngine engine;

    /// <summary>
    /// Records which kind of end the editor waits for. At most one of the four pending fields is
    /// set at a time, because each is set only after cancelLink or only while idle.
    /// </summary>
    LEEditorState state = LEEditorState.idle;
    LESocket pendingSocket;
    LEBProperty pendingProperty;
    LEVInternalLink pendingInternalLink;
    LEVariable pendingVariable;

    /// <summary>
    /// origin is the screen point of graph coordinate (0, 0): the drawEditor position plus pan.
    /// Stored window rects are in graph coordinates and are shifted by origin for drawing.
    /// </summary>
    Vector2 origin;
    Vector2 pan;
    Vector2 optionsScroll;
    /// <summary>
    /// Tracks which blocks hide their property lists; this lives only in the editor and is not
    /// written to the graph.
    /// </summary>
    HashSet<LEBlock> collapsedBlocks = new HashSet<LEBlock>();

    /// <summary>
    /// Maps window IDs to elements and is rebuilt on every drawEditor pass, so elementWindow can
    /// tell which element a window function call belongs to.
    /// </summary>
    Dictionary<int, LEGraphElement> windowElements = new Dictionary<int, LEGraphElement>();
    // Screen rects of the last GUI pass, for the lines between sockets and to variables.
    Dictionary<LESocket, Rect> socketRects = new Dictionary<LESocket, Rect>();
    Dictionary<LEBProperty, Rect> propertyRects = new Dictionary<LEBProperty, Rect>();
    Dictionary<LEVariable, Rect> variableRects = new Dictionary<LEVariable, Rect>();
    // Screen position of the window whose function is running.
    Vector2 windowPosition;

    public LogicEngineEditor(LogicEngineGraph graph, LogicEngine engine) {
        this.graph = graph;
        this.engine = engine;
        // Both collections are created when missing, because drawInfoOf, newDrawInfo and the
        // options window use them without null checks.
        if (graph.elementDrawInfo == null)
            graph.elementDrawInfo = new Dictionary<string, LEElementDrawInfo>();
        if (graph.exposedProperties == null)
            graph.exposedProperties = new List<LEBProperty>();
    }

    /// <summary>
    /// The graph's file, relative to the logic folder, or a placeholder for a graph never saved.
    /// </summary>
    public string graphName {
        get { return string.IsNullOrEmpty(graph.filename) ? "<unsaved graph>" : graph.filename; }
    }

    /// <summary>
    /// Writes the graph back to its file. The reset hook a scene prefab puts on its graph points at
    /// a scene object, which cannot be saved, so it is left out while writing.
    /// </summary>
    public void save() {
        // Without a file name there is nothing to write to. The Save button is disabled in that
        // case, and saveAs sets the name before calling this.
        if (string.IsNullOrEmpty(graph.filename)) {
            Debug.LogError("LogicEngineEditor: the graph has no file name, use Save as");
            return;
        }
        // The hook is put back in finally, so the graph keeps it even when writing throws; changed
        // is cleared only when writing succeeds.
        LogicEngineGraph.AdditionalReset hook = graph.additionalReset;
        graph.additionalReset = null;
        try {
            LogicEngineGraph.saveToFile(graph.filename, graph);
            changed = false;
        } catch (Exception e) {
            Debug.LogError("LogicEngineEditor: could not save " + graph.filename + "\n" + e);
        } finally {
            graph.additionalReset = hook;
        }
    }

    /// <summary>
    /// The graph area starts at (x, y) on screen, moved by the pan.
    /// </summary>
    public void drawEditor(int x, int y) {
        // Example: drawEditor(0, 30) with pan (100, -20) puts origin at (100, 10), so a window
        // stored at (50, 50) appears at (150, 60).
        origin = new Vector2(x, y) + pan;
        // origin is taken before handleInput, so a pan made by this event shows only from the next
        // one.
        handleInput();
        // Lines are only painted; layout and input passes have nothing to do with them.
        if (Event.current.type == EventType.Repaint)
            drawConnections();

        windowElements.Clear();
        // Iterates a copy of the element values, so adding or removing elements from a window's
        // buttons does not change the collection being enumerated.
        foreach (LEGraphElement element in new List<LEGraphElement>(graph.graphElements.Values))
            drawElement(element);

        if (showOptionWindow)
            optionsWindow.optionsWinRect = GUI.Window(optionsWindowID, optionsWindow.optionsWinRect, drawOptions, "Logic: " + graphName);

        LEGUIHelper.updateGUI();
    }

    void handleInput() {
        Event e = Event.current;
        // A middle-button drag, or a left drag with Alt, moves the pan by the mouse delta. Use()
        // marks the event as consumed, so controls handled after it ignore the drag.
        if (e.type == EventType.MouseDrag && (e.button == 2 || (e.button == 0 && e.alt))) {
            pan += e.delta;
            e.Use();
        }
        // Escape only acts while a link is being made, dropping it.
        if (e.type == EventType.KeyDown && e.keyCode == KeyCode.Escape && state != LEEditorState.idle) {
            cancelLink();
            e.Use();
        }
    }

    // ---------------------------------------------------------------- element windows

    LEElementDrawInfo drawInfoOf(LEGraphElement element) {
        LEElementDrawInfo info;
        // An element without draw info gets one on first use, stored in the graph, so every
        // element has a window from its first draw on.
        if (!graph.elementDrawInfo.TryGetValue(element.name, out info)) {
            info = newDrawInfo(element.name, element is LEState ? stateWidth : elementWidth);
        }
        return info;
    }

    /// <summary>
    /// New windows go near the top left of the visible area, each a little lower than the last.
    /// </summary>
    LEElementDrawInfo newDrawInfo(string name, float width) {
        LEElementDrawInfo info = new LEElementDrawInfo();
        info.windowID = graph.getMaxDrawStateID() + 1;
        // n counts existing entries modulo 10, giving a 20-pixel diagonal step that starts over
        // every ten. With 13 entries and no pan, n is 3 and the window goes to (220, 120) with
        // height 60. Subtracting pan keeps the spot inside the visible area whatever the view's
        // pan.
        int n = graph.elementDrawInfo.Count % 10;
        info.positionAndSize.Set(new Rect(-pan.x + 160 + n * 20, -pan.y + 60 + n * 20, width, 60));
        graph.elementDrawInfo[name] = info;
        return info;
    }

    void drawElement(LEGraphElement element) {
        LEElementDrawInfo info = drawInfoOf(element);
        Rect stored = info.positionAndSize.ToRect();
        Rect screen = new Rect(stored.x + origin.x, stored.y + origin.y, stored.width, stored.height);
        int id = elementWindowBase + info.windowID;
        // Registered before the window is shown, so elementWindow can find the element for this
        // ID.
        windowElements[id] = element;

        // Active elements are tinted green in debug mode. The colour is reset right after, so
        // later windows and controls keep the normal colour.
        if (debug && element.active)
            GUI.backgroundColor = Color.green;
        Rect moved = GUILayout.Window(id, screen, elementWindow, title(element), GUILayout.Width(stored.width));
        GUI.backgroundColor = Color.white;

        // The returned rect is taken back to graph coordinates. For example, a window drawn at
        // (150, 60) with origin (100, 10) and dragged to (170, 60) is stored at (70, 50). Only a
        // change of position marks the graph as changed; a size change from layout is stored
        // without doing so.
        Rect back = new Rect(moved.x - origin.x, moved.y - origin.y, moved.width, moved.height);
        if (back.x != stored.x || back.y != stored.y)
            changed = true;
        if (back != stored)
            info.positionAndSize.Set(back);
        // A variable's window rect is where property lines end, at its left edge 10 pixels below
        // the top.
        if (element is LEVariable)
            variableRects[(LEVariable)element] = moved;
    }

    string title(LEGraphElement element) {
        if (element is LEState)
            return element.name;
        if (element is LESubGraph)
            return "Sub graph: " + element.name;
        if (element is LEProbe)
            return (((LEProbe)element).mode == LESocketMode.In ? "In probe: " : "Out probe: ") + element.name;
        if (element is LELinkGraph)
            return "Link: " + element.name;
        if (element is LEVariable)
            return ((LEVariable)element).getInfo() + ": " + element.name;
        return element.name;
    }

    void elementWindow(int id) {
        LEGraphElement element;
        if (!windowElements.TryGetValue(id, out element))
            return;
        // windowPosition comes from the stored rect so that toScreen can turn this window's layout
        // rects, which are window-local, into screen rects.
        Rect stored = drawInfoOf(element).positionAndSize.ToRect();
        windowPosition = new Vector2(stored.x + origin.x, stored.y + origin.y);

        // The top 20 pixels across the whole window act as the drag handle.
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUILayout.BeginVertical();

        // After a delete the body is skipped, so no controls are drawn for the removed element.
        bool removed = drawHeader(element);
        if (!removed) {
            if (element is LEState)
                drawState((LEState)element);
            else if (element is LESubGraph)
                drawSubGraph((LESubGraph)element);
            else if (element is LEProbe)
                socketButton(((LEProbe)element).inoutSocket, ((LEProbe)element).mode == LESocketMode.In ? "out" : "in");
            else if (element is LELinkGraph)
                drawLink((LELinkGraph)element);
            else if (element is LEVariable)
                drawVariable((LEVariable)element);
        }

        GUILayout.EndVertical();
    }

    /// <summary>
    /// Returns true when the element was deleted.
    /// </summary>
    bool drawHeader(LEGraphElement element) {
        GUILayout.BeginHorizontal();
        if (element is LEState)
            socketButton(((LEState)element).inSocket, "in");
        GUILayout.FlexibleSpace();
        // Only states, and variables that are not LEVProbe, get a rename button. A click is
        // ignored while a name selector is already open.
        if ((element is LEState || (element is LEVariable && !(element is LEVProbe))) && GUILayout.Button("ren", GUILayout.Width(35)) && !LEGUIHelper.nameSelectorOpened) {
            LEGUIHelper.openNameSelector("Rename " + element.name, delegate(string name, object param) {
                rename(element, name);
            });
        }
        // The click is read here but acted on once the header row is closed. The returned flag
        // tells elementWindow to skip the body.
        bool remove = GUILayout.Button("X", GUILayout.Width(22));
        GUILayout.EndHorizontal();
        if (remove)
            removeElement(element);
        return remove;
    }

    void drawState(LEState st) {
        // Iterates a copy, since moving or removing a block below changes st.blocks.
        foreach (LEBlock block in st.blocks.ToArray()) {
            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal();
            bool collapsed = collapsedBlocks.Contains(block);
            // Collapsing hides only the property list. The socket column is still drawn, so the
            // rects of the block's sockets and their lines stay current.
            if (GUILayout.Button(collapsed ? "+" : "-", GUILayout.Width(20))) {
                if (collapsed)
                    collapsedBlocks.Remove(block);
                else
                    collapsedBlocks.Add(block);
            }
            GUILayout.Label(block.stringInfo());
            GUILayout.FlexibleSpace();
            // These three buttons are read now but acted on after the block's box is closed, so
            // every Begin call has its End before the block list changes.
            bool up = GUILayout.Button("^", GUILayout.Width(20));
            bool down = GUILayout.Button("v", GUILayout.Width(20));
            bool remove = GUILayout.Button("x", GUILayout.Width(20));
            GUILayout.EndHorizontal();

            if (!collapsed)
                LEGUIHelper.drawPropertyList(new List<LEBProperty>(block.properties.Values), block, this, true, graph);

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical();
            foreach (LESocket socket in new List<LESocket>(block.sockets.Values))
                socketButton(socket, socket.name);
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();

            if (up) {
                st.moveUp(block);
                changed = true;
            }
            if (down) {
                st.moveDown(block);
                changed = true;
            }
            if (remove)
                removeBlock(st, block);
        }

        if (GUILayout.Button("+ block") && !LEGUIHelper.nameSelectorOpened) {
            LEGUIHelper.openNameSelector("Add block to " + st.name, delegate(string picked, object param) {
                // Entries read "Group/ClassName".
                string className = picked.Substring(picked.IndexOf('/') + 1);
                LEBlock block;
                try {
                    // The part after the first slash is the class name; for example,
                    // "Math/AddBlock" gives "AddBlock", and a name without a slash is used whole.
                    // A failed instantiation is logged and nothing is added.
                    block = LEBlocksManager.instantiateBlock(className);
                } catch (Exception e) {
                    Debug.LogError("LogicEngineEditor: cannot create block " + className + "\n" + e);
                    return;
                }
                st.addBlock(block);
                changed = true;
            }, blockNames());
        }
    }

    void drawSubGraph(LESubGraph sub) {
        GUILayout.BeginHorizontal();
        GUILayout.Label(sub.fileName);
        if (GUILayout.Button("reload", GUILayout.Width(50))) {
            sub.refresh(true);
            changed = true;
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        foreach (LESocket socket in sub.inSockets)
            socketButton(socket, socket.name);
        GUILayout.EndVertical();
        GUILayout.FlexibleSpace();
        GUILayout.BeginVertical();
        foreach (LESocket socket in sub.outSockets)
            socketButton(socket, socket.name);
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();

        // Input variables of the sub-graph take a variable of this graph.
        foreach (LEVInternalLink link in sub.inVariables) {
            GUILayout.BeginHorizontal();
            GUILayout.Label("in var " + link.name);
            GUILayout.FlexibleSpace();
            GUILayout.Label(link.linkedVariable != null ? "[" + link.linkedVariable.name + "]" : "-");
            if (link.linkedVariable != null && GUILayout.Button("x", GUILayout.Width(20))) {
                link.linkedVariable = null;
                changed = true;
            }
            // The v button starts waiting for a variable of this graph. The link is completed by
            // that variable's "link here" button in variableTarget.
            if (GUILayout.Button("v", GUILayout.Width(20))) {
                cancelLink();
                pendingInternalLink = link;
                state = LEEditorState.waitingForVariableSlot;
            }
            GUILayout.EndHorizontal();
        }
        // Output variables of the sub-graph can be linked to properties of this graph.
        foreach (LEVExternalLink link in sub.outVariables) {
            GUILayout.BeginHorizontal();
            GUILayout.Label("out var " + link.name);
            GUILayout.FlexibleSpace();
            // A sub-graph output can be the target of a pending property link.
            variableTarget(link);
            GUILayout.EndHorizontal();
            // The rect of the row just closed is recorded on repaint, so property lines linked to
            // this output end at it.
            if (Event.current.type == EventType.Repaint)
                variableRects[link] = toScreen(GUILayoutUtility.GetLastRect());
        }

        // Shown only when the embedded graph is loaded and has at least one exposed property.
        if (sub.myGraph != null && sub.myGraph.exposedProperties != null && sub.myGraph.exposedProperties.Count > 0) {
            GUILayout.Label("Properties");
            LEGUIHelper.drawPropertyList(sub.myGraph.exposedProperties, null, this, false, null);
        }
    }

    void drawLink(LELinkGraph link) {
        GUILayout.BeginHorizontal();
        socketButton(link.inSocket, "in");
        GUILayout.FlexibleSpace();
        // The button shows the linked unit ID, or "..." when none is set. The choices are the
        // logic IDs of the scene's game units.
        if (GUILayout.Button(string.IsNullOrEmpty(link.rpgUnitId) ? "..." : link.rpgUnitId) && !LEGUIHelper.nameSelectorOpened) {
            LEGUIHelper.openNameSelector("Linked unit", delegate(string unitId, object param) {
                link.rpgUnitId = unitId;
                changed = true;
            }, gameUnitIds());
        }
        GUILayout.EndHorizontal();
    }

    void drawVariable(LEVariable variable) {
        LEGUIHelper.drawPropertyList(new List<LEBProperty>(variable.properties.Values), variable, this, false, graph);
        GUILayout.BeginHorizontal();
        GUILayout.Label("linked: " + variable.connectedProperties.Count);
        GUILayout.FlexibleSpace();
        // "-> property" is offered only while nothing else is pending. The property's v button
        // then completes the link in beginVariableLink.
        if (state == LEEditorState.idle && GUILayout.Button("-> property")) {
            pendingVariable = variable;
            state = LEEditorState.waitingForPropertySlot;
        }
        variableTarget(variable);
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// While a property or a sub-graph input waits for a variable, a button that completes the
    /// link with this one.
    /// </summary>
    void variableTarget(LEVariable variable) {
        if (state != LEEditorState.waitingForVariableSlot)
            return;
        if (!GUILayout.Button("link here"))
            return;
        // A pending property links to the clicked variable. A pending sub-graph input takes it
        // unless the variable is itself a sub-graph output.
        if (pendingProperty != null)
            pendingProperty.linkVariable(variable);
        if (pendingInternalLink != null && !(variable is LEVExternalLink))
            pendingInternalLink.linkedVariable = variable;
        // The pending link is cleared after the click even when neither case applied.
        changed = true;
        cancelLink();
    }

    // ---------------------------------------------------------------- sockets and links

    void socketButton(LESocket socket, string label) {
        if (socket == null)
            return;
        // Out sockets are yellow, In sockets green and any other mode cyan; the socket waiting for
        // its other end is red. The label counts active connectors, for example "done (2)".
        Color color = socket.mode == LESocketMode.Out ? Color.yellow : (socket.mode == LESocketMode.In ? Color.green : Color.cyan);
        if (socket == pendingSocket)
            color = Color.red;
        GUI.backgroundColor = color;
        bool clicked = GUILayout.Button(label + (socket.activeConnectors.Count > 0 ? " (" + socket.activeConnectors.Count + ")" : string.Empty));
        GUI.backgroundColor = Color.white;
        // GetLastRect only gives the button's real place during repaint, so the rect is stored
        // then and used by the next drawConnections.
        if (Event.current.type == EventType.Repaint)
            socketRects[socket] = toScreen(GUILayoutUtility.GetLastRect());
        if (clicked)
            socketClicked(socket);
    }

    void socketClicked(LESocket socket) {
        // On the first click the socket becomes pending, and the state records which kind of end
        // should follow: an Out socket expects an input, an In socket an output.
        if (pendingSocket == null) {
            cancelLink();
            pendingSocket = socket;
            if (socket.mode == LESocketMode.Out)
                state = LEEditorState.waitingForInputSlot;
            else if (socket.mode == LESocketMode.In)
                state = LEEditorState.waitingForOutputSlot;
            else
                state = LEEditorState.waitingForInOutSlot;
            return;
        }

        // On the second click the pending link is cleared before anything else, so every path
        // below leaves the editor idle. Clicking the same socket twice just cancels.
        LESocket first = pendingSocket;
        cancelLink();
        if (first == socket)
            return;

        // A pair already linked is unlinked by picking it again.
        foreach (LEConnector existing in first.activeConnectors.ToArray()) {
            // Both ends of each connector are checked, so the order of the two clicks does not
            // matter for unlinking.
            if (existing.S1 == socket || existing.S2 == socket) {
                existing.disconnect();
                changed = true;
                return;
            }
        }

        // The connector goes from the sending end to the receiving one.
        LESocket from = first, to = socket;
        // The ends are swapped when the first pick is an input or the second an output. Picking In
        // socket A and then Out socket B gives B to A; Out A and then In B gives A to B; two
        // in-out sockets go from the first pick to the second.
        if (first.mode == LESocketMode.In || socket.mode == LESocketMode.Out) {
            from = socket;
            to = first;
        }
        LEConnector connector = new LEConnector();
        // connect decides whether the pair can be joined. On refusal nothing changes apart from
        // the logged warning.
        if (connector.connect(from, to))
            changed = true;
        else
            Debug.LogWarning("LogicEngineEditor: " + first.name + " and " + socket.name + " cannot be linked");
    }

    /// <summary>
    /// The "v" button of a property: links it to the variable waiting for a property, or waits for
    /// a variable.
    /// </summary>
    public void beginVariableLink(LEBProperty property) {
        // This is the second step of a link begun with "-> property": the waiting variable links
        // to this property at once.
        if (state == LEEditorState.waitingForPropertySlot && pendingVariable != null) {
            property.linkVariable(pendingVariable);
            changed = true;
            cancelLink();
            return;
        }
        // Otherwise any other pending link is dropped, and the property waits for a variable's
        // "link here" button.
        cancelLink();
        pendingProperty = property;
        state = LEEditorState.waitingForVariableSlot;
    }

    /// <summary>
    /// Told by LEGUIHelper.drawPropertyList where each property row is (window coordinates).
    /// </summary>
    public void propertyDrawn(LEBProperty property, Rect row) {
        // Stored on repaint only and converted with the position of the window being drawn; the
        // next drawConnections reads it.
        if (Event.current.type == EventType.Repaint)
            propertyRects[property] = toScreen(row);
    }

    void cancelLink() {
        state = LEEditorState.idle;
        pendingSocket = null;
        pendingProperty = null;
        pendingInternalLink = null;
        pendingVariable = null;
    }

    /// <summary>
    /// Meant for rects taken inside the current window function, which are relative to that
    /// window's top left corner.
    /// </summary>
    Rect toScreen(Rect local) {
        return new Rect(local.x + windowPosition.x, local.y + windowPosition.y, local.width, local.height);
    }

    /// <summary>
    /// Lines from the last pass's positions: sockets as curves from the sending end's right side
    /// to the receiving end's left side (green while debugging an active sender), property to
    /// variable links dotted, and a line to the mouse while a link is being made.
    /// </summary>
    void drawConnections() {
        // A connector is listed by both of its sockets, so this set lets each one be drawn only
        // once.
        HashSet<LEConnector> drawn = new HashSet<LEConnector>();
        List<LESocket> gone = new List<LESocket>();
        foreach (KeyValuePair<LESocket, Rect> entry in socketRects) {
            // Sockets no longer in the graph are collected and removed after the loop, because the
            // dictionary cannot change while it is being enumerated.
            if (!ownedByGraph(entry.Key)) {
                gone.Add(entry.Key);
                continue;
            }
            foreach (LEConnector connector in entry.Key.activeConnectors) {
                if (!drawn.Add(connector))
                    continue;
                Rect a, b;
                // A connector with an end whose rect has not been recorded yet is skipped for this
                // pass.
                if (connector.S1 == null || connector.S2 == null || !socketRects.TryGetValue(connector.S1, out a) || !socketRects.TryGetValue(connector.S2, out b))
                    continue;
                // In debug mode the line turns green while S1's element is active.
                bool active = debug && connector.S1.parentElement != null && connector.S1.parentElement.active;
                curve(new Vector2(a.xMax, a.center.y), new Vector2(b.xMin, b.center.y), active ? Color.green : Color.white, false);
            }
        }
        foreach (LESocket socket in gone)
            socketRects.Remove(socket);

        List<LEBProperty> unlinked = new List<LEBProperty>();
        foreach (KeyValuePair<LEBProperty, Rect> entry in propertyRects) {
            Rect target;
            // A property with no linked variable, or whose variable's window rect is not known,
            // loses its rect; propertyDrawn records it again on the next repaint.
            if (entry.Key.linkedVariable == null || !variableRects.TryGetValue(entry.Key.linkedVariable, out target)) {
                unlinked.Add(entry.Key);
                continue;
            }
            curve(new Vector2(entry.Value.xMax, entry.Value.center.y), new Vector2(target.xMin, target.yMin + 10), Color.cyan, true);
        }
        foreach (LEBProperty property in unlinked)
            propertyRects.Remove(property);

        // While a socket or property link is pending, a red line follows the mouse from the
        // pending end.
        Vector2 mouse = Event.current.mousePosition;
        Rect start;
        if (pendingSocket != null && socketRects.TryGetValue(pendingSocket, out start))
            curve(new Vector2(start.xMax, start.center.y), mouse, Color.red, false);
        if (pendingProperty != null && propertyRects.TryGetValue(pendingProperty, out start))
            curve(new Vector2(start.xMax, start.center.y), mouse, Color.red, true);
    }

    void curve(Vector2 from, Vector2 to, Color color, bool dotted) {
        // The control points sit level with each end, offset by half the horizontal gap but at
        // least 40 pixels. From x 100 to x 400 the offset is 150, so both control points lie at x
        // 250; with a gap of 50 the offset is 40.
        Vector2 bend = new Vector2(Mathf.Max(40f, Mathf.Abs(to.x - from.x) * 0.5f), 0f);
        LineGuiHelper.DrawBez(from, to, from + bend, to - bend, 20, color, 2, dotted);
    }

    bool ownedByGraph(LESocket socket) {
        LEGraphElement owner = socket.parentElement;
        // The owner must still be in the graph under its name and be that same object, not another
        // element that took the name.
        if (owner == null || !graph.graphElements.ContainsKey(owner.name) || graph.graphElements[owner.name] != owner)
            return false;
        // A socket of a block that was removed from its state.
        return socket.parentBlock == null || !(owner is LEState) || ((LEState)owner).blocks.Contains(socket.parentBlock);
    }

    // ---------------------------------------------------------------- editing

    void rename(LEGraphElement element, string name) {
        // When checkSGName turns the name down, nothing is changed.
        if (!graph.checkSGName(name)) {
            Debug.LogError("LogicEngineEditor: an element named " + name + " already exists");
            return;
        }
        string oldName = element.name;
        // Draw info is keyed by name, so it is fetched under the old name before renameState and
        // stored again under the new one.
        LEElementDrawInfo info = drawInfoOf(element);
        graph.renameState(element, name);
        graph.elementDrawInfo.Remove(oldName);
        graph.elementDrawInfo[name] = info;
        // A state's in socket carries the state's name, so it is renamed with the state.
        if (element is LEState)
            ((LEState)element).inSocket.name = name;
        changed = true;
    }

    void removeElement(LEGraphElement element) {
        // Properties tied to the element are released before it leaves the graph: a state's blocks
        // are forgotten, and properties linked to a removed variable, or to a removed sub-graph's
        // output variables, are unlinked.
        if (element is LEState) {
            foreach (LEBlock block in ((LEState)element).blocks.ToArray())
                forgetBlock(block);
        }
        if (element is LEVariable) {
            foreach (LEBProperty property in ((LEVariable)element).connectedProperties.ToArray())
                property.unlinkVariable();
        }
        if (element is LESubGraph) {
            foreach (LEVExternalLink link in ((LESubGraph)element).outVariables) {
                foreach (LEBProperty property in link.connectedProperties.ToArray())
                    property.unlinkVariable();
            }
        }
        graph.removeGraphElement(element);
        // A pending link may point into the removed element, so it is dropped.
        cancelLink();
        changed = true;
    }

    void removeBlock(LEState st, LEBlock block) {
        // forgetBlock runs before the block leaves the state. cancelLink then drops a pending link
        // that could refer to one of the block's sockets or properties.
        forgetBlock(block);
        st.removeBlock(block);
        cancelLink();
        changed = true;
    }

    /// <summary>
    /// A removed block's properties leave the exposed list and their variables.
    /// </summary>
    void forgetBlock(LEBlock block) {
        foreach (LEBProperty property in block.properties.Values) {
            graph.hideProperty(property);
            property.unlinkVariable();
        }
        collapsedBlocks.Remove(block);
    }

    bool addElement(LEGraphElement element, float width) {
        // When addGraphElement returns false, the error reports a duplicate name and no draw info
        // is made.
        if (!graph.addGraphElement(element)) {
            Debug.LogError("LogicEngineEditor: an element named " + element.name + " already exists");
            return false;
        }
        // The new window goes to the next staggered slot from newDrawInfo.
        newDrawInfo(element.name, width);
        changed = true;
        return true;
    }

    /// <summary>
    /// Each entry has the form "Group/Block", which the "+ block" callback splits again.
    /// </summary>
    static string[] blockNames() {
        List<string> names = new List<string>();
        foreach (string group in LEBlocksManager.getBlockGroups()) {
            foreach (string block in LEBlocksManager.getBlocksForGroup(group))
                names.Add(group + "/" + block);
        }
        return names.ToArray();
    }

    /// <summary>
    /// Variable type names from all groups, without the group prefix.
    /// </summary>
    static string[] variableNames() {
        List<string> names = new List<string>();
        foreach (string group in LEVariablesManager.getVariableGroups())
            names.AddRange(LEVariablesManager.getVariablesForGroup(group));
        return names.ToArray();
    }

    /// <summary>
    /// Logic IDs of the scene's game units, sorted, skipping units without one. The list is empty
    /// when there is no scene manager.
    /// </summary>
    static string[] gameUnitIds() {
        List<string> ids = new List<string>();
        if (SceneManager.Self != null) {
            foreach (GameUnit unit in SceneManager.Self.gameUnits) {
                if (unit != null && !string.IsNullOrEmpty(unit.gameUnitLogicID))
                    ids.Add(unit.gameUnitLogicID);
            }
        }
        ids.Sort();
        return ids.ToArray();
    }

    static string logicFolder {
        // Ends with a slash, so stripping it from a path leaves no leading slash.
        get { return Application.streamingAssetsPath + "/" + GameOptions.aiPath + "/"; }
    }

    /// <summary>
    /// A path chosen in the file browser, relative to the logic folder when it lies inside it.
    /// </summary>
    static string relativeLogicPath(string path) {
        // Backslashes become slashes first, so a path written with them can still match
        // logicFolder; for example, "<logic folder>/npc/guard.logic" becomes "npc/guard.logic". A
        // path outside the folder is returned whole, with only its slashes changed.
        path = path.Replace('\\', '/');
        if (path.StartsWith(logicFolder))
            path = path.Substring(logicFolder.Length);
        return path;
    }

    // ---------------------------------------------------------------- options window

    void drawOptions(int id) {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUILayout.BeginVertical();
        GUILayout.Label(changed ? "Unsaved changes" : "Saved");

        GUILayout.BeginHorizontal();
        // Save is greyed out for a graph without a file name. GUI.enabled is set back to true so
        // the rest of the window stays usable.
        GUI.enabled = !string.IsNullOrEmpty(graph.filename);
        if (GUILayout.Button("Save"))
            save();
        GUI.enabled = true;
        if (!disableSaveAs && GUILayout.Button("Save as"))
            saveAs();
        GUILayout.EndHorizontal();

        debug = GUILayout.Toggle(debug, "Show active elements");
        // Resetting pan puts graph (0, 0) back at the drawEditor position.
        if (GUILayout.Button("Center view"))
            pan = Vector2.zero;

        GUILayout.Label("Add");
        // Read once for all add buttons: a click while a name selector is open does nothing. Each
        // button is still drawn, so the layout stays the same between events.
        bool selectorFree = !LEGUIHelper.nameSelectorOpened;
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("State") && selectorFree) {
            LEGUIHelper.openNameSelector("New state", delegate(string name, object param) {
                addElement(new LEState(name), stateWidth);
            });
        }
        if (GUILayout.Button("Variable") && selectorFree) {
            // Two selectors in a row: first the type from the variable list, then the name. A
            // failed instantiation is logged and adds nothing.
            LEGUIHelper.openNameSelector("Variable type", delegate(string type, object param) {
                LEGUIHelper.openNameSelector("New " + type, delegate(string name, object param2) {
                    LEVariable variable;
                    try {
                        variable = LEVariablesManager.instantiateVariable(type, name);
                    } catch (Exception e) {
                        Debug.LogError("LogicEngineEditor: cannot create variable " + type + "\n" + e);
                        return;
                    }
                    addElement(variable, elementWidth);
                });
            }, variableNames());
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Sub graph") && selectorFree) {
            // A file from the logic folder is stored relative to it, and a name is asked for next.
            // refresh(true) runs only after the element was added under a free name.
            EvilFileBrowser.Open(logicFolder, EvilFileBrowserMode.openFile, delegate(string path) {
                string file = relativeLogicPath(path);
                LEGUIHelper.openNameSelector("Sub graph name", delegate(string name, object param) {
                    LESubGraph sub = new LESubGraph(file, name);
                    if (addElement(sub, elementWidth))
                        sub.refresh(true);
                });
            }, ".logic", "Sub graph");
        }
        if (GUILayout.Button("Link") && selectorFree) {
            // A state name is asked for with no list offered, then a unit from the scene's game
            // units.
            LEGUIHelper.openNameSelector("State to activate", delegate(string stateName, object param) {
                LEGUIHelper.openNameSelector("Unit of " + stateName, delegate(string unitId, object param2) {
                    addElement(new LELinkGraph(stateName, unitId), elementWidth);
                }, gameUnitIds());
            });
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("In probe") && selectorFree) {
            LEGUIHelper.openNameSelector("In probe", delegate(string name, object param) {
                addElement(new LEProbe(name, LESocketMode.In), elementWidth);
            });
        }
        if (GUILayout.Button("Out probe") && selectorFree) {
            LEGUIHelper.openNameSelector("Out probe", delegate(string name, object param) {
                addElement(new LEProbe(name, LESocketMode.Out), elementWidth);
            });
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("In var probe") && selectorFree) {
            LEGUIHelper.openNameSelector("In variable probe", delegate(string name, object param) {
                LEVProbe probe = new LEVProbe(ProbeMode.InputProbe);
                probe.setup(name);
                addElement(probe, elementWidth);
            });
        }
        if (GUILayout.Button("Out var probe") && selectorFree) {
            LEGUIHelper.openNameSelector("Out variable probe", delegate(string name, object param) {
                LEVProbe probe = new LEVProbe(ProbeMode.OutputProbe);
                probe.setup(name);
                addElement(probe, elementWidth);
            });
        }
        GUILayout.EndHorizontal();

        // While a link is pending, the window says what to pick next and offers a way to cancel.
        if (state != LEEditorState.idle) {
            GUILayout.Label(stateHint());
            if (GUILayout.Button("Cancel link"))
                cancelLink();
        }

        GUILayout.Label("Exposed properties");
        optionsScroll = GUILayout.BeginScrollView(optionsScroll);
        // Iterates a copy, so hideProperty can change exposedProperties during the loop.
        foreach (LEBProperty property in graph.exposedProperties.ToArray()) {
            GUILayout.BeginHorizontal();
            GUILayout.Label(property.name);
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("hide", GUILayout.Width(40))) {
                graph.hideProperty(property);
                changed = true;
            }
            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
    }

    string stateHint() {
        switch (state) {
            case LEEditorState.waitingForInputSlot: return "Pick an input socket";
            case LEEditorState.waitingForOutputSlot: return "Pick an output socket";
            case LEEditorState.waitingForInOutSlot: return "Pick a socket";
            case LEEditorState.waitingForVariableSlot: return "Pick a variable (link here)";
            case LEEditorState.waitingForPropertySlot: return "Pick a property (v)";
        }
        // Idle, or any state not listed above, shows no hint.
        return string.Empty;
    }

    void saveAs() {
        EvilFileBrowser.Open(logicFolder, EvilFileBrowserMode.newFile, delegate(string path) {
            string file = relativeLogicPath(path);
            // The extension is added when missing: "npc/guard" becomes "npc/guard.logic", and
            // "a.txt" becomes "a.txt.logic".
            if (Path.GetExtension(file) != ".logic")
                file += ".logic";
            graph.filename = file;
            // When the engine is a GameUnitConnector, its aiFileName follows the new file; the
            // graph is then written there.
            GameUnitConnector connector = engine as GameUnitConnector;
            if (connector != null)
                connector.aiFileName = file;
            save();
        }, ".logic", "Save logic");
    }
}

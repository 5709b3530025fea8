/*
 * Sorts elements into a quadtree over the x/z plane and notifies them when their leaf starts or
 * stops overlapping a clip rectangle. Elements are registered first, with static ones widening the
 * tree bounds. generateTree then builds the nodes by descending each element a fixed number of
 * levels and clears the pending list. After each setClipArea, updateTree walks the nodes
 * overlapping either the previous or the new clip area. It calls OnEnterArea or OnExitArea on the
 * elements of leaves whose overlap changed. A console command toggles drawing of the node and clip
 * rectangles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EQTElement {
    public bool inside;
    public Vector3 position;
    public bool staticObject;

    public EQTElement() {

    }

    /// <summary>
    /// Marks the element static, so RegisterElement grows the tree bounds around it.
    /// </summary>
    public void initStatic(Vector3 objectPosition) {
        position = objectPosition;
        staticObject = true;
    }

    public virtual void OnEnterArea() {

    }

    public virtual void OnExitArea() {

    }
}
public class EQTNode {
    /// <summary>
    /// Children are created lazily. Index i covers the quadrant at column i / 2 and row i % 2.
    /// </summary>
    public EQTNode[] children = new EQTNode[4];

    public Rect nodeRect;
    public EQTNode parent;

    public List<EQTElement> elements = new List<EQTElement>();

    public bool visible;
    /// <summary>
    /// Set only on nodes reached at depth zero, which are the only nodes that hold elements.
    /// </summary>
    public bool final;

    public EQTNode(Rect r) {
        nodeRect = r;
        parent = null;
    }

    public EQTNode(EQTNode parentNode, Rect r) {
        parent = parentNode;
        nodeRect = r;
    }

    public bool isFinal() {
        return final;
    }

    public void fitInNode(EQTElement elem, int depth) {
        // Elements whose x/z point lies outside this node are dropped without being stored.
        if(!nodeRect.Contains(new Vector2(elem.position.x, elem.position.z))) {
            return;
        }
        if(depth == 0) {
            elements.Add(elem);
            final = true;
            return;
        }

        int notnull = -1;

        for(int i = 0; i < 4; i++) {
            if(children[i] == null) {
                int numX = i / 2;
                int numY = i % 2;

                // Each child is half the parent plus 0.01, so the quadrants overlap slightly. For
                // a parent at (0,0) of size 10, child 2 starts at (5.01,0) with size 5.01. A point
                // at x 7, z 2 falls only in child 2, so only that child is created and descended
                // into.
                float width = nodeRect.width / 2.0F + 0.01F;
                float height = nodeRect.height / 2.0F + 0.01F;

                Rect newNodeRect = new Rect((nodeRect.x + width * numX), (nodeRect.y + height * numY), width, height);

                // only create the quadrant that contains the object; if none does, the last quadrant is created
                // so the object always has a node to descend into

                bool containsPos = newNodeRect.Contains(new Vector2(elem.position.x, elem.position.z));


                if(containsPos || (i == 3 && notnull == -1)) {
                    children[i] = new EQTNode(this, newNodeRect);
                    notnull = i;
                }
            }
            else {
                notnull = i;
            }

            if(children[i] != null && children[i].nodeRect.Contains(new Vector2(elem.position.x, elem.position.z))) {
                // The prefix decrement lowers the local depth before passing it, so each level
                // down receives one less.
                children[i].fitInNode(elem, --depth);
                break;
            }
            else if(i == 3) { // crumble
                // When no child contains the point, it is offered to the last non-null child,
                // which repeats the containment test itself.
                children[notnull].fitInNode(elem, --depth);
            }

        }
    }
}

public class EvilQuadTree {
    public List<EQTElement> elements = new List<EQTElement>();
    public int quadTreeSubdivisions;

    /// <summary>
    /// Running bounds of static elements. They start inverted so the first static element sets
    /// them.
    /// </summary>
    float xMin = float.MaxValue;
    float yMin = float.MaxValue;
    float xMax = float.MinValue;
    float yMax = float.MinValue;


    float width;
    float height;

    Rect treeBounds = new Rect();

    Rect clipArea = new Rect();
    /// <summary>
    /// The previous clip area, kept so updateTree also visits nodes the clip area has just left.
    /// </summary>
    Rect oldClipArea = new Rect(float.NegativeInfinity, float.NegativeInfinity, float.PositiveInfinity, float.PositiveInfinity);

    EQTNode rootNode;

    bool debugMode;

    public EvilQuadTree(int _quadTreeSubdivisions) {
        quadTreeSubdivisions = _quadTreeSubdivisions;

        // DEBUGGING COMMAND
        EvilConsole.registerCommand("qtree", delegate(string command, string param, string[] parArray) {
            // Only "qtree debug on" and "qtree debug off" are handled. Any second word other than
            // "on" turns debug drawing off.
            string[] parameters = param.Split(' ');
            switch(parameters[0]) {
                case "debug":
                    if(parameters.Length != 2) {
                        EvilConsole.log("wrong usage. Use <qtree debug [on|off]>");
                        return;
                    }
                    else {
                        debugMode = parameters[1] == "on";
                        if(debugMode)
                            EvilConsole.log("debug mode is on");
                        else
                            EvilConsole.log("debug mode is off");
                    }
                break;
            }
        }, "qtree debug [on|off]");
    }

    public Rect getClipArea() {
        return clipArea;
    }

    /// <summary>
    /// Every element is queued for the tree, but only static ones extend the bounds, each padded by
    /// half a unit. The shorter side is then raised to match the longer one, and its minimum is
    /// lowered by half the difference. For example, a static element at (0,0) gives bounds -0.5 to
    /// 0.5. Adding one at x 4 makes the width 5, so the height becomes 5 and yMin drops from -0.5
    /// to -2.5.
    /// </summary>
    public void RegisterElement(EQTElement element) {
        elements.Add(element);

        if(element.staticObject) {
            xMin = Mathf.Min(xMin, element.position.x - 0.5f);
            yMin = Mathf.Min(yMin, element.position.z - 0.5f);
            xMax = Mathf.Max(xMax, element.position.x + 0.5f);
            yMax = Mathf.Max(yMax, element.position.z + 0.5f);
        }

        width = xMax - xMin;
        height = yMax - yMin;

        if(width > height) {
            float d = width - height;
            height = width;
            yMin -= d / 2;
        }
        else {
            float d = height - width;
            width = height;
            xMin -= d / 2;
        }
    }

    public void generateTree() {
        // Pads the bounds by 10% on each side. With the example above (xMin -0.5, yMin -2.5, size
        // 5), the root covers (-1,-3) with size 6.
        treeBounds = new Rect(xMin - width * 0.1f, yMin - height * 0.1f, width * 1.2f, height * 1.2f);

        rootNode = new EQTNode(treeBounds);

        foreach(EQTElement el in elements) {
            rootNode.fitInNode(el, quadTreeSubdivisions);
        }

        // Because the queue is cleared, a later call builds a tree holding only elements
        // registered since the previous call.
        elements.Clear();

    }

    public void setClipArea(Rect area) {
        // Call this before updateTree so that pass knows both the old and the new area.
        oldClipArea = clipArea;
        clipArea = area;
    }

    public void updateTree() {
        sendNodeMessages(rootNode);

        if(debugMode) {
            debugDraw();
            _drawRect(clipArea, Color.green);
        }
    }

    public void debugDraw() {
        drawNodes(rootNode);
    }

    public void drawNodes(EQTNode node) {
        _drawRect(node.nodeRect, Color.red);

        foreach(EQTNode child in node.children) {
            if(child != null) {
                drawNodes(child);
            }
        }
    }

    public void destroyTreeElements() {
        _destroyTreeElements(rootNode);
    }

    /// <summary>
    /// Calls OnExitArea on every stored element, whether or not its leaf is currently visible, and
    /// leaves the visible flags unchanged.
    /// </summary>
    private void _destroyTreeElements(EQTNode node) {
        if(node == null) {
            return;
        }

        foreach(EQTElement el in node.elements) {
            el.OnExitArea();
        }

        foreach(EQTNode child in node.children) {
            if(child != null) {
                _destroyTreeElements(child);
            }
        }
    }

    public void sendNodeMessages(EQTNode node) {
        if(node == null) {
            return;
        }

        // Only leaves hold elements, so only leaves track visibility and send enter or exit calls
        // when it changes.
        if(node.isFinal()) {
            bool newClip = node.nodeRect.Overlaps(clipArea);

            if(!node.visible) {
                if(newClip) {
                    foreach(EQTElement el in node.elements) {
                        el.OnEnterArea();
                    }
                    node.visible = true;
                }
            }
            else {
                if(!newClip) {
                    foreach(EQTElement el in node.elements) {
                        el.OnExitArea();
                    }
                    node.visible = false;
                }
            }
        }

        if(node.children.Length > 0) {
            foreach(EQTNode child in node.children) {
                if(child == null) {
                    continue;
                }

                // A child is visited if it overlapped either the previous or the current clip
                // area. This covers leaves that just came into view as well as leaves that just
                // left it.
                bool oldClip = child.nodeRect.Overlaps(oldClipArea);
                bool newClip = child.nodeRect.Overlaps(clipArea);

                if(oldClip || newClip) {
                    sendNodeMessages(child);
                }
            }
        }
    }

    /// <summary>
    /// Draws the rectangle on the y = 0 plane, with the rect's y axis mapped to world z.
    /// </summary>
    public void _drawRect(Rect r, Color rectColor) {
        Debug.DrawLine(new Vector3(r.x, 0, r.y), new Vector3(r.x + r.width, 0, r.y), rectColor);
        Debug.DrawLine(new Vector3(r.x + r.width, 0, r.y), new Vector3(r.x + r.width, 0, r.y + r.height), rectColor);
        Debug.DrawLine(new Vector3(r.x + r.width, 0, r.y + r.height), new Vector3(r.x, 0, r.y + r.height), rectColor);
        Debug.DrawLine(new Vector3(r.x, 0, r.y + r.height), new Vector3(r.x, 0, r.y), rectColor);
    }

    public void _drawRect(Rect r) {
        _drawRect(r, Color.green);
    }
} // EvilQuadTree

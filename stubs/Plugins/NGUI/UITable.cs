// Stand-in for NGUI (the UI plug-in): UITable and UIGrid (lay out their active children) and UICenterOnChild
// (scrolls its content so a child sits at the centre of the panel).
using System.Collections.Generic;
using UnityEngine;

static class NGUILayout {
    // The active children in sibling order.
    internal static List<Transform> ActiveChildren(Transform t) {
        var list = new List<Transform>();
        foreach (Transform child in t)
            if (child.gameObject.activeSelf)
                list.Add(child);
        return list;
    }
}

// Cells sized by the children's widgets, `columns` to a row (0: one row), rows going down.
public class UITable : MonoBehaviour {
    public int columns;
    public Vector2 padding = Vector2.zero;

    public void Reposition() {
        List<Transform> children = NGUILayout.ActiveChildren(transform);
        int cols = columns > 0 ? columns : Mathf.Max(children.Count, 1);
        int rows = (children.Count + cols - 1) / cols;
        var colWidth = new float[cols];
        var rowHeight = new float[Mathf.Max(rows, 1)];
        for (int i = 0; i < children.Count; i++) {
            UIWidget w = children[i].GetComponent<UIWidget>();
            if (w == null)
                continue;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], w.width);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], w.height);
        }
        float y = 0f;
        for (int r = 0; r < rows; r++) {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < children.Count; c++) {
                Transform child = children[r * cols + c];
                child.localPosition = new Vector3(x + padding.x, y - padding.y, child.localPosition.z);
                x += colWidth[c] + padding.x * 2f;
            }
            y -= rowHeight[r] + padding.y * 2f;
        }
    }
}

// Children in one row, `cellWidth` apart.
public class UIGrid : MonoBehaviour {
    public float cellWidth = 200f;

    public void Reposition() {
        List<Transform> children = NGUILayout.ActiveChildren(transform);
        for (int i = 0; i < children.Count; i++)
            children[i].localPosition = new Vector3(i * cellWidth, 0f, children[i].localPosition.z);
    }
}

public class UICenterOnChild : MonoBehaviour {
    // Moves this object (the scrolled content) so `target` is at the centre of the panel above it.
    public void CenterOn(Transform target) {
        if (target == null)
            return;
        UIPanel panel = GetComponentInParent<UIPanel>();
        Vector3 centre;
        if (panel != null) {
            Vector3[] corners = panel.worldCorners;
            centre = (corners[0] + corners[2]) * 0.5f;
        } else {
            centre = transform.parent != null ? transform.parent.position : Vector3.zero;
        }
        Vector3 offset = target.position - centre;
        offset.z = 0f;
        transform.position -= offset;
    }
}

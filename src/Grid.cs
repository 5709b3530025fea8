using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level editor's snapping grid, drawn as lines. It works like a Transform: points are turned
/// into grid space (inverseTransformPosition), snapped there on the XZ plane, and turned back
/// (transformPosition). size cells of cellWidth run along each axis, centred on position; every
/// macroCellPass-th line is drawn in the macro colour. A cell width of 0 or less draws nothing,
/// which is how EditorGrid turns the grid off in 2D mode.
/// </summary>
public class Grid {
    int size;
    float _cellWidth;
    int _macroCellPass;
    bool visible;
    Color cellColor;
    Color macroColor;
    Vector3 _position = Vector3.zero;
    Quaternion _rotation = Quaternion.identity;
    Lines3D lines = new Lines3D();

    public Grid(int size, float cellWidth, int macroCellPass, bool visible, Color cellColor, Color macroColor) {
        this.size = size;
        _cellWidth = cellWidth;
        _macroCellPass = macroCellPass;
        this.visible = visible;
        this.cellColor = cellColor;
        this.macroColor = macroColor;
        Resize();
    }

    public float cellWidth {
        get { return _cellWidth; }
        set { _cellWidth = value; }
    }

    public int macroCellPass {
        get { return _macroCellPass; }
        set { _macroCellPass = value; }
    }

    /// <summary>
    /// The corner of the drawn grid in grid space, where the first lines start. size is even, so
    /// it lies on the cell lattice through the grid's origin.
    /// </summary>
    public Vector3 offset {
        get {
            float half = size * _cellWidth * 0.5f;
            return new Vector3(-half, 0f, -half);
        }
    }

    public Vector3 position {
        get { return _position; }
        set {
            _position = value;
            // EditorGrid moves the grid every frame, which also brings back lines destroyed with
            // a scene.
            if (lines.lineGameObject == null && _cellWidth > 0f)
                Resize();
            else
                place();
        }
    }

    public Quaternion rotation {
        get { return _rotation; }
        set {
            _rotation = value;
            place();
        }
    }

    public Vector3 transformPosition(Vector3 p) {
        return _position + _rotation * p;
    }

    public Vector3 inverseTransformPosition(Vector3 p) {
        return Quaternion.Inverse(_rotation) * (p - _position);
    }

    public void SetVisible(bool visible) {
        this.visible = visible;
        if (lines.lineGameObject != null)
            lines.lineGameObject.SetActive(visible && _cellWidth > 0f);
    }

    /// <summary>
    /// Rebuilds the lines after a change of cellWidth or macroCellPass.
    /// </summary>
    public void Resize() {
        if (_cellWidth <= 0f || size <= 0) {
            if (lines.lineGameObject != null)
                lines.lineGameObject.SetActive(false);
            return;
        }

        List<Vector3> points = new List<Vector3>();
        List<Color32> colors = new List<Color32>();
        Vector3 corner = offset;
        float length = size * _cellWidth;
        for (int i = 0; i <= size; i++) {
            float d = i * _cellWidth;
            Color32 color = (_macroCellPass > 0 && i % _macroCellPass == 0) ? macroColor : cellColor;
            // A line along z at x = corner.x + d, and one along x at z = corner.z + d.
            points.Add(new Vector3(corner.x + d, 0f, corner.z));
            points.Add(new Vector3(corner.x + d, 0f, corner.z + length));
            points.Add(new Vector3(corner.x, 0f, corner.z + d));
            points.Add(new Vector3(corner.x + length, 0f, corner.z + d));
            for (int c = 0; c < 4; c++)
                colors.Add(color);
        }
        lines.colors = colors.ToArray();
        lines.drawSingleLines(points.ToArray());
        lines.lineGameObject.name = "EditorGrid";
        place();
        lines.lineGameObject.SetActive(visible);
    }

    void place() {
        if (lines.lineGameObject == null)
            return;
        lines.lineGameObject.transform.position = _position;
        lines.lineGameObject.transform.rotation = _rotation;
    }
}

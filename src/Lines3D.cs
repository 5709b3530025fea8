using UnityEngine;

/// <summary>
/// Lines drawn as a mesh (Lines or LineStrip topology) on a GameObject of their own named "line"
/// (callers find it by that name), made on the first draw; callers parent lineGameObject and may
/// set meshRenderer's material. colors gives one colour per point; when it does not match the
/// points, the lines are white.
/// </summary>
public class Lines3D {
    public GameObject lineGameObject;
    public MeshRenderer meshRenderer;
    public Color32[] colors;

    MeshFilter meshFilter;
    Mesh mesh;

    /// <summary>
    /// One line for each pair of points: 0-1, 2-3, ...; an odd last point is left out.
    /// </summary>
    public void drawSingleLines(Vector3[] points) {
        build(points, colors, MeshTopology.Lines, points.Length - points.Length % 2);
    }

    /// <summary>
    /// One line through all the points, in order.
    /// </summary>
    public void drawLineStrip(Vector3[] points) {
        build(points, colors, MeshTopology.LineStrip, points.Length);
    }

    /// <summary>
    /// A Catmull-Rom spline through the points (the first and last are control points), as a strip
    /// of segments points of one colour.
    /// </summary>
    public void drawSpline(Vector3[] points, int segments, Color color) {
        segments = Mathf.Max(segments, 2);
        CRSpline spline = new CRSpline(points);
        Vector3[] strip = new Vector3[segments];
        Color32[] stripColors = new Color32[segments];
        for (int i = 0; i < segments; i++) {
            strip[i] = spline.Interp(i / (float)(segments - 1));
            stripColors[i] = color;
        }
        build(strip, stripColors, MeshTopology.LineStrip, segments);
    }

    /// <summary>
    /// Destroys the lines' GameObject; the next draw makes a new one.
    /// </summary>
    public void clear() {
        if (lineGameObject != null)
            Object.Destroy(lineGameObject);
        if (mesh != null)
            Object.Destroy(mesh);
        lineGameObject = null;
        meshRenderer = null;
        meshFilter = null;
        mesh = null;
    }

    void build(Vector3[] points, Color32[] pointColors, MeshTopology topology, int indexCount) {
        if (lineGameObject == null) {
            lineGameObject = new GameObject("line");
            meshFilter = lineGameObject.AddComponent<MeshFilter>();
            meshRenderer = lineGameObject.AddComponent<MeshRenderer>();
            Shader shader = Shader.Find("Sprites/Default");
            if (shader != null)
                meshRenderer.sharedMaterial = new Material(shader);
            mesh = new Mesh();
            mesh.name = "Lines3D";
            meshFilter.sharedMesh = mesh;
        }

        Color32[] vertexColors = pointColors;
        if (vertexColors == null || vertexColors.Length != points.Length) {
            vertexColors = new Color32[points.Length];
            for (int i = 0; i < vertexColors.Length; i++)
                vertexColors[i] = new Color32(255, 255, 255, 255);
        }

        int[] indices = new int[Mathf.Max(indexCount, 0)];
        for (int i = 0; i < indices.Length; i++)
            indices[i] = i;

        mesh.Clear();
        mesh.vertices = points;
        mesh.colors32 = vertexColors;
        mesh.SetIndices(indices, topology, 0);
        mesh.RecalculateBounds();
    }
}

/*
 * Update polls the PathScript every frame, compares its node positions with the copy kept from the
 * last build, and calls build only when a node has moved or refresh is set. build loads the tile
 * prefab, copies out its vertex data, and places each vertex in a frame that follows the spline at
 * that vertex's distance along it. It then puts the new mesh in place of the one it built before
 * and destroys that old mesh, so this component owns at most one generated mesh at a time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays the mesh of a prefab (a tile, laid along its Z axis) over and over along the spline of
/// the PathScript on the same object, bending each copy to follow the curve; the copies are
/// stretched a little so that a whole number of them fills the spline. The result goes to this
/// object's MeshFilter and MeshRenderer, with the prefab's materials. Set refresh to build again;
/// the mesh is also built again when a node of the path moves.
/// </summary>
public class PathMesh : MonoBehaviour {
    public bool refresh;
    /// <summary>
    /// Resources path of the prefab, with or without the "MeshSplineTiles/" folder.
    /// </summary>
    public string prefabName;

    const string tilesFolder = "MeshSplineTiles/";
    /// <summary>
    /// Cap on the vertex total: the copy count is cut so that copies times the tile's vertex count
    /// stays at or under this, and the remaining copies are then stretched further to fill the
    /// spline.
    /// </summary>
    const int maxVertices = 65000;

    /// <summary>
    /// Node positions at the last build attempt. Update sets this before build runs, so a build
    /// that returns early is not tried again until a node moves or refresh is set.
    /// </summary>
    Vector3[] builtPositions;
    Mesh builtMesh;

    void Update() {
        PathScript pathScript = GetComponent<PathScript>();
        if (pathScript == null)
            return;

        Vector3[] positions = pathScript.getPositions();
        if (!refresh && !moved(positions))
            return;

        refresh = false;
        builtPositions = positions;
        build(pathScript, positions);
    }

    bool moved(Vector3[] positions) {
        if (builtPositions == null || builtPositions.Length != positions.Length)
            return true;
        for (int i = 0; i < positions.Length; i++) {
            if (builtPositions[i] != positions[i])
                return true;
        }
        return false;
    }

    void build(PathScript pathScript, Vector3[] positions) {
        // With fewer than four nodes or no prefab name, nothing is rebuilt and the mesh from the
        // last build stays on the filter.
        if (positions.Length < 4 || string.IsNullOrEmpty(prefabName))
            return;

        GameObject prefab = Resources.Load(prefabName) as GameObject;
        // A name without the folder prefix is tried as given first, then under the folder. A name
        // that already has the prefix is tried only once.
        if (prefab == null && !prefabName.StartsWith(tilesFolder))
            prefab = Resources.Load(tilesFolder + prefabName) as GameObject;
        if (prefab == null) {
            Debug.LogError("PathMesh: prefab not found: " + prefabName);
            return;
        }

        MeshFilter tileFilter = prefab.GetComponentInChildren<MeshFilter>();
        MeshRenderer tileRenderer = prefab.GetComponentInChildren<MeshRenderer>();
        if (tileFilter == null || tileFilter.sharedMesh == null) {
            Debug.LogError("PathMesh: no mesh in " + prefabName);
            return;
        }

        Mesh tile = tileFilter.sharedMesh;
        Bounds bounds = tile.bounds;
        // The tile's extent along Z is the repeat length. A flat or empty tile gives zero, which
        // would divide by zero below, so the build stops here.
        float tileLength = bounds.size.z;
        if (tileLength <= 0f)
            return;

        Vector3[] tileVertices = tile.vertices;
        Vector3[] tileNormals = tile.normals;
        Vector2[] tileUv = tile.uv;
        int[] tileTriangles = tile.triangles;
        if (tileVertices.Length == 0)
            return;

        float length = pathScript.splineLenght;
        // Example: spline length 10 and tile length 3 give round(3.33) = 3 copies and stretch 10 /
        // 9 ≈ 1.11. A spline shorter than half a tile still gets one copy, which is shrunk. A tile
        // of 30000 vertices caps the count at 2.
        int copies = Mathf.Max(1, Mathf.RoundToInt(length / tileLength));
        copies = Mathf.Min(copies, Mathf.Max(1, maxVertices / tileVertices.Length));
        float stretch = length / (copies * tileLength);

        // Normals and UVs are copied only when there is one per vertex. Otherwise normals are
        // recalculated after the build and UVs are left out.
        bool hasNormals = tileNormals.Length == tileVertices.Length;
        bool hasUv = tileUv.Length == tileVertices.Length;
        List<Vector3> vertices = new List<Vector3>(copies * tileVertices.Length);
        List<Vector3> normals = new List<Vector3>(hasNormals ? copies * tileVertices.Length : 0);
        List<Vector2> uv = new List<Vector2>(hasUv ? copies * tileVertices.Length : 0);
        List<int> triangles = new List<int>(copies * tileTriangles.Length);

        CRSpline spline = new CRSpline(positions);
        for (int copy = 0; copy < copies; copy++) {
            int offset = vertices.Count;
            for (int v = 0; v < tileVertices.Length; v++) {
                Vector3 local = tileVertices[v];
                // The vertex's Z is measured from the tile's minimum Z and offset by whole tiles,
                // then stretched. For example, copy 2 with tile length 3, Z − min 1.5 and stretch
                // 1.11 gives (6 + 1.5) × 1.11 ≈ 8.33 along the spline.
                float distance = (copy * tileLength + (local.z - bounds.min.z)) * stretch;
                float t = pathScript.getT(distance);

                Vector3 forward = spline.Velocity(t);
                // Zero velocity falls back to world forward. A vertical tangent makes the cross
                // product zero and falls back to world right. Because right is perpendicular to
                // forward, up comes out as a unit vector and the frame has no roll.
                forward = forward.sqrMagnitude > 0f ? forward.normalized : Vector3.forward;
                Vector3 right = Vector3.Cross(Vector3.up, forward);
                right = right.sqrMagnitude > 0f ? right.normalized : Vector3.right;
                Vector3 up = Vector3.Cross(forward, right);

                // Tile X and Y offset the point sideways and upward from the curve. Tile Z is
                // already used up by the distance along it.
                Vector3 world = spline.Interp(t) + right * local.x + up * local.y;
                // Points go back into this object's local space, because the MeshFilter draws its
                // mesh through this transform.
                vertices.Add(transform.InverseTransformPoint(world));
                if (hasNormals) {
                    Vector3 n = tileNormals[v];
                    normals.Add(transform.InverseTransformDirection(right * n.x + up * n.y + forward * n.z));
                }
                if (hasUv)
                    uv.Add(tileUv[v]);
            }
            // Indices are shifted by the vertices already added, so each copy's triangles use its
            // own vertices.
            for (int i = 0; i < tileTriangles.Length; i++)
                triangles.Add(tileTriangles[i] + offset);
        }

        Mesh mesh = new Mesh();
        mesh.name = "PathMesh";
        mesh.SetVertices(vertices);
        if (hasNormals)
            mesh.SetNormals(normals);
        if (hasUv)
            mesh.SetUVs(0, uv);
        mesh.SetTriangles(triangles, 0);
        mesh.RecalculateBounds();
        if (!hasNormals)
            mesh.RecalculateNormals();

        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null)
            filter = gameObject.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer == null)
            meshRenderer = gameObject.AddComponent<MeshRenderer>();

        // Only the mesh built here is destroyed. The prefab's shared mesh is read and never
        // destroyed.
        if (builtMesh != null)
            Destroy(builtMesh);
        builtMesh = mesh;
        filter.sharedMesh = mesh;
        // Without a renderer on the prefab, this renderer keeps the materials it already had.
        if (tileRenderer != null)
            meshRenderer.sharedMaterials = tileRenderer.sharedMaterials;
    }

    void OnDestroy() {
        if (builtMesh != null)
            Destroy(builtMesh);
    }
}

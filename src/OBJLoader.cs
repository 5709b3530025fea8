using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes the meshes of GameObjects as Wavefront OBJ text, several objects into one file: each
/// call appends its objects and returns the running vertex count, which the next call takes as
/// vertexOffset so its face indices follow the ones already written.
/// </summary>
public static class OBJLoader {

    /// <summary>
    /// Every visible mesh under go (MeshFilter, or SkinnedMeshRenderer in its bind pose) becomes a
    /// group "g name" with its vertices in world space. Each vertex gets one v, one vt and one vn
    /// line, so the three index lists stay in step and a face corner is "n/n/n". Unity is
    /// left-handed and OBJ right-handed: x is mirrored and the triangle winding reversed, which is
    /// what Unity's own OBJ import undoes. The stream is left open for the next call.
    /// </summary>
    public static int ExportGameObject(GameObject go, FileStream file, int vertexOffset) {
        if (go == null)
            return vertexOffset;

        StreamWriter writer = new StreamWriter(file, new UTF8Encoding(false), 4096, true);
        writer.NewLine = "\n";

        foreach (MeshFilter filter in go.GetComponentsInChildren<MeshFilter>()) {
            Renderer renderer = filter.GetComponent<Renderer>();
            if (renderer != null && !renderer.enabled)
                continue;
            vertexOffset = writeMesh(writer, filter.sharedMesh, filter.transform, vertexOffset);
        }
        foreach (SkinnedMeshRenderer skinned in go.GetComponentsInChildren<SkinnedMeshRenderer>()) {
            if (!skinned.enabled)
                continue;
            vertexOffset = writeMesh(writer, skinned.sharedMesh, skinned.transform, vertexOffset);
        }

        writer.Flush();
        return vertexOffset;
    }

    static int writeMesh(StreamWriter writer, Mesh mesh, Transform transform, int vertexOffset) {
        if (mesh == null || mesh.vertexCount == 0)
            return vertexOffset;

        Vector3[] vertices = mesh.vertices;
        Vector3[] normals = mesh.normals;
        Vector2[] uvs = mesh.uv;
        if (normals == null || normals.Length != vertices.Length) {
            // A mesh without normals gets smooth ones computed from its triangles.
            Mesh copy = new Mesh();
            copy.vertices = vertices;
            copy.triangles = mesh.triangles;
            copy.RecalculateNormals();
            normals = copy.normals;
            Object.Destroy(copy);
        }

        writer.WriteLine("g " + transform.name.Replace(' ', '_'));
        foreach (Vector3 v in vertices) {
            Vector3 w = transform.TransformPoint(v);
            writer.WriteLine("v " + number(-w.x) + " " + number(w.y) + " " + number(w.z));
        }
        for (int i = 0; i < vertices.Length; i++) {
            Vector2 uv = (uvs != null && uvs.Length == vertices.Length) ? uvs[i] : Vector2.zero;
            writer.WriteLine("vt " + number(uv.x) + " " + number(uv.y));
        }
        foreach (Vector3 n in normals) {
            Vector3 w = transform.TransformDirection(n);
            writer.WriteLine("vn " + number(-w.x) + " " + number(w.y) + " " + number(w.z));
        }

        for (int sub = 0; sub < mesh.subMeshCount; sub++) {
            if (mesh.GetTopology(sub) != MeshTopology.Triangles)
                continue;
            int[] triangles = mesh.GetTriangles(sub);
            for (int t = 0; t + 2 < triangles.Length; t += 3) {
                // OBJ indices start at 1; the order 0,2,1 reverses the winding for the mirrored x.
                writer.WriteLine("f " + corner(triangles[t] + 1 + vertexOffset) + " " +
                                 corner(triangles[t + 2] + 1 + vertexOffset) + " " +
                                 corner(triangles[t + 1] + 1 + vertexOffset));
            }
        }
        return vertexOffset + vertices.Length;
    }

    static string corner(int index) {
        return index + "/" + index + "/" + index;
    }

    static string number(float f) {
        string text = f.ToString("0.######", CultureInfo.InvariantCulture);
        // A mirrored 0, or a tiny negative rounded away, would read "-0".
        return text == "-0" ? "0" : text;
    }
}

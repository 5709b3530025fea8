/*
 * Draws one dynamic mesh of flat quads, one per grid coordinate, with the assigned material. Start
 * creates the mesh, and Rebuild replaces its geometry whenever the coordinate set changes.
 */
using UnityEngine;
[RequireComponent(typeof(Renderer), typeof(MeshFilter))]
public class QuadsRenderer : MonoBehaviour
{
    Mesh mesh;
    public Material material;
    Tile3dBehaviour.Coord[] positions;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 offset = Vector3.zero;
    public float quadSize = 1;

    void Start()
    {
        mesh = new Mesh();
        mesh.MarkDynamic();
        GetComponent<MeshFilter>().sharedMesh = mesh;
        GetComponent<Renderer>().sharedMaterial = material;
    }

    public void Rebuild(Tile3dBehaviour.Coord[] _positions)
    {
        positions = _positions;

        // Four vertices per coordinate, drawn with quad topology and indexed in order. Each corner
        // is scaled by quadSize, rotated, then shifted by offset. For example, quadSize 2 and
        // coord (1,0,0) span x from 2 to 4 before rotation.
        Vector3[] vertices = new Vector3[positions.Length * 4];
        int[] indices = new int[positions.Length * 4];

        int i = 0;
        foreach(var pos in positions)
        {
            Vector3 posFilled = (Vector3)pos;
            vertices[i * 4] = rotation * (new Vector3(0, 0, 0) + posFilled * quadSize) + offset;
            vertices[i * 4 + 1] = rotation * (new Vector3(quadSize, 0, 0) + posFilled * quadSize) + offset;
            vertices[i * 4 + 2] = rotation * (new Vector3(quadSize, quadSize, 0) + posFilled * quadSize) + offset;
            vertices[i * 4 + 3] = rotation * (new Vector3(0, quadSize, 0) + posFilled * quadSize)+offset;
            indices[i * 4] = i * 4;
            indices[i * 4 + 1] = i * 4 + 1;
            indices[i * 4 + 2] = i * 4 + 2;
            indices[i * 4 + 3] = i * 4 + 3;
            ++i;
        }

        // Before Start runs, mesh is null, so Rebuild then only stores positions.
        if (mesh != null)
        {
            mesh.Clear();
            mesh.vertices = vertices;
            mesh.SetIndices(indices, MeshTopology.Quads, 0);
        }
    }

    /// <summary>
    /// Returns the mean of each quad's first corner, rotated but without offset. positions must
    /// already be set by Rebuild, and an empty array gives a division by zero.
    /// </summary>
    public Vector3 GetCenter()
    {
        var sum = Vector3.zero;
        foreach (var pos in positions)
        {
            sum += rotation * (((Vector3)pos) * quadSize);
        }
        return sum / positions.Length;
    }
}

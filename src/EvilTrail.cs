/*
 * Draws a ribbon that trails behind a set of points by keeping their recent poses. Each frame the
 * history shifts by one slot, and slot 0 stores the points' local positions together with the
 * current local-to-world matrix. Every stored state is then re-projected into world space, and
 * older states are pulled down toward the convergence point. Quads between consecutive states and
 * consecutive points go into a mesh on a separate object placed at the origin, because the
 * vertices are already in world space.
 */
using System.Collections.Generic;
using UnityEngine;

public class EvilTrail : MonoBehaviour
{
    public EvilTrailPoint[] points;
    public int historyLen = 10;

    public Transform convergencePoint;

    public Material material;

    private State[] history;

    private GameObject dummy;
    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;
    private Mesh mesh;

    private void Start()
    {
        history = new State[historyLen];
        dummy = new GameObject();
        dummy.transform.position = Vector3.zero;
        meshFilter = dummy.AddComponent<MeshFilter>();
        meshRenderer = dummy.AddComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = material;

        mesh = new Mesh();
        mesh.MarkDynamic();
        meshFilter.sharedMesh = mesh;

        foreach(EvilTrailPoint p in points)
        {
            // Local height of each point above the convergence point; the curve scales it so that
            // older samples collapse toward that point.
            p.deltaY = p.transform.localPosition.y - convergencePoint.localPosition.y;
        }
    }

    private void Update()
    {
        for (int i = historyLen - 1; i > 0; i--)
        {
            history[i] = history[i - 1];
        }

        int n = 0;
        Vector3[] startPositions = new Vector3[points.Length];
        foreach(EvilTrailPoint p in points)
        {
            startPositions[n] = p.transform.localPosition;
            n++;
        }
        history[0] = new State(startPositions, transform.localToWorldMatrix);

        for (int i = historyLen - 1; i >= 0; i--)
        {
            if (history[i] == null)
            {
                continue;
            }

            for (int j = 0; j < history[i].positions.Length; j++)
            {
                // Example: with historyLen 10, the state in slot 5 uses proportion 0.5; if the
                // curve gives 1 there and deltaY is 2, the point drops 2 units to the convergence
                // height.
                float proportion = (float)i / (float)historyLen;
                history[i].positions[j] = history[i].lToW.MultiplyPoint(history[i].startPositions[j] - new Vector3(0, points[j].convergenceCurve.Evaluate(proportion) * points[j].deltaY, 0));
            }
        }

        List<Vector3> vertices = new List<Vector3>();
        List<int> indices = new List<int>();

        int k = 0;
        for (int i = 0; i < history.Length - 1; i++)
        {
            for (int j = 0; j < points.Length - 1; j++)
            {
                // During the first frames the later slots are still null, so the strip stops at
                // the oldest captured state.
                if (history[i + 1] == null)
                {
                    break;
                }

                // Each cell is two triangles built from six unshared vertices, which is why the
                // indices simply count upward.
                vertices.Add(history[i].positions[j]);
                vertices.Add(history[i + 1].positions[j]);
                vertices.Add(history[i].positions[j + 1]);

                vertices.Add(history[i + 1].positions[j]);
                vertices.Add(history[i + 1].positions[j + 1]);
                vertices.Add(history[i].positions[j + 1]);

                indices.Add(k++);
                indices.Add(k++);
                indices.Add(k++);
                indices.Add(k++);
                indices.Add(k++);
                indices.Add(k++);
            }
        }

        mesh.vertices = vertices.ToArray();
        mesh.SetIndices(indices.ToArray(), MeshTopology.Triangles, 0);
    }

    private void OnDestroy()
    {
        Destroy(mesh);
    }

    private class State
    {
        public Vector3[] startPositions;
        public Vector3[] positions;
        public Matrix4x4 lToW;

        public State(Vector3[] _positions, Matrix4x4 _lToW)
        {
            startPositions = (Vector3[])_positions.Clone();
            positions = _positions;
            lToW = _lToW;
        }
    }
}

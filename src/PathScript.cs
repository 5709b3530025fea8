using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A path through the nodes in path, followed as a Catmull-Rom spline (CRSpline) from the second
/// node to the second-to-last one; the first and last nodes are control points. Lengths are
/// measured along the spline; getT turns a distance from the start into the spline's t.
/// </summary>
public class PathScript : MonoBehaviour {
    public List<Transform> path = new List<Transform>();
    public Color pathColor = Color.white;

    /// <summary>
    /// Samples taken in each section of the spline to measure its length.
    /// </summary>
    const int samplesPerSection = 16;

    Vector3[] measuredPositions;
    float[] sampleDistances;

    /// <summary>
    /// The length of the spline, measured again whenever a node has moved.
    /// </summary>
    public float splineLenght {
        get {
            measure();
            return sampleDistances[sampleDistances.Length - 1];
        }
    }

    /// <summary>
    /// World positions of the nodes, in order.
    /// </summary>
    public Vector3[] getPositions() {
        Vector3[] positions = new Vector3[path.Count];
        for (int i = 0; i < positions.Length; i++)
            positions[i] = path[i].position;
        return positions;
    }

    /// <summary>
    /// The t of the point at the given distance along the spline, clamped to the ends.
    /// </summary>
    public float getT(float distance) {
        measure();
        int last = sampleDistances.Length - 1;
        if (last <= 0 || distance <= 0f)
            return 0f;
        if (distance >= sampleDistances[last])
            return 1f;

        // Binary search for the sample interval holding distance, then linear inside it.
        int lo = 0, hi = last;
        while (hi - lo > 1) {
            int mid = (lo + hi) / 2;
            if (sampleDistances[mid] < distance)
                lo = mid;
            else
                hi = mid;
        }
        float span = sampleDistances[hi] - sampleDistances[lo];
        float f = span > 0f ? (distance - sampleDistances[lo]) / span : 0f;
        return (lo + f) / last;
    }

    void measure() {
        Vector3[] positions = getPositions();
        if (sampleDistances != null && samePositions(positions))
            return;

        measuredPositions = positions;
        CRSpline spline = new CRSpline(positions);
        int samples = Mathf.Max(positions.Length - 3, 1) * samplesPerSection;
        sampleDistances = new float[samples + 1];
        if (positions.Length == 0)
            return;

        Vector3 prev = spline.Interp(0f);
        for (int i = 1; i <= samples; i++) {
            Vector3 p = spline.Interp(i / (float)samples);
            sampleDistances[i] = sampleDistances[i - 1] + Vector3.Distance(prev, p);
            prev = p;
        }
    }

    bool samePositions(Vector3[] positions) {
        if (measuredPositions == null || measuredPositions.Length != positions.Length)
            return false;
        for (int i = 0; i < positions.Length; i++) {
            if (measuredPositions[i] != positions[i])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Adds a node before node, halfway to the previous one, and returns its GameObject.
    /// </summary>
    public GameObject addBefore(Transform node) {
        int index = path.IndexOf(node);
        if (index < 0)
            return null;

        Vector3 position;
        if (index > 0)
            position = (path[index - 1].position + node.position) * 0.5f;
        else if (path.Count > 1)
            position = node.position + (node.position - path[1].position) * 0.5f;
        else
            position = node.position - Vector3.right;

        Transform newNode = createNode(position);
        path.Insert(index, newNode);
        return newNode.gameObject;
    }

    /// <summary>
    /// Adds a node after node, halfway to the next one, and returns its GameObject.
    /// </summary>
    public GameObject addAfter(Transform node) {
        int index = path.IndexOf(node);
        if (index < 0)
            return null;

        Vector3 position;
        if (index < path.Count - 1)
            position = (path[index + 1].position + node.position) * 0.5f;
        else if (path.Count > 1)
            position = node.position + (node.position - path[index - 1].position) * 0.5f;
        else
            position = node.position + Vector3.right;

        Transform newNode = createNode(position);
        path.Insert(index + 1, newNode);
        return newNode.gameObject;
    }

    /// <summary>
    /// Takes the node out of the path and destroys it.
    /// </summary>
    public void removeNode(Transform node) {
        path.Remove(node);
        if (node != null)
            Destroy(node.gameObject);
    }

    /// <summary>
    /// A node like the ones the level editor loads: the SplineNode prefab under the "Nodes" child.
    /// </summary>
    Transform createNode(Vector3 position) {
        Object prefab = Resources.Load("Objects/SplineNode");
        GameObject go = prefab != null ? Instantiate(prefab) as GameObject : new GameObject("node");
        Transform parent = transform.Find("Nodes");
        go.transform.parent = parent != null ? parent : transform;
        go.transform.position = position;
        return go.transform;
    }

    void OnDrawGizmos() {
        if (path == null || path.Count < 2)
            return;

        Gizmos.color = pathColor;
        CRSpline spline = new CRSpline(getPositions());
        int samples = Mathf.Max(path.Count - 3, 1) * samplesPerSection;
        Vector3 prev = spline.Interp(0f);
        for (int i = 1; i <= samples; i++) {
            Vector3 p = spline.Interp(i / (float)samples);
            Gizmos.DrawLine(prev, p);
            prev = p;
        }
    }
}

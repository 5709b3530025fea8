/*
 * Joins two map nodes with a spline path: each LateUpdate, also in the editor, it adds itself to
 * both nodes' links, moves the path's second and second-to-last points onto the nodes, and redraws
 * the line from 21 sampled points. In play mode Awake picks the enabled or disabled texture, and
 * turns the UV slider on or off, from both nodes' pathUnlocked flags. interp returns the point at
 * a fraction of the path's length, which WorldMapGui uses to walk puppets.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class WorldMapLink : MonoBehaviour
{
    public WorldMapNode nodeA, nodeB;
    public Texture disabledTexture;
    public Texture enabledTexture;

    public MaterialUvSlider uvSlider;

    private PathScript pathScript;

    private LineRenderer line;

    public float pathLength => pathScript.splineLenght;

    private void Awake()
    {
        pathScript = GetComponent<PathScript>();
        line = GetComponentInChildren<LineRenderer>();
        if (!Application.isPlaying)
            return;
        var sleeping = line.material;
        if (!nodeA.pathUnlocked || !nodeB.pathUnlocked)
        {
            sleeping.mainTexture = disabledTexture;
            uvSlider.enabled = false;
        }
        else
        {
            sleeping.mainTexture = enabledTexture;
            uvSlider.enabled = true;
        }

        line.material = sleeping;
    }

    private void LateUpdate()
    {
        if (nodeA != null)
        {
            if (!nodeA.links.Contains(this))
                nodeA.links.Add(this);
            pathScript.path[1].position = nodeA.transform.position;
        }

        if (nodeB != null)
        {
            if (!nodeB.links.Contains(this))
                nodeB.links.Add(this);
            pathScript.path[pathScript.path.Count - 2].position = nodeB.transform.position;
        }


        if (line == null)
            line = GetComponentInChildren<LineRenderer>();

        var points = pathScript.getPositions();
        var spline = new CRSpline(points);
        var pc = 20;
        line.positionCount = pc + 1;
        for (var i = 0; i <= 20; i++)
        {
            var t = 1f / pc * i;
            var value = spline.Interp(t);
            line.SetPosition(i, value);
        }
    }

    /// <summary>
    /// Negative input counts back from the end, so -0.25 becomes 0.75; the clamped fraction is
    /// turned into an arc length and then into a spline parameter by getT.
    /// </summary>
    public Vector3 interp(float i)
    {
        if (i < 0) i = 1 + i;

        i = Mathf.Clamp01(i);
        var points = pathScript.getPositions();
        var spline = new CRSpline(points);

        var a = pathScript.splineLenght * i;
        var t = pathScript.getT(a);


        return spline.Interp(t);
    }
}

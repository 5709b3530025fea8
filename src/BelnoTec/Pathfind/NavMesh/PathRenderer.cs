/*
 * Draws a Path as a red spline line parented to the navmesh transform; destroy removes it.
 */
using UnityEngine;
using BelnoTec.Pathfind.NavMesh;

namespace BelnoTec.Pathfind.NavMesh
{

    public class PathRenderer
    {
        Lines3D line = new Lines3D();

        public PathRenderer(Navmesh navMesh, PathFinder.Path path)
        {
            // The material comes from a shader looked up by name.
            Material lineMaterial = new Material(Shader.Find("JALVAVO/line"));

            System.Collections.Generic.List<Vector3> points = null;

            

            // World-space spline points; a path with no nodes draws nothing.
            var sourcePoints = path.getPoints(true);
            points = sourcePoints != null ? new System.Collections.Generic.List<Vector3>(sourcePoints) : new System.Collections.Generic.List<Vector3>();
            // The spline uses 20 segments per point.
            line.drawSpline(points.ToArray(), points.Count * 20, new Color(1.0f, 0.0f, 0.0f, 1.0f));
            
            line.meshRenderer.material = lineMaterial;
            line.lineGameObject.transform.parent = navMesh.transform;
        }

        public void destroy()
        {
            Object.Destroy(line.lineGameObject);
        }
    }
}

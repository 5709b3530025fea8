/*
 * Draws a navmesh's cell connections as colored line segments for debugging. enable walks every
 * grid cell from minX/minZ to maxX/maxZ, emits one segment per adjacency, and splits the vertices
 * into several Lines3D batches parented under the navmesh. disable and clear destroy those
 * batches. The enabled property routes to these two methods, and the material is created once and
 * reused across later enable calls.
 */
using BelnoTec.Pathfind.NavMesh;
using System.Collections.Generic;
using UnityEngine;

namespace BelnoTec.Pathfind.NavMesh
{
    public class NavMeshRenderer
    {
        Navmesh navMesh;
        bool _enabled = false;
        Material material = null;
        /// <summary>
        /// Each entry owns a line GameObject; clear destroys them all, so this list is the only
        /// record of what enable created.
        /// </summary>
        List<Lines3D> lines = new List<Lines3D>();

        public NavMeshRenderer(Navmesh _navMesh)
        {
            navMesh = _navMesh;
        }

        public bool enabled {
            get {
                return _enabled;
            }
            set {
                if (value)
                    enable();
                else
                    disable();
            }
        }
        /// <summary>
        /// Vertex count at which the current batch is flushed. It is checked before a cell is
        /// processed, so one batch can exceed it by the vertices of one cell (two per adjacency).
        /// </summary>
        const int segmentLimit = 1500;
        public void enable()
        {
            // Nothing is drawn when the cells grid has no columns; previous lines are then left in
            // place and _enabled is unchanged.
            if (navMesh.cells.GetLength(0) == 0)
                return;

            // Re-enabling rebuilds from scratch: the old batches are destroyed first so lines
            // never pile up.
            if (_enabled)
                disable();
            _enabled = true;
            if (material == null)
                material = new Material(Shader.Find("JALVAVO/lineAlwaysTop"));

            Lines3D l = new Lines3D();
            List<Vector3> verts = new List<Vector3>();
            List<Color32> cols = new List<Color32>();
            for (int i = navMesh.minX; i <= navMesh.maxX; i++) {
                for (int j = navMesh.minZ; j <= navMesh.maxZ; j++) {
                    Navmesh.Key k = new Navmesh.Key(i, j);
                    if (verts.Count > segmentLimit) {

                        if (l != null) {
                            l.colors = cols.ToArray();
                            l.drawSingleLines(verts.ToArray());
                            l.meshRenderer.material = material;
                        }
                        lines.Add(l);
                        l = new Lines3D();
                        verts = new List<Vector3>();
                        cols = new List<Color32>();
                    }
                    List<Navmesh.Key> adjacents = navMesh.GetCells(i, j);
                    if (adjacents != null) {
                        foreach (Navmesh.Key adj in adjacents) {
                            verts.Add(navMesh.getPos(adj));
                            // Each adjacency adds a segment from the neighbour to this cell, with
                            // this cell's end lifted 0.02 units so the two directions of a two-way
                            // link don't overlap exactly; one color is added per vertex, in the
                            // same order.
                            verts.Add(navMesh.getPos(k) + Vector3.up * 0.02f);
                            //portal?
                            if (navMesh.portals[adj.x - navMesh.minX, adj.z - navMesh.minZ] != null) {
                                cols.Add(new Color(1.0f, 0f, 0f, 0.4f));
                            } //special ?
                            else if (navMesh.cellTags[adj.x - navMesh.minX, adj.z - navMesh.minZ] != global::Grounds.Empty) {
                                cols.Add(new Color(0f, 1f, 0f, 0.4f));
                            } else {
                                cols.Add(new Color(0.5f, 0.5f, 0.7f, 0.4f));
                            }
                            //portal ?
                            if (navMesh.portals[k.x - navMesh.minX, k.z - navMesh.minZ] != null) {
                                cols.Add(new Color(1.0f, 0f, 0f, 0.4f));
                            }// special?
                            else if (navMesh.cellTags[k.x - navMesh.minX, k.z - navMesh.minZ] != global::Grounds.Empty) {
                                cols.Add(new Color(0f, 1f, 0f, 0.4f));
                            } else {
                                cols.Add(new Color(0.5f, 0.5f, 0.7f, 0.4f));
                            }
                        }
                    }
                }
            }
            //left ones:

            if (l != null) {
                l.colors = cols.ToArray();
                l.drawSingleLines(verts.ToArray());
                if (l.meshRenderer != null) {
                    l.meshRenderer.material = material;
                }
            }
            lines.Add(l);
            // Every batch goes on the splines layer and is parented to the navmesh so it follows
            // its transform.
            foreach (Lines3D lx in lines) {
                lx.lineGameObject.layer = GameOptions.splinesLayer;
                lx.lineGameObject.transform.parent = navMesh.transform;
            }
        }
        public void disable()
        {
            _enabled = false;
            clear();
        }
        public void clear()
        {
            foreach (Lines3D l in lines) {
                UnityEngine.Object.Destroy(l.lineGameObject);
            }
            lines.Clear();
        }
    }
}

/*
 * Runs a best-first grid search over a Navmesh that can be spread across several frames.
 * requestPath checks that both end cells are walkable and puts the start cell in the pending set.
 * Each elaborate call then pops the lowest-weight pending node, moves it to the parsed set, and
 * adds or updates its walkable neighbours. If its time slice runs out, it returns null with the
 * search state kept, so the caller can call it again later. When the end cell is popped or no
 * pending nodes remain, it follows prev links back into a key list, clears the search state and
 * wraps the list in a Path, which turns keys into points and can draw itself or build a
 * PathScript.
 */
using System.Collections.Generic;
using UnityEngine;


namespace BelnoTec.Pathfind.NavMesh
{
    public class PathFinder
    {
        public Navmesh navMesh;
        IPathfindActor actor;
        /// <summary>
        /// Target cell of the current request: nodeWeight measures distance to it, and elaborate
        /// stops when it is popped.
        /// </summary>
        Navmesh.Key endNode;
        /// <summary>
        /// Real time of the last requestPath, used by elaborate for the overall give-up timeout
        /// across calls.
        /// </summary>
        float requestTime;

        /// <summary>
        /// Real-time budget in seconds for one elaborate call; once exceeded, that call returns
        /// null.
        /// </summary>
        public float PATHFINDER_TIMEOUT = 0.001f;
        /// <summary>
        /// Seconds after requestPath after which elaborate returns a Path with no nodes.
        /// </summary>
        public float PATHFINDER_FAIL_TIMEOUT = 1.5f;

        /// <summary>
        /// Pending set held three ways: the list stores the nodes, the sorted list orders them by
        /// PathNodeComparer (its value is the list index at insertion), and the dictionary maps a
        /// cell key to its list index for getNode.
        /// </summary>
        private List<PathNode> pendingNodes = new List<PathNode>();
        private SortedList<PathNode, int> pendingNodesOrder = new SortedList<PathNode, int>(new PathNodeComparer());
        private Dictionary<Navmesh.Key, int> pendingNodesIndex = new Dictionary<Navmesh.Key, int>();

        /// <summary>
        /// Expanded nodes, with a key-to-index map built the same way as for the pending set.
        /// </summary>
        private List<PathNode> parsedNodes = new List<PathNode>();
        private Dictionary<Navmesh.Key, int> parsedNodesIndex = new Dictionary<Navmesh.Key, int>();

        /// <summary>
        /// weight is the priority from nodeWeight, count is the summed step cost from the start,
        /// and prev points back toward the start.
        /// </summary>
        public class PathNode
        {
            public Navmesh.Key key;
            public int weight;
            public int count;
            public PathNode prev;
        }

        public class PathNodeComparer : IComparer<PathNode>
        {
            /// <summary>
            /// Sorts by weight, lowest first. Equal weights with different keys are split by object
            /// hash code, because SortedList.Add throws on a key that compares as 0.
            /// </summary>
            public int Compare(PathNode node1, PathNode node2)
            {
                if(node1.weight < node2.weight)
                {
                    return -1;
                }

                if(node1.weight == node2.weight)
                {
                    if(node1.key == node2.key) {
                        return 0;
                    }
                    else if(node1.GetHashCode() > node2.GetHashCode())
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }

                return 1;
            }
        }

        /// <summary>
        /// Path finder by weight
        /// </summary>
        /// <param name="nmg">Nav mesh map</param>
        public PathFinder(Navmesh nmg, IPathfindActor _actor)
        {
            navMesh = nmg;
            actor = _actor;
        }

        /// <summary>
        /// Determina il peso di un nodo
        /// tenendo conto di se e quanto si avvicina
        /// all'arrivo e se è attraversabile
        /// </summary>
        int nodeWeight(PathNode node)
        {
            // Reaching the end cell gives the lowest possible weight.
            if (node.key == endNode)
            {
                return 0;
            }

            int distX = Mathf.Abs(endNode.x - node.key.x);
            int distZ = Mathf.Abs(endNode.z - node.key.z);

            // Base effort is 200, scaled by the actor's multiplier on tagged ground; (200 -
            // effort) goes into the weight. For example, 0.5 gives effort 100 and adds 100, while
            // 1.5 gives 300 and subtracts 100.
            int effort = 200;

            // The grid is offset by minX/minZ, so the key must lie inside the mesh bounds.
            Grounds materialTag = navMesh.cellTags[node.key.x - navMesh.minX, node.key.z - navMesh.minZ];
            if (materialTag != Grounds.Empty)
            {
                effort = Mathf.RoundToInt(effort * actor.getMaterialWeightMul(materialTag));
            }

            // Example: a cell 3 from the end in x and 4 in z, with 8 entries and no tag, weighs
            // 3+4+0+0 = 7. count is not part of the weight, so ordering depends only on closeness
            // and cell cost.
            int weight = distX + distZ + (8 - navMesh.cells[node.key.x - navMesh.minX, node.key.z - navMesh.minZ].Count) + (200 - effort);

            return weight;
        }


        /// <summary>
        /// Restituisce un nodo trovato
        /// </summary>
        PathNode getNode(Navmesh.Key k)
        {
            int index;

            // Pending nodes are looked up before parsed ones; null means the cell has not been
            // seen in this search.
            if (pendingNodesIndex.TryGetValue(k, out index))
            {
                return pendingNodes[index];
            }
            else if (parsedNodesIndex.TryGetValue(k, out index))
            {
                return parsedNodes[index];
            }

            return null;
        }

        PathNode popPendingNode()
        {
            // Otherwise it removes and returns the first entry of pendingNodesOrder, the smallest
            // by PathNodeComparer.
            if(pendingNodesIndex.Count == 0)
            {
                return null;
            }

            PathNode n = pendingNodesOrder.Keys[0];
            pendingNodesOrder.RemoveAt(0);

            return n;
        }

        void rimuoviDaElaborare(Navmesh.Key key)
        {
            int index;

            // Only the key index is changed, so getNode stops finding the key among pending nodes;
            // the node object stays in pendingNodes.
            if(pendingNodesIndex.TryGetValue(key, out index))
            {
                pendingNodesIndex.Remove(key);
            }

        }

        /// <summary>
        /// Avvia la ricerca del percorso
        /// </summary>
        public bool requestPath(Navmesh.Key _startNode, Navmesh.Key _endNode)
        {
            // endNode is set before the walkability check, so even a rejected request changes it.
            endNode.x = _endNode.x;
            endNode.z = _endNode.z;

            if (!walkableNode(endNode) || !walkableNode(_startNode))
            {
                return false;
            }

            // prev stays null on the start node, and the path rebuild in elaborate stops on it.
            PathNode nodoSorgente = new PathNode();
            nodoSorgente.key.x = _startNode.x;
            nodoSorgente.key.z = _startNode.z;
            nodoSorgente.prev = null;
            nodoSorgente.weight = 0;
            nodoSorgente.count = 0;

            // The index stored in both structures is the node's position in pendingNodes.
            pendingNodesIndex.Add(nodoSorgente.key, pendingNodes.Count);
            pendingNodesOrder.Add(nodoSorgente, pendingNodes.Count);

            pendingNodes.Add(nodoSorgente);

            requestTime = Time.realtimeSinceStartup;

            return true;
        }

        /// <summary>
        /// Esegue la determinazione del percorso
        /// </summary>
        public Path elaborate()
        {
            // Start of this call's time slice, compared with PATHFINDER_TIMEOUT.
            float sTime = Time.realtimeSinceStartup;
        
            PathNode currNode = popPendingNode();
            while (currNode != null)
            {

                // The search ends when the end cell is popped, not when it is first added.
                if (currNode.key == endNode)
                {
                    break;
                }

                // Its weight is recomputed here after the pop, when the node is no longer in
                // pendingNodesOrder.
                currNode.weight = nodeWeight(currNode);

                rimuoviDaElaborare(currNode.key);
                
                parsedNodesIndex.Add(currNode.key, parsedNodes.Count);
                parsedNodes.Add(currNode);


                foreach (Navmesh.Key neighbor in navMesh.getAdjacents(currNode.key))
                {

                    if (!walkableNode(neighbor))
                    {
                        continue;
                    }

                    PathNode node = getNode(neighbor);
                    if (node != null)
                    {
                        // The current node's own predecessor is skipped when updating.
                        if (node != currNode.prev)
                        {
                            int distX = Mathf.Abs(node.key.x - currNode.key.x);
                            int distZ = Mathf.Abs(node.key.z - currNode.key.z);

                            // A step costs the Manhattan distance between the cells, so a diagonal
                            // neighbour costs 2. This applies to parsed nodes as well: their count
                            // and prev change, but they are not queued again.
                            if ((node.count) > (currNode.count + distX + distZ))
                            {
                                node.prev = currNode;
                                node.count = currNode.count + distX + distZ;
                                node.weight = nodeWeight(node);
                            }
                        }
                    }
                    else
                    {
                        node = new PathNode();
                        node.prev = currNode;
                        node.key = neighbor;

                        int distX = Mathf.Abs(node.key.x - currNode.key.x);
                        int distZ = Mathf.Abs(node.key.z - currNode.key.z);

                        node.count = currNode.count + distX + distZ;
                        node.weight = nodeWeight(node);

                        // pendingNodes is cleared when a search finishes, so indices restart on
                        // the next request.
                        pendingNodesIndex.Add(node.key, pendingNodes.Count);
                        pendingNodesOrder.Add(node, pendingNodes.Count);

                        pendingNodes.Add(node);
                    }

                }
                

                // The time checks run after each expansion, so every call expands at least one
                // node; null means call elaborate again.
                if (Time.realtimeSinceStartup - sTime > PATHFINDER_TIMEOUT)
                {
                    return null;
                }
                else if((Time.realtimeSinceStartup - requestTime) > PATHFINDER_FAIL_TIMEOUT)
                {
                    // The give-up timeout is only reached when the time slice has not run out.
                    return new Path(navMesh, new List<Navmesh.Key>());
                }

                currNode = popPendingNode();
            }


            List<Navmesh.Key> retVal = new List<Navmesh.Key>();
            // currNode is null when the pending set ran out without reaching the end, which gives
            // an empty path.
            if (currNode != null)
            {
                // Walks from the end toward the start and stops at the node whose prev is null, so
                // the list runs end-first and leaves out the start cell. For example, S→A→E gives
                // [E, A].
                for (PathNode n = currNode; n.prev != null; n = n.prev)
                {
                    retVal.Add(n.key);
                }
            }

            // Parsed and pending nodes are reset here, ready for the next search.
            parsedNodesIndex.Clear();
            parsedNodes.Clear();
            pendingNodes.Clear();
            pendingNodesIndex.Clear();
            pendingNodesOrder.Clear();


            return new Path(navMesh, retVal);
        }

        /// <summary>
        /// Restituisce la percorribilità di una posizione
        /// </summary>
        public bool walkableNode(Navmesh.Key k)
        {
            // A cell counts as walkable when the mesh returns adjacents for it and its dynamic
            // layer is 0.
            if (navMesh.getAdjacents(k) != null && navMesh.getDynamicLayer(k) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Contiene un percorso
        /// </summary>
        public class Path
        {
            /// <summary>
            /// Cell keys ordered from the end cell back toward the start.
            /// </summary>
            public List<Navmesh.Key> nodes;
            Navmesh navMesh;

            PathRenderer renderer;

            public Path(Navmesh _navMesh, List<Navmesh.Key> _nodes)
            {
                navMesh = _navMesh;
                nodes = _nodes;
            }

            public void show()
            {
                renderer = new PathRenderer(navMesh, this);
            }

            public void hide()
            {
                // Calling hide when nothing is shown does nothing.
                if (renderer == null)
                {
                    return;
                }

                renderer.destroy();
                renderer = null;
            }

            /// <summary>
            /// Costruisce i punti di riferimento per il seguimento
            /// del percorso
            /// </summary>
            /// <returns>Vector3 percorso</returns>
            public Vector3[] getPoints(bool splineMode = false, Space space = Space.World)
            {
                // No nodes means no points; createPathScript and PathRenderer both handle this
                // null.
                if (nodes.Count == 0)
                {
                    return null;
                }

                List<Vector3> points = new List<Vector3>();
                // Reversed so that the points run from the start side to the end.
                for (int i = nodes.Count - 1; i >= 0; i--)
                {
                    points.Add(navMesh.getPos(nodes[i]));
                }

                // Both loops make one pass with groups of three. When a navmesh raycast between a
                // group's first and last points finds no hit, the middle point is dropped;
                // otherwise all three are kept. Leftover points are copied as they are.
                for (int maxPoly = 3; maxPoly <= 3; maxPoly++)
                {
                    bool cDone = true;
                    int cIt = 0;
                    while (cDone && cIt < 1)
                    {
                        cIt++;
                        cDone = false;
                        List<Vector3> n = new List<Vector3>();
                        // Example: 7 points make 2 groups (0-2 and 3-5) and point 6 is left over;
                        // if both raycasts are clear, the result is 0, 2, 3, 5, 6.
                        int nPoly = points.Count / maxPoly;
                        for (int i = 0; i < nPoly; i++)
                        {
                            Navmesh touchedNav = null;
                            if (!navMesh.raycastPoint(points[i * maxPoly], points[(i + 1) * maxPoly - 1], ref touchedNav).HasValue)
                            {
                                cDone = true;
                                n.Add(points[i * maxPoly]);
                                n.Add(points[(i + 1) * maxPoly - 1]);
                            }
                            else
                            {
                                for (int k = i * maxPoly; k < (i + 1) * maxPoly; k++)
                                {
                                    n.Add(points[k]);
                                }
                            }

                        }

                        for (int i = nPoly * maxPoly; i < points.Count; i++)
                        {
                            n.Add(points[i]);
                        }

                        points = new List<Vector3>(n);
                    }
                }

                // Self space turns world points into the navmesh transform's local space.
                if (space == Space.Self)
                {
                    for (int i = 0; i < points.Count; i++)
                    {
                        points[i] = navMesh.transform.InverseTransformPoint(points[i]);
                    }
                }

                if (splineMode)
                {
                    // Spline mode repeats the first and last points as extra end control points.
                    points.Insert(0, points[0]);
                    points.Add(points[points.Count - 1]);
                }

                return points.ToArray();
            }

            public PathScript createPathScript()
            {
                // Local points fit the node objects, which become children of a Path object placed
                // at zero local offset under the navmesh.
                Vector3[] pathVect = getPoints(true, Space.Self);

                GameObject pathGameObject = new GameObject();
                pathGameObject.name = "Path";
                pathGameObject.transform.parent = navMesh.transform;

                pathGameObject.transform.localPosition = Vector3.zero;
                pathGameObject.transform.localRotation = Quaternion.identity;

                PathScript pScript = pathGameObject.AddComponent<PathScript>();
                pScript.path = new List<Transform>();

                // An empty path gives a PathScript with an empty node list.
                foreach (Vector3 v in pathVect ?? new Vector3[0])
                {
                    GameObject node = new GameObject();
                    node.name = "node";
                    node.transform.parent = pathGameObject.transform;
                    node.transform.localPosition = v;
                    node.transform.localRotation = Quaternion.identity;

                    pScript.path.Add(node.transform);
                }

                return pScript;
            }


        }
    }
}

/*
 * Holds a grid-based navigation mesh on a Unity object: each cell stores which of its eight
 * neighbours it links to, and world positions convert to integer keys through the object's
 * transform and cellSize. The arrays cells, cellTags, portals and dynamicLayer are indexed by key
 * minus minX/minZ. A static dictionary and rootNavmesh track started navmeshes; Start registers
 * one or merges a child into the root, and OnDestroy unregisters it. Dynamic objects raise and
 * lower per-cell counters that findNearestKey uses to skip occupied cells, while generate and
 * parsingLoop are hooks that Update drives while generating is set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelnoTec.Pathfind.NavMesh;
using UnityEngine;
namespace BelnoTec.Pathfind.NavMesh
{
    public class Navmesh : MonoBehaviour    {
        //save data loaded.
        public SavedataProperties loadedSavedata = null;
        public LayerMask layers;
        public Vector3 bakePosition;
        /// <summary>
        /// Set by the first started navmesh without a parent and cleared in OnDestroy if it is this
        /// one; GetRootNavMesh and raycastPoint fall back to it.
        /// </summary>
        public static Navmesh rootNavmesh = null;
        private float _cellSize = 1f;
        private float _cellHeight = 1f;

        /// <summary>
        /// Working dictionaries keyed by cell; clear empties them together with the arrays.
        /// </summary>
        protected Dictionary<Key, List<Key>> _cells = new Dictionary<Key, List<Key>>();
        protected Dictionary<Key, List<int>> _cellTags = new Dictionary<Key, List<int>>();
        protected Dictionary<Key, List<uint>> _portals = new Dictionary<Key, List<uint>>();

        /// <summary>
        /// Registry of started navmeshes by byte id, filled in Start; portal lists refer to
        /// navmeshes by these ids.
        /// </summary>
        public static Dictionary<byte, Navmesh> dictionary = new Dictionary<byte, Navmesh>();
        public byte? id = null;

        /// <summary>
        /// Read by Update, which runs parsingLoop while it is true, and by clearDynamicArea.
        /// </summary>
        protected bool generating = false;
        protected float startTime = 0;

        public delegate void OnComplete();
        /// <summary>
        /// Cell array representation of the NavMesh
        /// </summary>
        public Cell[,] cells = null;
        /// <summary>
        /// Tag array representation of the NavMesh
        /// </summary> 
        public Grounds[,] cellTags = null;
        /// <summary>
        /// Portals between NavMeshes
        /// </summary>
        public System.Collections.Generic.List<byte>[,] portals = null;
        /// <summary>
        /// Per-cell count of dynamic objects covering the cell
        /// </summary>
        protected short[,] dynamicLayer = null;
        /// <summary>
        /// Eight link bits per cell: bit i links to the neighbour at (cellConnectionXoffset[i],
        /// cellConnectionZoffset[i]). The key list and count are derived caches and are not
        /// serialized.
        /// </summary>
        [Serializable]
        public class Cell
        {
            public byte data;

            [NonSerialized]
            private List<Key> cache;
            [NonSerialized]
            private int count = -1;

            public Cell()
            {
                count = -1;
            }
            public Cell(byte data)
            {
                count = -1;
                this.data = data;
            }
            [OnDeserialized]
            void OnDeserialized(StreamingContext context)
            {
                count = -1;
            }

            /// <summary>
            /// Counts set bits on first use, e.g. data 0b00000101 gives 2.
            /// </summary>
            public int Count {
                get {
                    if (count < 0) {
                        count = 0;
                        for (int i = 0; i < 8; i++) {
                            if ((data & (1 << i)) != 0)
                                count++;
                        }
                    }
                    return count;
                }
            }

            /// <summary>
            /// Builds neighbour keys from the bits on the first call and keeps them. Later calls
            /// return that same list whatever x and z are passed, so callers must pass this cell's
            /// own coordinates. Example: cell (3,4) with data 0x21 gives (3,3) and (4,3).
            /// </summary>
            public List<Key> GetKeys(int x, int z)
            {
                if (cache == null) {
                    //generate

                    cache = new List<Key>();
                    for (int i = 0; i < 8; i++) {
                        if (((data >> i) & 0x01) != 0) {
                            cache.Add(new Key(x + cellConnectionXoffset[i], z + cellConnectionZoffset[i]));
                        }
                    }
                }
                return cache;
            }
            /// <summary>
            /// Sets the bit whose offset equals key minus (x,z): from (3,4) to (4,3) the offset
            /// (1,-1) matches index 5, setting 0x20. A key that is not an immediate neighbour sets
            /// no bit. The cached list and count are updated only if already built.
            /// </summary>
            public void AddKey(int x, int z, Key key)
            {
                if (cache != null) {
                    cache.Add(key);
                }
                int cx = key.x - x;
                int cz = key.z - z;
                for (int i = 0; i < 8; i++) {
                    if (cellConnectionXoffset[i] == cx && cellConnectionZoffset[i] == cz) {
                        data |= (byte)(1 << i);
                        if (count >= 0)
                            count++;
                        return;
                    }
                }
            }
            /// <summary>
            /// Clears the bit for the neighbour's offset; the cached list and count are adjusted
            /// only if already built.
            /// </summary>
            public void RemoveKey(int x, int z, Key key)
            {
                if (cache != null) {
                    cache.Remove(key);
                }
                int cx = key.x - x;
                int cz = key.z - z;
                for (int i = 0; i < 8; i++) {
                    if (cellConnectionXoffset[i] == cx && cellConnectionZoffset[i] == cz) {
                        data &= (byte)(~(1 << i));
                        if (count >= 0)
                            count--;
                    }
                }
            }
        }
        /// <summary>
        /// Integer grid coordinate; equality compares x and z only.
        /// </summary>
        [Serializable]
        public struct Key
        {
            public Key(int x, int z)
            {
                this.x = x;
                this.z = z;
            }
            public int x;
            public int z;
            public static bool operator ==(Key c1, Key c2)
            {
                return c1.x == c2.x && c1.z == c2.z;
            }
            public static bool operator !=(Key c1, Key c2)
            {
                return c1.x != c2.x || c1.z != c2.z;
            }
            /// <summary>
            /// Returns false rather than throwing when obj is null or not a Key, because the
            /// unboxing cast then fails.
            /// </summary>
            public override bool Equals(object obj)
            {
                try {
                    return this == (Key)obj;
                } catch {
                    return false;
                }
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            public override string ToString()
            {
                return "(" + x + "," + z + ")";
            }
        }
        /// <summary>
        /// Bit layout matching the offset tables: Up is z-1, Down z+1, Left x-1, Right x+1, and the
        /// diagonals combine them.
        /// </summary>
        enum CellConnection
        {
            Up = 1 << 0,
            Down = 1 << 1,
            Left = 1 << 2,
            Right = 1 << 3,
            UpLeft = 1 << 4,
            UpRight = 1 << 5,
            DownLeft = 1 << 6,
            DownRight = 1 << 7
        }
        /// <summary>
        /// Parallel tables indexed by link bit; entry i gives the x and z step for bit i.
        /// </summary>
        private static int[] cellConnectionXoffset = { 0, 0, -1, 1, -1, 1, -1, 1 };
        private static int[] cellConnectionZoffset = { -1, 1, 0, 0, -1, -1, 1, 1 };

        /// <summary>
        /// Entry on the toParse stack. Equality uses only key, so two points on the same cell
        /// compare equal whatever their origin or up/down flags.
        /// </summary>
        [Serializable]
        private struct ParsingPoint
        {
            public Key key; //the point in the navmesh to parse
            public Key origin; //the original point before up/down affect the point
            public bool up;
            public bool down;
            public static bool operator ==(ParsingPoint c1, ParsingPoint c2)
            {
                return c1.key.x == c2.key.x && c1.key.z == c2.key.z;
            }

            public static bool operator !=(ParsingPoint c1, ParsingPoint c2)
            {
                return c1.key.x != c2.key.x || c1.key.z != c2.key.z;
            }

            public override bool Equals(object obj)
            {
                return this == (ParsingPoint)obj;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }
        /// <summary>
        /// Works in local space
        /// </summary>
        public int minX;
        /// <summary>
        /// Grid bounds in keys, inclusive; array index is key minus minX/minZ, and the renderer
        /// loops from min to max inclusive.
        /// </summary>
        public int minZ;
        public int maxX;
        public int maxZ;
        /// <summary>
        /// Objects currently counted in dynamicLayer through fillDynamicArea; they are notified
        /// when generation starts and stops.
        /// </summary>
        private HashSet<DynamicNavmeshObject> dynamicObjects = new HashSet<DynamicNavmeshObject>();
        /// <summary>
        /// Objects deactivated while generation runs and reactivated afterwards.
        /// </summary>
        private List<GameObject> disappearingObjects = new List<GameObject>();
        Key start;
        Key end;
        Stack<ParsingPoint> toParse = new Stack<ParsingPoint>();
        public NavMeshRenderer meshRenderer = null;

        /// <summary>
        /// Adds at most once; a duplicate registration is ignored.
        /// </summary>
        public void RegisterDisappearingObject(GameObject obj)
        {
            if (!disappearingObjects.Contains(obj)) {
                disappearingObjects.Add(obj);
            }
        }

        public void RemoveDisappearingObject(GameObject obj)
        {
            if (disappearingObjects.Contains(obj)) {
                disappearingObjects.Remove(obj);
            }
        }

        public void GenerateStartEvent()
        {
            // The set is copied first so handlers can call fillDynamicArea or clearDynamicArea,
            // which change the set, without invalidating the enumeration.
            DynamicNavmeshObject[] dynArr = new DynamicNavmeshObject[dynamicObjects.Count];
            dynamicObjects.CopyTo(dynArr);
            foreach (DynamicNavmeshObject obja in dynArr) {
                obja.OnNavmeshGenerateStart();
            }
            // These stay inactive until GenerateStopEvent reactivates them, so the two calls must
            // be paired.
            foreach (GameObject niceObj in disappearingObjects) {
                niceObj.SetActive(false);
            }
        }

        public void GenerateStopEvent()
        {
            DynamicNavmeshObject[] dynArr = new DynamicNavmeshObject[dynamicObjects.Count];
            dynamicObjects.CopyTo(dynArr);
            foreach (DynamicNavmeshObject obja in dynArr) {
                obja.OnNavmeshGenerateStop();
            }
            foreach (GameObject niceObj in disappearingObjects) {
                niceObj.SetActive(true);
            }
        }
        /// <summary>
        /// Setting either size wipes all cell data through clear, because existing keys no longer
        /// map to the same positions.
        /// </summary>
        public float cellSize {
            get {
                return _cellSize;
            }
            set {
                _cellSize = value;
                clear();
            }
        }
        public float cellHeight {
            get {
                return _cellHeight;
            }
            set {
                _cellHeight = value;
                clear();
            }
        }
        /// <summary>
        /// Unlike the property setters this does not call clear, so it does not depend on
        /// meshRenderer existing yet.
        /// </summary>
        public void init(float cellSize, float cellHeight)
        {
            this._cellSize = cellSize;
            this._cellHeight = cellHeight;

        }
        /// <summary>
        /// Hook for merge/copy childs
        /// </summary>
        public virtual void onSave()
        {

        }
        /// <summary>
        /// The renderer is created here; clear and Start use it, so both require Awake to have run.
        /// </summary>
        public void Awake()
        {
            meshRenderer = new NavMeshRenderer(this);
        }
        public virtual void merge(Navmesh other)
        {
            Debug.LogError("NOT IMPLEMENTED");
        }
        /// <summary>
        /// Returns null when the grid is missing or the slot is empty. Indices are not
        /// range-checked, so x and z must lie within minX..maxX and minZ..maxZ.
        /// </summary>
        public List<Key> GetCells(int x, int z)
        {
            if (cells == null)
                return null;
            if (cells[x - minX, z - minZ] == null)
                return null;
            return cells[x - minX, z - minZ].GetKeys(x, z);
        }
        /// <summary>
        /// Links are only added to cells that already exist; an empty slot stays empty.
        /// </summary>
        public void AddCells(int x, int z, Key key)
        {
            if (cells[x - minX, z - minZ] == null)
                return;
            cells[x - minX, z - minZ].AddKey(x, z, key);
        }
        public void RemoveCells(int x, int z, Key key)
        {
            if (cells[x - minX, z - minZ] == null)
                return;
            cells[x - minX, z - minZ].RemoveKey(x, z, key);
        }
        /// <summary>
        /// Find the nearest key within a box of cells around pos. backupPos is checked when pos itself has no cell.
        /// </summary>
        /// <param name="pos">where to search</param>
        /// <param name="range3D">half size of the search box, in cells</param>
        /// <param name="nearestFoundRange">Output. the squared distance of key from pos</param>
        /// <param name="pathFinder">to verify the destination is walkable by the agent, not mandatory</param>
        /// <param name="backupPos">alternative position checked before searching the box</param>
        /// <returns></returns>
        public virtual Key findNearestKey(Vector3 pos, int[] range3D, out float nearestFoundRange, PathFinder pathFinder = null, Vector3? backupPos = null)
        {
            // Search order: the cell at pos, then backupPos, then every point of a box of
            // (2*range3D[0]+1) by (2*range3D[2]+1) cellSize steps around pos; range3D[1] is not
            // read. Example: {2,0,1} probes 5 by 3 = 15 points. 2147483648 marks that nothing has
            // been found yet.
            nearestFoundRange = 2147483648;
            Key pPos = getKey(pos);

            if (GetCells(pPos.x, pPos.z) != null) {
                nearestFoundRange = 0;
                return pPos;
            } else if (backupPos != null) {
                Key backupPPos = getKey((Vector3)backupPos);
                if (GetCells(backupPPos.x, backupPPos.z) != null) {
                    nearestFoundRange = 0;
                    return backupPPos;
                }
            }
            Key? retKey = null;
            for (int i = 0; i <= range3D[0] * 2; i++) {
                for (int j = 0; j <= range3D[2] * 2; j++) {
                    int x = i - range3D[0];
                    int z = j - range3D[2];
                    // Offsets are added along world axes and then converted by getKey, so on a
                    // rotated navmesh the probes need not follow cell rows.
                    Vector3 posInGrid = pos + new Vector3(cellSize * x, 0, cellSize * z);
                    Key pKey = getKey(posInGrid);
                    List<Key> keys = GetCells(pKey.x, pKey.z);
                    // Cells with a nonzero dynamic counter are skipped; dynamicLayer must already
                    // exist and every probe must fall inside the grid.
                    short layer = dynamicLayer[pKey.x - minX, pKey.z - minZ];
                    if (keys != null && layer == 0) {
                        float distance = (posInGrid - pos).sqrMagnitude;
                        // The closest probe by squared world distance wins; a given pathFinder
                        // must also accept the key.
                        if (distance < nearestFoundRange) {
                            if (pathFinder == null || pathFinder.walkableNode(pKey)) {
                                nearestFoundRange = distance;
                                retKey = pKey;
                            }
                        }
                    }
                }
            }
            if (retKey != null)
                return (Key)retKey;
            // The fallback returns pos's own key even though it has no cell and leaves
            // nearestFoundRange at its initial value, which is how callers can tell this case
            // apart.
            Debug.LogWarning("no key found at pos: " + pos.ToString());
            return getKey(pos);
        }
        /// <summary>
        /// Local space
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Key getKey(Vector3 pos)
        {
            // Converts a world point into the navmesh's local frame, then rounds to the nearest
            // cell: with cellSize 0.5, local x 1.3 becomes 2.6 and key x 3. Height is ignored.
            pos = transform.InverseTransformPoint(pos);
            Key ret;
            ret.x = Mathf.RoundToInt(pos.x / cellSize);
            ret.z = Mathf.RoundToInt(pos.z / cellSize);
            return ret;
        }
        /// <summary>
        /// World space
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Key getBakeKey(Vector3 pos)
        {
            // Only the bakePosition offset is removed, not the transform's rotation or scale:
            // cellSize 1, bakePosition (10,0,0) and pos (12.4,0,0) give x 2.
            pos -= bakePosition;
            Key ret;
            ret.x = Mathf.RoundToInt(pos.x / cellSize);
            ret.z = Mathf.RoundToInt(pos.z / cellSize);
            return ret;
        }
        /// <summary>
        /// Local space
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Vector3 getPos(int x, int z)
        {
            // Inverse of getKey: the cell centre at local height 0, returned in world space
            // through the transform. Key (3,0) with cellSize 0.5 is local (1.5,0,0).
            Vector3 ret;
            ret = new Vector3();
            ret.x = x * cellSize;
            ret.z = z * cellSize;
            return transform.TransformPoint(ret);
        }
        /// <summary>
        /// World space
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public Vector3 getBakePos(int x, int z)
        {
            // Inverse of getBakeKey, adding bakePosition back.
            Vector3 ret;
            ret = new Vector3();
            ret.x = x * cellSize;
            ret.z = z * cellSize;
            return ret + bakePosition;
        }
        public virtual Vector3 getPos(Key k)
        {
            return getPos(k.x, k.z);
        }
        public virtual Vector3 getBakePos(Key k)
        {
            return getBakePos(k.x, k.z);
        }
        public List<Key> getAdjacents(Key k)
        {
            List<Key> c = GetCells(k.x, k.z);
            return c;
        }
        /// <summary>
        /// Number of dynamic objects currently covering the cell.
        /// </summary>
        public short getDynamicLayer(Key k)
        {
            return dynamicLayer[k.x - minX, k.z - minZ];
        }
        /// <summary>
        /// Drops the cell arrays, the working collections and the renderer's lines; dynamicLayer,
        /// the bounds and the registries are kept.
        /// </summary>
        public void clear()
        {
            cells = null;
            cellTags = null;
            portals = null;
            _cells.Clear();
            _cellTags.Clear();
            toParse.Clear();
            _portals.Clear();
            meshRenderer.clear();
        }

        public virtual void generate()
        {

        }
        /// <summary>
        /// Records destination's id in the cell's portal list, creating the list on first use; an
        /// id already present is not added again. destination must have an id.
        /// </summary>
        private void addPortal(Key k, Navmesh destination)
        {
            List<byte> l = portals[k.x - minX, k.z - minZ];
            if (l != null) {
                if (!l.Contains(destination.id.Value)) {
                    l.Add(destination.id.Value);
                }
            } else {
                List<byte> nl = new List<byte>();
                nl.Add(destination.id.Value);
                portals[k.x - minX, k.z - minZ] = nl;
            }
        }
        /// <summary>
        /// Walks from obj up through its parents and, at each level, returns the first Navmesh on a
        /// direct child (not on that transform itself); with no obj or no match it returns
        /// rootNavmesh.
        /// </summary>
        public static Navmesh GetRootNavMesh(Transform obj = null)
        {
            for (Transform t = obj; t != null; t = t.parent) {
                foreach (Transform child in t) {
                    Navmesh n = child.GetComponent<Navmesh>();
                    if (n != null) {
                        return n;
                    }
                }
            }
            return rootNavmesh;
        }
        /// <summary>
        /// Sphere-casts with radius 0.2 from origin toward destination, limited to their distance
        /// and the layers mask. A hit inside this object's parent hierarchy that belongs to this
        /// navmesh or to none returns the hit point. A hit owned by another navmesh returns null
        /// and reports that navmesh in unmanaged, falling back to rootNavmesh for unowned hits
        /// outside the hierarchy. No hit returns null with unmanaged null.
        /// </summary>
        public virtual Vector3? raycastPoint(Vector3 origin, Vector3 destination, ref Navmesh unmanaged)
        {
            unmanaged = null;
            Vector3 dir = destination - origin;
            Ray ray = new Ray(origin, dir.normalized);
            RaycastHit rayout;
            if (Physics.SphereCast(ray, 0.2f, out rayout, dir.magnitude, (int)layers)) {
                Navmesh n = GetRootNavMesh(rayout.transform);
                if (transform.parent == null || rayout.transform.IsChildOf(transform.parent)) {
                    if (n == null || n == this) {
                        return rayout.point;
                    } else if (n != null) {
                        unmanaged = n;
                    } else if (rootNavmesh != null) {
                        unmanaged = rootNavmesh;
                    }
                    return null;
                } else {
                    if (n != null) {
                        unmanaged = n;
                    } else if (rootNavmesh != null) {
                        unmanaged = rootNavmesh;
                    }
                    return null;
                }

            }
            return null;
        }
        /// <summary>
        /// Lowest byte id not yet in the registry, counting up from 0.
        /// </summary>
        private byte getFreeId()
        {
            byte b = 0;
            while (true) {
                if (!dictionary.ContainsKey(b))
                    return b;
                b++;
            }
        }

        public void OnMarker()
        {
            // Destroys only this component; OnDestroy then unregisters it.
            Destroy(this);
        }
        private bool started = false;
        public void Start()
        {
            // started stops a second call from registering twice.
            if (started) {
                return;
            }
            started = true;
            // A parentless navmesh becomes the root unless one exists; in that case an error is
            // logged, but it still registers below.
            if (this.transform.parent == null) {
                if (rootNavmesh != null) {
                    Debug.LogError("Root navmesh alredy present, please parent this navmesh");
                } else {
                    rootNavmesh = this;
                }
            } else {
                // A parented navmesh merges into an existing root and returns without getting an
                // id or a registry entry; with no root it registers as usual.
                if (rootNavmesh != null) {
                    rootNavmesh.merge(this);
                    return;
                }
            }
            //if this is the edit screen
            if (EditorGui.singletonExists) {
                //weird ordering fix
                meshRenderer.enabled = true;
            }
            if (id == null)
                id = getFreeId();
            // Dictionary.Add throws if a preassigned id is already taken.
            dictionary.Add(id.Value, this);
        }
        public void OnDestroy()
        {
            // Removes the registry entry and clears the root reference if this navmesh held it.
            if (id != null)
                dictionary.Remove(id.Value);
            if (this == rootNavmesh) {
                rootNavmesh = null;
            }
        }
        protected virtual void parsingLoop()
        {

        }

        /// <summary>
        /// parsingLoop runs once per frame for as long as generating is set.
        /// </summary>
        public void Update()
        {
            if (generating) {
                parsingLoop();
            }
        }
        /// <summary>
        /// To call when the dynamic object is deactivated or destroyed. WARNING: This function must be called only when the dynamic object is still in the scene and CreateDynamicObject and params are the same as before
        /// </summary>
        public bool clearDynamicArea(DynamicNavmeshObject dynamicObject, Vector3 pos, Quaternion rot, Vector3 size)
        {
            // Outside the editor the counter grid is never created here, so both area methods
            // return false until it exists; in the editor it is sized like cells.
            if (dynamicLayer == null) {
                if (EditorGui.singletonExists)
                    dynamicLayer = new short[cells.GetLength(0), cells.GetLength(1)];
                else
                    return false;
            }

            // During generation the object stays in the set so GenerateStopEvent still notifies
            // it.
            if (!generating) {
                dynamicObjects.Remove(dynamicObject);
            }

            float halfCellSize = cellSize * 0.5f;
            float halfAgentSize = cellHeight * 0.5f;
            Vector3 halfSize = size * 0.5f;
            // Samples the footprint at half-cell spacing, centred on pos and rotated by rot, and
            // decrements each sample's cell, clamping at zero. Several samples can land on one
            // cell, so counts cancel exactly only when the arguments match the earlier
            // fillDynamicArea call. Example: size.x 2 with cellSize 1 gives i = 0, 0.5, 1, 1.5, 2.
            for (float i = 0; i <= size.x; i += halfCellSize) {
                for (float k = 0; k <= size.z; k += halfCellSize) {
                    // Size y is not used; size.z is placed on the local z axis before rotation.
                    Vector3 currentPos = pos + rot * (new Vector3(i, 0, k) - halfSize);
                    Key key = getKey(currentPos);
                    // Samples outside the grid are ignored.
                    if (key.x - minX >= 0
                        && key.x - minX < dynamicLayer.GetLength(0)
                        && key.z - minZ >= 0
                        && key.z - minZ < dynamicLayer.GetLength(1)) {
                        dynamicLayer[key.x - minX, key.z - minZ]--;
                        if (dynamicLayer[key.x - minX, key.z - minZ] < 0) {
                            dynamicLayer[key.x - minX, key.z - minZ] = 0;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// To call when the dynamic object is activated or start. WARNING: This function must be called only when the dynamic object is still in the scene and ClearDynamicArea and params are the same as after
        /// </summary>
        public bool fillDynamicArea(DynamicNavmeshObject dynamicObject, Vector3 pos, Quaternion rot, Vector3 size)
        {
            if (dynamicLayer == null) {
                if (EditorGui.singletonExists)
                    dynamicLayer = new short[cells.GetLength(0), cells.GetLength(1)];
                else
                    return false;
            }
            //fill data
            if (!dynamicObjects.Contains(dynamicObject)) {
                dynamicObjects.Add(dynamicObject);
            }
            float halfCellSize = cellSize * 0.5f;
            float halfAgentSize = cellHeight * 0.5f;

            Vector3 halfSize = size * 0.5f;
            // Same sampling as clearDynamicArea, incrementing instead of decrementing.
            for (float i = 0; i <= size.x; i += halfCellSize) {
                for (float k = 0; k <= size.z; k += halfCellSize) {
                    Vector3 currentPos = pos + rot * (new Vector3(i, 0, k) - halfSize);
                    Key key = getKey(currentPos);
                    if (key.x - minX >= 0
                        && key.x - minX < dynamicLayer.GetLength(0)
                        && key.z - minZ >= 0
                        && key.z - minZ < dynamicLayer.GetLength(1)) {
                        dynamicLayer[key.x - minX, key.z - minZ]++;
                    }
                }
            }
            return true;
        }
        public virtual void OnLoadComplete(OnComplete onComplete = null)
        {
        }
    }
}

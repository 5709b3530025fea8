/*
 * Samples the level into cells spaced gridSpacing apart on X and Z and classifies each cell with
 * downward raycasts against the ground, liquid and elevator masks: walkable, empty,
 * elevator-driven variable ground, or deep or shallow liquid. Generate packs one extent into a
 * Savedata, which GetData turns into bytes and the byte-array constructor rebuilds. Chunks given
 * to PushSavedata are merged by Load into the static gridPoints array, whose cells all point into
 * the shared referenceGridPoints table. queryGrid reads that grid per position, while
 * directPositionCheck raycasts on demand without it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using UnityEngine;



/// <summary>
/// Samples the level on a regular grid and stores for every grid point a reference to a ground type and a shallow flag.
/// The result can be saved as binary data and loaded back into one grid.
/// </summary>
public partial class SpatialPartitioner:MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake; Self, and through it the layer masks read by directPositionCheck, can
	/// only be used after that.
	/// </summary>
	private static SpatialPartitioner _self;
	public static SpatialPartitioner Self {
		get {
			return _self;
		}
	}

	public delegate void OnPartitionngFinished();
	/// <summary>
	/// Raised once at the end of Load and then cleared, so listeners must subscribe again before
	/// any later Load.
	/// </summary>
	public static event OnPartitionngFinished onPartitioningFinished;

	[Header ("Settings")]
	public LayerMask groundLayerMask;
	public LayerMask liquidLayerMask;
	public LayerMask elevatorLayerMask;

	public bool showPartitioning;
	public bool showHeightMap;

	[Header ("DbgColors")]
	[Space (10f)]
	public Color defaultCol;
	public Color liquidCol;
	public Color shallowLiquidCol;

	Stack<Savedata> loadedSavedata = new Stack<Savedata> ();

	public static bool status { get; private set; }

	public const float gridSpacing = 0.2f;
	private const float gridBleed = 4.5f;
    private const float gridTileDeSync = 0f;
	/// <summary>
	/// A liquid surface at most 0.3 units above the floor is marked shallow, a higher one deep, and
	/// one at or below the floor makes the cell shallow walkable ground.
	/// </summary>
	private const float shallowLiquidMaxDepth = 0.3f;
	private const float stillNotLiquidMaxDepth = 0.15f;
    /// <summary>
    /// Lookup table indexed as [ground row, shallow bit]; the array reference is readonly, but its
    /// GridPoint objects are shared by every cell that points at them, so editing one edits all of
    /// those cells.
    /// </summary>
    public static readonly GridPoint[,] referenceGridPoints;
    /// <summary>
    /// Null until Load runs and again after clearGrid; every cell is a reference into
    /// referenceGridPoints, never a private copy.
    /// </summary>
    public static GridPoint[,] gridPoints;
	public static Vector3 gridOrigin;

	int skipValue = 4;


	#region land, liquid, dirt
	private static RaycastHit[] hits;


	public static bool isLiquid(Grounds ground) {
		return !((ground == Grounds.Walkable) 
			|| (ground == Grounds.Empty) 
			|| (ground == Grounds.Variable));
	}

	/// <summary>
	/// Shallow walkable ground is black, empty ground transparent and variable ground white,
	/// liquids use the shallow or deep colour, and respawnBlocked overrides all of these with
	/// magenta.
	/// </summary>
	public Color getGroundColor(GridPoint gp) {
		Color c = Color.white;
		if (gp.ground == Grounds.Walkable){
			if (gp.isShallow){
				c = Color.black;
			}
			else {
				c = defaultCol;
			}
		}
		else if (gp.ground == Grounds.Empty){
			c = Color.clear;
		}
		else if (gp.ground == Grounds.Variable){
			c = Color.white;
		}
		else {
			if (gp.isShallow){
				c = shallowLiquidCol;
			}
			else {
				c = liquidCol;
			}
		}

		if (gp.respawnBlocked){
			c = Color.magenta;
		}

		return c;
	}

	/// <summary>
	/// Fills every cell by casting straight down from above the chunk origin. The liquid cast comes
	/// first and decides the cell when its collider yields tile info; otherwise a ground hit gives
	/// Walkable and no hit gives Empty. Each value written is a row and column of
	/// referenceGridPoints.
	/// </summary>
	void PopulateSavedata(Savedata savedata){
		//get start and finish
		float rayStart = -10f;
		float rayEnd = 10f;
		// With start -10 and end 10 the ray is 30 units long and begins 15 units above the origin
		// height, so it reaches 15 units below it.
		float rayLength = rayEnd - rayStart + 10f;
		float rayMiddle = rayLength * 0.5f;

		int width = savedata.width;
		int height = savedata.height;



		for (int x = 0; x < width; x++){

            bool isFirstHit = true;
            
            for (int y = 0; y < height; y++){

				//make origin
				Vector3 rayOrigin = savedata.origin 
					+ Vector3.right * x * gridSpacing 
					+ Vector3.forward * y * gridSpacing 
                    + Vector3.up * rayMiddle;

                // Default value, so a liquid hit whose collider, or whose floor collider, yields
                // no tile info leaves the cell Walkable and not shallow.
                savedata.Set(x, y, (int)Grounds.Walkable, 0);

                #region liquids and movable grounds
				RaycastHit rch;
				if (Physics.Raycast (rayOrigin, -Vector3.up, out rch, rayLength, liquidLayerMask.value, QueryTriggerInteraction.Collide)) {
                    //check the type and the depth of the collider
                    if (isFirstHit) {
                        isFirstHit = false;
                    }
                    TileMap3dManager.TileInfo ti;


                    if (TileMap3dManager.GetTileInfoFromCollider(rch.collider, out ti)) {
                        TilesMaterialManager.registerMaterial(ti.groundType);


                        //go down and search if you find an elevator beneath the liquid(or at least the variable ground)in the area
                        RaycastHit rchElev;
                        // A VariableFloor-tagged elevator collider anywhere under the ray
                        // overrides the liquid and marks the cell Variable.
                        if (Physics.Raycast(rayOrigin, -Vector3.up, out rchElev, rayLength, elevatorLayerMask.value, QueryTriggerInteraction.Ignore)
                            && rchElev.collider.CompareTag("VariableFloor")) {
                            savedata.Set(x, y, (int)Grounds.Variable, 0);
                        }
                        else {
                            float heightOfHit = rch.point.y;

                            RaycastHit rchLand;
                            if (Physics.Raycast(rayOrigin, -Vector3.up, out rchLand, rayLength, groundLayerMask.value, QueryTriggerInteraction.Ignore)) {
                                TileMap3dManager.TileInfo tiLand;
                                if (TileMap3dManager.GetTileInfoFromCollider(rchLand.collider, out tiLand)) {

                                    float heightOfUnLiquidifyHit = rchLand.point.y;

                                    // Depth is the liquid height minus the floor height: a surface
                                    // at 1.2 over a floor at 1.0 gives 0.2, which is shallow
                                    // liquid, while 0.5 would be deep and -0.1 shallow walkable.
                                    float yDiffAbs = heightOfHit - heightOfUnLiquidifyHit;
                                    if (yDiffAbs <= 0f) { //liquid is NOT seen
                                        savedata.Set(x, y, (int)Grounds.Walkable, 1);
                                    }
                                    else if (yDiffAbs > shallowLiquidMaxDepth) { //liquid uses deep display
                                        savedata.Set(x, y, (int)ti.groundType, 0);
                                    }
                                    else { //liquid uses shallow display
                                        savedata.Set(x, y, (int)ti.groundType, 1);
                                        continue;
                                    }
                                }
                            }
                            else {
                                //noHeightLand
                                savedata.Set(x, y, (int)ti.groundType, 0);
                                continue;
                            }
                        }
                    }
                }
				else if(Physics.Raycast(rayOrigin, -Vector3.up, out rch, rayLength, groundLayerMask.value, QueryTriggerInteraction.Ignore)) {
					savedata.Set(x, y, (int)Grounds.Walkable, 0);
				}
				else {
                    savedata.Set(x, y, (int)Grounds.Empty, 0);

                    //no ray, no mask, nothing to see here
                    if (isFirstHit) {
                        // Only while isFirstHit is set, the next skipValue cells, clamped to the
                        // column height, are written Empty and y jumps past them: with y = 10 and
                        // skipValue 4, cells 11 to 14 are set and the next cast is at y = 15.
                        for (int s = 1; s <= skipValue && y + s < height; s++) {
                            savedata.Set(x, y + s,(int)Grounds.Empty, 0);
                        }
                        y += skipValue;
                    }
                    else {
                        isFirstHit = true;
                        continue;
                    }
				}
                #endregion
            }
        }
	}
	#endregion


	void Awake(){
		_self = this;
	}

	public void PushSavedata(Savedata savedata) {
		loadedSavedata.Push (savedata);
	}

	/// <summary>
	/// Allocates a fresh grid over the whole extent and copies every pushed chunk into it at the
	/// cell offset of that chunk's origin. Afterwards the stack is empty, the finish event has
	/// fired and status is true.
	/// </summary>
	public void Load(){
		//recalculate the whole area bounds
        Vector2Int outsized;
        Vector3 origin;
		CalculateGridExtents(out origin, out outsized);
		gridPoints = new GridPoint[outsized.x,outsized.y];
        gridOrigin = origin;

        foreach (Savedata save in loadedSavedata){
            // Offset in whole cells, rounded to the nearest: a chunk at x = 3.0 with grid origin x
            // = 1.0 starts at cell (3.0 - 1.0) / 0.2 = 10.
            int xOffset = Mathf.RoundToInt((save.originX - gridOrigin.x) / gridSpacing);
			int yOffset = Mathf.RoundToInt((save.originZ - gridOrigin.z) / gridSpacing);
            int width = save.width;
			int height = save.height;

			for (int x = 0; x < width; x++){
                int finalX = x + xOffset;
                for (int y = 0; y < height; y++) {
                    int refX;
                    int refY;
                    save.Get(x, y, out refX, out refY);

					// A Stack enumerates from the newest chunk to the oldest, so where chunks
					// overlap the first-pushed one is written last and wins; each chunk must fit
					// inside the computed extents, or the array index throws.
					gridPoints[finalX,y + yOffset] = referenceGridPoints[refX,refY];
				}
			}
		}
        loadedSavedata.Clear();
		if (onPartitioningFinished != null) {
            onPartitioningFinished();
            onPartitioningFinished = null;
		}
		status = true;
	}

    public Savedata Generate() {
        Vector2Int outsized;
        Vector3 origin;
        CalculateGridExtents (out origin, out outsized);

        Savedata sd = new Savedata(origin, outsized.x, outsized.y);
        PopulateSavedata(sd);
        
        return sd;
    }

    #region >>>>> Direct Access <<<<<
    /// <summary>
    /// Applies the sampler's depth rules to one position, casting from 1 unit above pos over 2
    /// units, so only surfaces within 1 unit of pos count. There is no elevator check, and a miss
    /// or missing tile info returns walkable, not shallow.
    /// </summary>
    public static GridPoint directPositionCheck(Vector3 pos) {
        pos += Vector3.up * 1f;
        RaycastHit rayResLiquid, rayResFloor;
        if (Physics.Raycast(pos, -Vector3.up, out rayResLiquid, 2f, Self.liquidLayerMask.value, QueryTriggerInteraction.Collide)) {
            TileMap3dManager.TileInfo tiLiq;
            if (TileMap3dManager.GetTileInfoFromCollider(rayResLiquid.collider, out tiLiq)) { 
                float heightOfHit = rayResLiquid.point.y;
                //check floor
                if (Physics.Raycast(pos, -Vector3.up, out rayResFloor, 2f, Self.groundLayerMask.value, QueryTriggerInteraction.Ignore)) {
                    TileMap3dManager.TileInfo tiFloor;
                    if (TileMap3dManager.GetTileInfoFromCollider(rayResFloor.collider, out tiFloor)) {
                        //check depth
                        float heightOfHitFloor = rayResFloor.point.y;

                        float yDiff = heightOfHit - heightOfHitFloor;

                        if (yDiff <= 0f) {
                            return referenceGridPoints[(int)Grounds.Walkable, 1];
                        }
                        if (yDiff > shallowLiquidMaxDepth) {
                            return referenceGridPoints[(int)tiLiq.groundType, 0];
                        } else {
                            return referenceGridPoints[(int)tiLiq.groundType, 1];
                        }
                    }
                } else {
                    return referenceGridPoints[(int)tiLiq.groundType, 0];
                }
            }
        }
        return referenceGridPoints[(int)Grounds.Walkable, 0];
    }
    #endregion

    #region >>>>>>>>>>>>>>> Public Access <<<<<<<<<<<<<<<<<
    /// <summary>
    /// Converts a world X/Z position to the nearest cell without bounds checks, writing into the
    /// first two elements of gridIndex: X 1.25 with origin X 1.0 gives 0.25 / 0.2 = 1.25, which
    /// rounds to 1.
    /// </summary>
    public static void queryGridIndex(float positionX,
                                      float positionZ,
                                      ref int[] gridIndex) {
		int x = Mathf.RoundToInt((positionX - gridOrigin.x)/gridSpacing);
        int z = Mathf.RoundToInt((positionZ - gridOrigin.z)/gridSpacing);
        gridIndex[0] = x;
        gridIndex[1] = z;
    }

    /// <summary>
    /// Same rounding as queryGridIndex; a position outside the grid, or any query before Load, gets
    /// the shared walkable non-shallow entry instead of null.
    /// </summary>
    public static GridPoint queryGrid(float positionX, float positionZ){
        int x = Mathf.RoundToInt((positionX - gridOrigin.x) / gridSpacing);
        int z = Mathf.RoundToInt((positionZ - gridOrigin.z) / gridSpacing);
        if (gridPoints == null || x < 0 || z < 0 || x >= gridPoints.GetLength (0) || z >= gridPoints.GetLength (1)) {
            return referenceGridPoints[(int)Grounds.Walkable, 0];
		}
		return gridPoints [x, z];
	}

	public static void clearGrid() {
		gridPoints = null;
		status = false;
	}
    #endregion

    #region generating & populating a gridpoint matrix
    /// <summary>
    /// Builds the shared table once. Rows are Grounds values cast to int and columns the shallow
    /// bit, so every row index stored in a Savedata must be below 10 to fall inside this table.
    /// </summary>
    static SpatialPartitioner() {
        GridPoint[,] points = new GridPoint[10, 2];
        points[(int)Grounds.Walkable,     0] = new GridPoint { ground = Grounds.Walkable,  isShallow = false };
        points[(int)Grounds.Walkable,     1] = new GridPoint { ground = Grounds.Walkable,  isShallow = true  };
        points[(int)Grounds.Water,        0] = new GridPoint { ground = Grounds.Water,     isShallow = false };
        points[(int)Grounds.Water,        1] = new GridPoint { ground = Grounds.Water,     isShallow = true  };
        points[(int)Grounds.Lava,         0] = new GridPoint { ground = Grounds.Lava,      isShallow = false };
        points[(int)Grounds.Lava,         1] = new GridPoint { ground = Grounds.Lava,      isShallow = true  };
        points[(int)Grounds.Mud,          0] = new GridPoint { ground = Grounds.Mud,       isShallow = false };
        points[(int)Grounds.Mud,          1] = new GridPoint { ground = Grounds.Mud,       isShallow = true  };
        points[(int)Grounds.Poison,       0] = new GridPoint { ground = Grounds.Poison,    isShallow = false };
        points[(int)Grounds.Poison,       1] = new GridPoint { ground = Grounds.Poison,    isShallow = true  };
        points[(int)Grounds.Caramel,      0] = new GridPoint { ground = Grounds.Caramel,   isShallow = false };
        points[(int)Grounds.Caramel,      1] = new GridPoint { ground = Grounds.Caramel,   isShallow = true  };
        points[(int)Grounds.Energon,      0] = new GridPoint { ground = Grounds.Energon,   isShallow = false };
        points[(int)Grounds.Energon,      1] = new GridPoint { ground = Grounds.Energon,   isShallow = true  };
        points[(int)Grounds.Variable,     0] = new GridPoint { ground = Grounds.Variable,  isShallow = false };
        points[(int)Grounds.Variable,     1] = new GridPoint { ground = Grounds.Variable,  isShallow = true  };
        // Row 8 is addressed by number rather than by a Grounds value and holds the
        // respawn-blocked entries: walkable in column 0, variable in column 1.
        points[8,                         0] = new GridPoint { ground = Grounds.Walkable,  respawnBlocked = true };
        points[8,                         1] = new GridPoint { ground = Grounds.Variable,  respawnBlocked = true };
        points[(int)Grounds.Empty,        0] = new GridPoint { ground = Grounds.Empty };
        points[(int)Grounds.Empty,        1] = new GridPoint { ground = Grounds.Empty };
        referenceGridPoints = points;


		hits = new RaycastHit[10];

	}

	public class GridPoint {
		public Grounds ground;
		public bool isShallow;
		public bool respawnBlocked;
	}

    /// <summary>
    /// Packed chunk: origin and cell counts, plus for each cell a 4-bit row and a 1-bit column of
    /// referenceGridPoints, in row-major order with cell index y * width + x.
    /// </summary>
    [Serializable]
	public class Savedata {
		public float originX = 0f;
		public float originY = 0f;
		public float originZ = 0f;
		public int width = 0;
		public int height = 0;


        public byte[] refPointX;
        public byte[] refPointY;

        public Savedata() { }

        /// <summary>
        /// Rebuilds a chunk from GetData bytes through BinaryFormatter, shifting the stored origin
        /// by offset; the packed arrays are taken over from the deserialized object.
        /// </summary>
        public Savedata(byte[] data, Vector3 offset) {
            MemoryStream memStream = new MemoryStream(data);
            BinaryFormatter binFormatter = new BinaryFormatter();
            Savedata save = (Savedata)binFormatter.Deserialize(memStream);

            originX = save.originX+offset.x;
            originY = save.originY+offset.y;
            originZ = save.originZ+offset.z;

            width = save.width;
            height = save.height;

            refPointX = save.refPointX;
            refPointY = save.refPointY;
        }
		public Savedata(Vector3 origin, int width, int height){
            originX = origin.x;
			originY = origin.y;
			originZ = origin.z;

			this.width = width;
			this.height = height;

			// Rounded up to two cells per byte for rows and eight per byte for shallow bits: a 5
			// by 5 chunk of 25 cells needs 13 and 4 bytes.
			this.refPointX = new byte[Mathf.CeilToInt((float)width*(float)height/2f)];
            this.refPointY = new byte[Mathf.CeilToInt((float)width * (float)height / 8f)];
        }

        public Vector3 origin {
            get {
                return new Vector3(originX, originY, originZ);
            }
        }

        /// <summary>
        /// refX must be 0 to 15 and refY 0 or 1, since refY is shifted in unmasked. With width 5, x
        /// 3 and y 2 give cell 13, so refX goes to the high nibble of byte 6 and refY to bit 5 of
        /// byte 1.
        /// </summary>
        public void Set(int x, int y, int refX, int refY){
            int i = y* width + x;
            int i2 = i / 2;
            //x
            byte b = refPointX[i2];

            if (i%2 == 0) {
                b = (byte)((b & 0xF0) | (refX & 0xF));
            }else {
                b = (byte)((b & 0x0F) | ((refX<<4) & 0xF0));
            }
            refPointX[i2] = b;

            //y
            i2 = i / 8;
            b = refPointY[i2];
            b = (byte)((b & ~(1 << (i % 8))) | (refY << (i % 8)));
            refPointY[i2] = b;
        }

        /// <summary>
        /// Reads back what Set wrote, using the same cell index; x and y must lie inside width and
        /// height.
        /// </summary>
        public void Get(int x, int y, out int refX, out int refY){
            int i = y * width + x;
            //x
            int i2 = i / 2;
            byte b = refPointX[i2];
            if (i % 2 == 0) {
                refX = b & 0xF;
            }
            else {
                refX = (b & 0xF0) >>4 & 0xF;
            }
            //y
            i2 = i / 8;
            b = refPointY[i2];
            refY = (b >> (i % 8)) & 1;
        }


		public byte[] GetData(){
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binFormatter = new BinaryFormatter();
            binFormatter.Serialize(memStream, this);
            return memStream.ToArray();
        }
	}
    #endregion
}

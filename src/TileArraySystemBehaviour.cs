/*
 * TileArrayBehaviour pieces are grouped into front, middle and back 3×3 layers driven by one set
 * of handles. Awake sets parentSystem on the assigned pieces, which makes them skip their own
 * handles. OnEditorGUI turns the dragged origin and size into tile counts using front.center's
 * tile size and resizes only that piece. Start gives the system unit bounds, so drag values stay
 * in local units.
 */
using UnityEngine;

public class TileArraySystemBehaviour : HandlesBehaviour
{
	/// <summary>
	/// Corner cells are plain Transforms, so Awake does not link them.
	/// </summary>
	[System.Serializable]
	public class Layer
	{
		public Transform topLeft;
		public TileArrayBehaviour top;
		public Transform topRight;

		public TileArrayBehaviour left;
		public TileArrayBehaviour center;
		public TileArrayBehaviour right;

		public Transform bottomLeft;
		public TileArrayBehaviour bottom;
		public Transform bottomRight;
	}

	[System.Serializable]
	public class MidLayer
	{
		public TileArrayBehaviour topLeft;
		public TileArrayBehaviour top;
		public TileArrayBehaviour topRight;


		public TileArrayBehaviour left;
		public TileArrayBehaviour center;
		public TileArrayBehaviour right;

		public TileArrayBehaviour bottomLeft;
		public TileArrayBehaviour bottom;
		public TileArrayBehaviour bottomRight;
	}


	public Layer front;
	public MidLayer middle;
	public Layer back;


	/// <summary>
	/// Empty cells are skipped. Only the TileArrayBehaviour cells get parentSystem set.
	/// </summary>
	void Awake()
	{
		if ( front.top != null )
			front.top.parentSystem = this;
		if ( front.left != null )
			front.left.parentSystem = this;
		if ( front.center != null )
			front.center.parentSystem = this;
		if ( front.right != null )
			front.right.parentSystem = this;
		if ( front.bottom != null )
			front.bottom.parentSystem = this;
            
		if ( middle.topLeft != null )
			middle.topLeft.parentSystem = this;
		if ( middle.top != null )
			middle.top.parentSystem = this;
		if ( middle.topRight != null )
			middle.topRight.parentSystem = this;
			
            
		if ( middle.left != null )
			middle.left.parentSystem = this;
		if ( middle.center != null )
			middle.center.parentSystem = this;
		if ( middle.right != null )
			middle.right.parentSystem = this;
			
			
		if ( middle.bottomLeft != null )
			middle.bottomLeft.parentSystem = this;
		if ( middle.bottom != null )
			middle.bottom.parentSystem = this;
		if ( middle.bottomRight != null )
			middle.bottomRight.parentSystem = this;
		
		
		if ( back.top != null )
			back.top.parentSystem = this;
		if ( back.left != null )
			back.left.parentSystem = this;
		if ( back.center != null )
			back.center.parentSystem = this;
		if ( back.right != null )
			back.right.parentSystem = this;
		if ( back.bottom != null )
			back.bottom.parentSystem = this;
	}

	public override void Start()
	{
		base.Start();
		// With a size of 1, updateDrag's division leaves drag distances in raw local units.
		originalBounds = new Bounds ( Vector3.zero, Vector3.one );
		objectBounds = new Bounds ( Vector3.zero, Vector3.one );
	}
	public void OnEditorGUIStart()
	{
		createHandles();
	}

	public void OnEditorGUIStop()
	{
		destroyHandles();
	}

	public void OnEditorGUI()
	{
		Vector3 origin, size;
		if( updateDrag( out origin, out size ) )
		{
			if( front.center != null )
			{
				Vector3 tileSize = front.center.originalBounds.size;
				// Floor gives whole tiles, e.g. origin.x −2.5 over a 2-unit tile gives −2, and
				// size.x 5 gives 2. Size is kept at least 1.
				Vector3 tileOrigin = new Vector3(	Mathf.Floor ( origin.x / tileSize.x ), 
													Mathf.Floor ( origin.y / tileSize.y ), 
													Mathf.Floor ( origin.z / tileSize.z )	);

				Vector3 tileSizeWorldSpace = new Vector3(	Mathf.Max ( 1, Mathf.Floor ( (size.x) / tileSize.x ) ), 
															Mathf.Max ( 1, Mathf.Floor ( (size.y) / tileSize.y ) ), 
															Mathf.Max ( 1, Mathf.Floor ( (size.z) / tileSize.z ) )	);
    			
				front.center.resize ( tileOrigin, tileSizeWorldSpace );
				// Copied so the handles, when recreated, surround the resized center piece.
				objectBounds = front.center.objectBounds;
			}
		}
	}
}

/*
 * A mesh is repeated as a 3D grid of copies, sized either by the inherited handles or by a parent
 * system. Awake keeps the original shared mesh and bounds as the template. The editor callbacks
 * drive the handles only when parentSystem is unset, and otherwise the owner calls resize. rebuild
 * regenerates the render mesh and either a MeshCollider mesh or a fresh BoxCollider. Grid extents
 * are saved and restored per object name.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileArrayBehaviour : HandlesBehaviour
{
	[HideInInspector]
	public TileArraySystemBehaviour parentSystem;
	Mesh originalMesh;
	Mesh originalMeshCollider;

	Mesh currentMesh;
	Mesh currentMeshCollider;

	public bool replaceBoxCollider = true;
	void Awake()
	{
		MeshFilter mf = GetComponent<MeshFilter>();
		if( mf != null )
		{
			originalMesh = mf.sharedMesh;

			originalBounds = originalMesh.bounds;
			objectBounds = originalMesh.bounds;
		}
	}

	public void OnEditorGUIStart()
	{
		if ( parentSystem == null )
		{
			createHandles();
		}
	}

	public void OnEditorGUIStop()
	{
		if ( parentSystem == null )
		{
			destroyHandles();
		}
	}

	public void OnEditorGUI()
	{
		if( parentSystem != null )
		{
			return;
		}
		Vector3 origin, size;
		if( updateDrag ( out origin, out size ) )
		{
			rebuild( origin, size );
		}
	}

	public void resize ( Vector3 origin, Vector3 size )
	{
		// Stored as committed state so later drags and saves start from these values.
		currentOrigin = origin;
		currentSize = size;

		rebuild ( origin, size );
	}

	void rebuild ( Vector3 origin, Vector3 size )
	{
		// Created once and given to the MeshFilter. Later rebuilds refill the same mesh.
		if( currentMesh == null )
		{
			currentMesh = new Mesh();
			GetComponent<MeshFilter>().mesh = currentMesh;
		}

		rebuildMesh ( currentMesh, originalMesh, origin, size );
		// Keeps the handles, recreated after a drag, at the edges of the tiled mesh.
		objectBounds = currentMesh.bounds;

		MeshCollider mc = GetComponent<MeshCollider>();
		if( mc != null )
		{
			if( originalMeshCollider == null )
			{
				// Captured on the first rebuild, before the collider's mesh is swapped for the
				// generated one.
				originalMeshCollider = mc.sharedMesh;
			}

			if( currentMeshCollider == null )
			{
				currentMeshCollider = new Mesh();
			}

			rebuildMesh ( currentMeshCollider, originalMeshCollider, origin, size );

			// Clearing first makes the collider take the regenerated data even though it is the
			// same mesh object.
			mc.sharedMesh = null;
			mc.sharedMesh = currentMeshCollider;
		}
		else if ( replaceBoxCollider )
		{
			// A newly added BoxCollider fits itself to the new mesh bounds.
			DestroyImmediate ( GetComponent<BoxCollider>() );
			gameObject.AddComponent<BoxCollider>();
		}

	}

	void rebuildMesh ( Mesh mesh, Mesh originalMesh, Vector3 origin, Vector3 size )
	{
		List<Vector3> allPoints = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int>[] subMeshIndices = new List<int>[ originalMesh.subMeshCount ];
		for( int i=0; i<originalMesh.subMeshCount; i++ )
		{
			subMeshIndices[i] = new List<int>();
		}
		List<Vector3> normals = new List<Vector3>();
		List<Vector4> tangents = new List<Vector4>();

		mesh.Clear();
		// Every copy adds the template's vertex count to the offsets, so each copy's indices point
		// into its own block of vertices, e.g. index 0 of the second copy of a 24-vertex mesh
		// becomes 24.
		int[] indexOffsets = new int[ originalMesh.subMeshCount ];

		// origin is used for the starting count
		for ( int i=(int)origin.x; i<size.x; i++ )
		{
			// Loops run from origin up to size, exclusive. For example, origin.x −1 and size.x 2
			// gives i = −1, 0 and 1, which is three copies.
			for ( int j=(int)origin.y; j<size.y; j++ )
			{
				for ( int k=(int)origin.z; k<size.z; k++ )
				{
					foreach( Vector3 point in originalMesh.vertices )
					{
						// Offsets are whole template sizes, so the copies abut with no gap.
						allPoints.Add ( point + new Vector3( i * originalBounds.size.x, j * originalBounds.size.y, k * originalBounds.size.z		) );
					}

					uvs.AddRange( originalMesh.uv );
					for( int sub=0; sub<originalMesh.subMeshCount; sub++ )
					{
						int[] indices = originalMesh.GetIndices( sub );
						foreach( int index in indices )
						{
							subMeshIndices[sub].Add( index + indexOffsets[sub] );
						}
						indexOffsets[sub] += originalMesh.vertices.Length;
					}

					normals.AddRange( originalMesh.normals );
					tangents.AddRange( originalMesh.tangents );
				}
			}
		}

		mesh.subMeshCount = originalMesh.subMeshCount;
		// Vertices are assigned before the indices so the indices refer to vertices that exist.
		mesh.vertices = allPoints.ToArray();
		mesh.uv = uvs.ToArray();
		for( int i=0; i<originalMesh.subMeshCount; i++ )
		{
			mesh.SetIndices( subMeshIndices[i].ToArray(), originalMesh.GetTopology( i ), i );
		}
		mesh.normals = normals.ToArray();
		mesh.tangents = tangents.ToArray();
	}

	public void OnSaveScene ( SavedataProperties properties )
	{
		// Keys include the object's name, so objects with the same name share entries.
		properties.setVector3 ( "TileArray." + gameObject.name, currentSize );
		properties.setVector3 ( "TileArrayOrigin." + gameObject.name, currentOrigin );
	}

	public void OnLoadScene ( SavedataProperties properties )
	{
		currentSize = properties.getVector3 ( "TileArray." + gameObject.name, Vector3.zero );

		try
		{
			// If reading the origin throws, the origin falls back to zero.
			currentOrigin = properties.getVector3 ( "TileArrayOrigin." + gameObject.name, Vector3.zero );
		}
		catch
		{
			currentOrigin = Vector3.zero;
		}

		for( int i=0; i<3; i++ )
		{
			// A missing size key reads as zero and is raised to 1 here.
			if( currentSize[i] < 1 )
			{
 				currentSize[i] = 1;
            }
		}

		// The default extent of one copy at the origin leaves the original mesh untouched.
		if( currentSize != Vector3.one || currentOrigin != Vector3.zero )
		{
			rebuild ( currentOrigin, currentSize );
		}
	}


}

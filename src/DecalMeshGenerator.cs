/*
 * Builds a mesh that copies the map geometry under this object so a decal material can be drawn on
 * it. generateDecalMesh destroys the previous mesh and collects map-layer colliders in a capsule
 * running from here to 5 units below, with radius size + 1. For each distinct root object not
 * tagged Liquid, it adds every submesh of the root's child MeshFilters, placed in this object's
 * local space. The combined result replaces the filter's mesh, and the temporary copies are
 * destroyed. The static buffer and lists are shared by all instances and emptied at the end of
 * each call.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecalMeshGenerator : MonoBehaviour
{
    public MeshFilter myMeshFilter;
    public MeshRenderer myMeshRenderer;
    /// <summary>
    /// Holds up to 1000 hits; OverlapCapsuleNonAlloc drops colliders beyond that.
    /// </summary>
    public static Collider[] detectedTileColliders = new Collider[1000];
    private static List<CombineInstance> combine = new List<CombineInstance>();
    private static List<Transform> visitedTransforms = new List<Transform>();

    private void Awake()
    {
        if ( myMeshRenderer == null )
            myMeshRenderer = GetComponent<MeshRenderer>();

        if ( myMeshFilter == null )
            myMeshFilter = GetComponent<MeshFilter>();
    }

    public void generateDecalMesh( float size )
    {
        if ( myMeshFilter.mesh != null )
        {
            myMeshFilter.mesh.Clear();
            Object.DestroyImmediate( myMeshFilter.mesh );
        }

        var hitCount = Physics.OverlapCapsuleNonAlloc( transform.position,
            transform.position + Vector3.down * 5f, size + 1f, detectedTileColliders,
            1 << GameOptions.mapLayer );

        for ( var i = 0; i < hitCount; i++ )
        {
            var hitTransform = detectedTileColliders[i].transform.root;

            if ( hitTransform.gameObject.CompareTag( "Liquid" ) ) continue;

            // Several colliders can share a root, so each root's meshes are added only once.
            if ( visitedTransforms.Contains( hitTransform ) )
                continue;

            visitedTransforms.Add( hitTransform );

            var meshFilters = hitTransform.GetComponentsInChildren<MeshFilter>();
            for ( var j = 0; j < meshFilters.Length; j++ )
            {
                for ( var sub = 0; sub < meshFilters[j].sharedMesh.subMeshCount; sub++ )
                {
                    // Each submesh gets its own entry with a copied mesh; the matrix maps the
                    // filter's position and rotation into this transform's local space.
                    var instID = new CombineInstance
                    {
                        mesh = Instantiate( meshFilters[j].sharedMesh ), subMeshIndex = sub,
                        transform = Matrix4x4.TRS( transform.InverseTransformPoint( meshFilters[j].transform.position ),
                            Quaternion.Inverse( transform.rotation ) * meshFilters[j].transform.rotation,
                            meshFilters[j].transform.localScale )
                    };
                    combine.Add( instID );
                }
            }
        }

        myMeshFilter.mesh = new Mesh();
        // mergeSubMeshes true yields a single submesh, and useMatrices true applies each entry's
        // matrix; the copies are no longer needed afterwards.
        myMeshFilter.mesh.CombineMeshes( combine.ToArray(), true, true );
        for ( var k = 0; k < combine.Count; k++ )
            Object.DestroyImmediate( combine[k].mesh );
        combine.Clear();
        visitedTransforms.Clear();
    }
}

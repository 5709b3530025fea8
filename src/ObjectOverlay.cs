/*
 * Redraws the whole hierarchy under this object every frame with one overlay material, submitting
 * each mesh through Graphics.DrawMesh to the editor camera. Plain meshes are drawn directly,
 * skinned meshes are first baked into a reused pool of meshes, and the walk recurses through all
 * children.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectOverlay : MonoBehaviour
{
    public Material material;

    Mesh m;
    List<Mesh> baked = new List<Mesh>();
    /// <summary>
    /// Number of pool meshes handed out this frame. Update resets it so the pool is reused, and the
    /// pool grows only when a frame needs more meshes than any earlier frame.
    /// </summary>
    int bakedCount;

    void Awake()
    {
        m = new Mesh();
        baked.Add(m);
        material = (Material)Resources.Load("ObjectOverlayMaterial");
    }

    void Update()
    {
        m.Clear();
        bakedCount = 0;
        render(transform);
    }

    void render(Transform t)
    {
        // Skips objects whose name contains Gizmo, and inactive objects, along with their whole
        // subtree.
        if(t.name.Contains("Gizmo") || !t.gameObject.activeInHierarchy)
        {
            return;
        }

        Matrix4x4 matrix = Matrix4x4.identity;
        matrix.SetTRS(t.position, t.rotation, t.lossyScale);
        MeshFilter mf = t.GetComponent<MeshFilter>();

        if (mf != null && mf.GetComponent<Renderer>() != null && mf.GetComponent<Renderer>().enabled && mf.sharedMesh != null)
        {
            // Draws once per submesh so every submesh is rendered with the overlay.
            for (int i = 0; i < mf.sharedMesh.subMeshCount; i++)
            {
                Graphics.DrawMesh(mf.sharedMesh, matrix, material, GameOptions.defaultLayer, EditorCamera.SelfCam, i);
            }
        }

        SkinnedMeshRenderer smr = t.GetComponent<SkinnedMeshRenderer>();
        if (smr != null)
        {
            Mesh bm;
            if (bakedCount < baked.Count)
            {
                bm = baked[bakedCount];
            }
            else
            {
                bm = new Mesh();
                baked.Add(bm);
            }
            bakedCount++;
            smr.BakeMesh(bm);
            for (int i = 0; i < bm.subMeshCount; i++)
            {
                Graphics.DrawMesh(bm, matrix, material, GameOptions.defaultLayer, EditorCamera.SelfCam, i);
            }
        }

        foreach (Transform ct in t)
        {
            render(ct);
        }
    }

    void OnDestroy()
    {
        foreach (Mesh bm in baked)
        {
            bm.Clear();
        }
    }
}

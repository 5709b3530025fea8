using UnityEngine;

public class ObjectOverlay : MonoBehaviour
{
    public Material material;

    Mesh m;

    void Awake()
    {
        m = new Mesh();
        material = (Material)Resources.Load("ObjectOverlayMaterial");
    }

    void Update()
    {
        render(transform);
    }

    void render(Transform t)
    {
        m.Clear();

        if(t.name.Contains("Gizmo") || !t.gameObject.activeInHierarchy)
        {
            return;
        }

        Matrix4x4 matrix = Matrix4x4.identity;
        matrix.SetTRS(t.position, t.rotation, t.lossyScale);
        MeshFilter mf = t.GetComponent<MeshFilter>();

        if (mf != null && mf.GetComponent<Renderer>() != null && mf.GetComponent<Renderer>().enabled && mf.sharedMesh != null)
        {
            for (int i = 0; i < mf.sharedMesh.subMeshCount; i++)
            {
                Graphics.DrawMesh(mf.sharedMesh, matrix, material, GameOptions.defaultLayer, EditorCamera.SelfCam, i);
            }
        }

        SkinnedMeshRenderer smr = t.GetComponent<SkinnedMeshRenderer>();
        if (smr != null)
        {
            smr.BakeMesh(m);
            for (int i = 0; i < m.subMeshCount; i++)
            {
                Graphics.DrawMesh(m, matrix, material, GameOptions.defaultLayer, EditorCamera.SelfCam, i);
            }
        }

        foreach (Transform ct in t)
        {
            render(ct);
        }
    }

    void OnDestroy()
    {
        m.Clear();
    }
}

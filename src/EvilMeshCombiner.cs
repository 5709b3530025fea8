/*
 * Bakes a set of GameObject hierarchies into as few renderers as it can. Merge walks every
 * hierarchy with Parse, which sorts objects by layer mask and callback into meshes to merge or
 * objects to copy whole, and gathers every collider along the way. The meshes are grouped by
 * material into meshes of up to 65535 vertices, trimmed by RemoveUnusedVertices, then packed
 * several to a renderer with one submesh per material. Colliders can be rebuilt on empty child
 * objects through CopyComponent. All output hangs under one new parent placed at the first
 * object's position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;

#pragma warning disable 0618
public class EvilMeshCombiner : MonoBehaviour {

    /// <summary>
    /// The new object gets the source's parent, world position, layer and static flag, but not its
    /// rotation or scale.
    /// </summary>
    private static GameObject CreateMeshObject(string name, GameObject source) {
        return new GameObject(name) {
            transform = {
                parent = source.transform.parent,
                position = source.transform.position
            },
            layer = source.layer,
            isStatic = source.isStatic
        };
    }

    public delegate bool CheckGameObject(GameObject obj);

    public delegate void OnColliderPreserved(Collider oldCollider, Collider newCollider);

    /// <summary>
    /// objects must hold at least one element, because objects[0] places the result. A null mask
    /// takes in every layer. checkGameObject returning false makes an object and its subtree a
    /// plain copy, and onColliderPreserved gets each original collider with its copy.
    /// </summary>
    public static GameObject Merge(GameObject[] objects, string createAsset, LayerMask? mask, bool preserveColliders, CheckGameObject checkGameObject = null, OnColliderPreserved onColliderPreserved = null) {
        if (!mask.HasValue) {
            // -1 sets every bit, so every layer passes the test in Parse.
            mask = -1;
        }

        // Create parent transform for mesh that is generated
        GameObject mergedObject = CreateMeshObject("MergedObject", objects[0]);

        // filters and renderers are filled in pairs by Parse, so index i in one matches index i in
        // the other; either entry can be null when the object lacks that component.
        List<MeshFilter> filters = new List<MeshFilter>();
        List<MeshRenderer> renderers = new List<MeshRenderer>();
        List<Collider> colliders = new List<Collider>();
        List<GameObject> standaloneObjects = new List<GameObject>();

        foreach (GameObject obj in objects) {
            Parse(obj, filters, renderers, colliders, standaloneObjects, mask.Value, checkGameObject);
        }

        // Objects excluded from merging are copied as they are
        foreach (GameObject standalone in standaloneObjects) {
            GameObject copy = Instantiate(standalone);
            // Keeps the copy at the same world offset from the merged parent while its rotation
            // and scale are applied after parenting.
            Vector3 pos = standalone.transform.position - mergedObject.transform.position;
            Quaternion rot = standalone.transform.rotation;
            Vector3 scale = standalone.transform.localScale;
            copy.transform.SetParent(mergedObject.transform, false);
            copy.transform.localPosition = pos;
            copy.transform.rotation = rot;
            copy.transform.localScale = scale;
        }

        List<CombineInstance> combineInstances = new List<CombineInstance>();
        List<Material> materials = new List<Material>();

        for (int i = 0; i < filters.Count; i++) {
            if (filters[i] == null || filters[i].sharedMesh == null)
                continue;

            CombineInstance ci = new CombineInstance();
            // Adds one instance per submesh. ci is a struct, so each Add stores its own copy. Each
            // instance's matrix places the mesh relative to the merged parent's position.
            for (int j = 0; j < filters[i].sharedMesh.subMeshCount; j++) {
                ci.subMeshIndex = j;
                ci.mesh = filters[i].sharedMesh;
                var t = filters[i].transform;
                ci.transform = Matrix4x4.TRS(t.position - mergedObject.transform.position, t.rotation,
                    t.lossyScale);
                combineInstances.Add(ci);
            }

            // With no renderer, each submesh gets a null material so that materials stays
            // index-aligned with combineInstances. The grouping below skips null entries, so these
            // submeshes are dropped.
            if (renderers[i] == null) {
                for (int j = 0; j < filters[i].sharedMesh.subMeshCount; j++) {
                    materials.Add(null);
                }

                continue;
            }

            Material[] _materials = renderers[i].sharedMaterials;
            // Submeshes beyond the renderer's material count also get null and are dropped the
            // same way.
            for (int j = 0; j < filters[i].sharedMesh.subMeshCount; j++) {
                if (j < _materials.Length) {
                    materials.Add(_materials[j]);
                    continue;
                }

                materials.Add(null);
            }
        }

        //Create array of combine instances of all submeshes with the same materials
        var matDic = new Dictionary<Material, List<List<CombineInstance>>>();
        for (int i = 0; i < combineInstances.Count; i++) {
            if (materials[i] == null)
                continue;
            if (!matDic.ContainsKey(materials[i])) {
                var list = new List<List<CombineInstance>>();
                list.Add(new List<CombineInstance>());
                matDic.Add(materials[i], list);
            }

            var lists = matDic[materials[i]];

            // Sums the whole source mesh's vertex count for every instance already in the newest
            // bucket of this material.
            int vertexCount = 0;
            foreach (var combineInstance in lists[lists.Count - 1])
                vertexCount += combineInstance.mesh.vertexCount;

            // Opens a new bucket when adding this mesh would reach the cap. For example, a bucket
            // holding 60000 vertices and a 6000-vertex mesh give 66000, so the mesh starts a
            // second bucket.
            if (vertexCount + combineInstances[i].mesh.vertexCount >= (1 << 16) - 1) // 65535
                lists.Add(new List<CombineInstance>());

            lists[lists.Count - 1].Add(combineInstances[i]);
        }

        //Combine combine instances into seperate submeshes
        var subMeshes = new List<Mesh>();
        var subMeshesMaterials = new List<Material>();
        foreach (Material material in matDic.Keys) {
            foreach (List<CombineInstance> combines in matDic[material]) {
                //Combine CombineInstances into a single mesh
                Mesh subMesh = new Mesh();
                // Passing true merges all instances into one submesh. The per-material meshes
                // therefore each have exactly one submesh, which is why index 0 is trimmed next.
                subMesh.CombineMeshes(combines.ToArray(), true);
                // Combining copies each source mesh's full vertex array even when only one of its
                // submeshes is used, so vertices the indices never touch are removed here.
                RemoveUnusedVertices(subMesh, 0);
                subMeshesMaterials.Add(material);
                subMeshes.Add(subMesh);
            }
        }

        //Create seperate combine instance for each submesh
        var combines1 = new CombineInstance[subMeshes.Count];
        for (int i = 0; i < combines1.Length; i++) {
            combines1[i].mesh = subMeshes[i];
            combines1[i].subMeshIndex = 0;
            combines1[i].transform = Matrix4x4.TRS(-mergedObject.transform.position,
                Quaternion.identity, Vector3.one);
        }

        //Combine submeshes into single combine instances under 2^16 vertices
        int totalVertexCount1 = 0;
        int index1 = 0;

        List<CombineInstance> lastCombineInstances = new List<CombineInstance>();
        List<Material> lastMaterials = new List<Material>();

        int y = 0;
        // The outer loop runs once per output renderer and the inner loop fills it. With no
        // per-material meshes nothing runs and no renderer is made.
        while (index1 < combines1.Length) {
            for (; index1 < combines1.Length; index1++) {
                // Same 65535 cap, now across materials: consecutive per-material meshes are packed
                // into one renderer until the next would cross it. A mesh that alone exceeds the
                // cap is placed alone in a renderer of its own.
                if (lastCombineInstances.Count > 0 &&
                    totalVertexCount1 + combines1[index1].mesh.vertexCount >= (1 << 16) - 1) // 65535
                    break;
                //Add submesh to the list of instances to combine together
                lastCombineInstances.Add(combines1[index1]);
                lastMaterials.Add(subMeshesMaterials[index1]);
                totalVertexCount1 += combines1[index1].mesh.vertexCount;
            }

            Mesh combined = new Mesh();

            // Passing false keeps each per-material mesh as its own submesh, in the same order as
            // lastMaterials, so sharedMaterials lines up with them.
            combined.CombineMeshes(lastCombineInstances.ToArray(), false);
            combined.RecalculateBounds();
            // Passing true frees the CPU copy of the mesh data, so the combined mesh is no longer
            // readable from script.
            combined.UploadMeshData(true);

            y++;

            var gameObject = CreateMeshObject("renderer", mergedObject);
            MeshFilter filter = gameObject.AddComponent<MeshFilter>();
            filter.sharedMesh = combined;
            MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
            renderer.sharedMaterials = lastMaterials.ToArray();
            gameObject.transform.SetParent(mergedObject.transform, false);

            // Cleared after the renderer has copied them into arrays, ready for the next batch.
            lastCombineInstances.Clear();
            lastMaterials.Clear();

            totalVertexCount1 = 0;
        }

        if (preserveColliders) {
            GameObject colliderObject = new GameObject("COLLIDERS");
            colliderObject.transform.SetParent(mergedObject.transform, false);

            // Includes colliders found on objects that were merged, skipped by the mask or copied
            // whole. Each collider gets its own child holding its world pose, with world scale
            // written as local scale, plus its layer, tag and name.
            foreach (Collider col in colliders) {
                GameObject coll = new GameObject("collider");
                coll.transform.SetParent(colliderObject.transform, false);
                coll.transform.position = col.transform.position;
                coll.transform.rotation = col.transform.rotation;
                coll.transform.localScale = col.transform.lossyScale;
                coll.layer = col.gameObject.layer;
                coll.tag = col.gameObject.tag;
                coll.name = col.name;

                Collider newCollider = (Collider) CopyComponent(col, coll);
                if (onColliderPreserved != null) {
                    onColliderPreserved(col, newCollider);
                }
            }
        }

        return mergedObject;
    }

    /// <summary>
    /// Recursive, depth first. Objects outside the mask add no mesh but their children are still
    /// visited. Objects inside the mask add their filter and renderer as a pair, even when those
    /// are null.
    /// </summary>
    private static void Parse(GameObject obj, List<MeshFilter> meshFilters,
        List<MeshRenderer> meshRenderers, List<Collider> colliders, List<GameObject> standaloneObjects, LayerMask mask, CheckGameObject checkGameObject) {
        MeshFilter filter = obj.GetComponent<MeshFilter>();
        MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
        bool isStandalone = false;

        if ((mask.value & (1 << obj.layer)) != 0) {
            if (checkGameObject == null || checkGameObject(obj)) {
                meshFilters.Add(filter);
                meshRenderers.Add(renderer);
            } else {
                standaloneObjects.Add(obj);
                isStandalone = true;
            }
        }

        // Colliders are gathered from every visited object, whatever its layer or the callback's
        // answer.
        Collider[] collider = obj.GetComponents<Collider>();
        colliders.AddRange(collider);

        // A copied object already brings its children along.
        if (isStandalone)
            return;

        foreach (Transform child in obj.transform) {
            Parse(child.gameObject, meshFilters, meshRenderers, colliders, standaloneObjects, mask, checkGameObject);
        }
    }

    public static string GetTimestamp() {
        // Whole seconds since the Unix epoch in UTC, cut down to an int and returned as text.
        var ts = (int) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        return ts.ToString();
    }

    /// <summary>
    /// Adds a new component of the original's exact runtime type to the destination and copies its
    /// settings into it.
    /// </summary>
    private static Component CopyComponent(Component original, GameObject destination) {
        Type type = original.GetType();
        Component copy = destination.AddComponent(type);

        //Known collider types are copied property by property, others through their public fields

        if (type == typeof(MeshCollider)) {
            var convert = (MeshCollider) copy;
            convert.sharedMesh = ((MeshCollider) original).sharedMesh;
            convert.convex = ((MeshCollider) original).convex;
            convert.isTrigger = ((MeshCollider) original).isTrigger;

            return copy;
        } else if (type == typeof(BoxCollider)) {
            var convert = (BoxCollider) copy;
            convert.isTrigger = ((BoxCollider) original).isTrigger;
            convert.size = ((BoxCollider) original).size;
            convert.center = ((BoxCollider) original).center;

            return copy;
        } else if (type == typeof(SphereCollider)) {
            var convert = (SphereCollider) copy;
            convert.isTrigger = ((SphereCollider) original).isTrigger;
            convert.radius = ((SphereCollider) original).radius;
            convert.center = ((SphereCollider) original).center;

            return copy;
        } else if (type == typeof(CapsuleCollider)) {
            var convert = (CapsuleCollider) copy;
            convert.isTrigger = ((CapsuleCollider) original).isTrigger;
            convert.radius = ((CapsuleCollider) original).radius;
            convert.center = ((CapsuleCollider) original).center;
            convert.height = ((CapsuleCollider) original).height;
            convert.direction = ((CapsuleCollider) original).direction;

            return copy;
        }

        // For any other collider type, only public instance fields are copied. Properties are not
        // copied.
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo field in fields) {
            field.SetValue(copy, field.GetValue(original));
        }

        return copy;
    }

    /// <summary>
    /// Rebuilds the mesh from the vertices that the given submesh's indices reference, in order of
    /// first use. For example, indices [5,2,5,7] give vertices [v5,v2,v7] and indices [0,1,0,2].
    /// The topology is kept.
    /// </summary>
    public static void RemoveUnusedVertices(Mesh m, int submesh) {
        MeshTopology top = m.GetTopology(submesh);
        Vector3[] verts = m.vertices;
        int[] indices = m.GetIndices(submesh);

        Vector2[] uv = m.uv;
        Vector2[] uv2 = m.uv2;
        Vector2[] uv3 = m.uv3;
        Vector2[] uv4 = m.uv4;
        Color[] colors = m.colors;
        Vector3[] normals = m.normals;
        Vector4[] tangents = m.tangents;

        List<Vector3> newVerts = new List<Vector3>();
        List<int> newIndices = new List<int>();
        List<Vector2> newUV1 = new List<Vector2>();
        List<Vector2> newUV2 = new List<Vector2>();
        List<Vector2> newUV3 = new List<Vector2>();
        List<Vector2> newUV4 = new List<Vector2>();
        List<Color> newColors = new List<Color>();
        List<Vector3> newNormals = new List<Vector3>();
        List<Vector4> newTangents = new List<Vector4>();
        Dictionary<int, int> map = new Dictionary<int, int>();

        for (int i = 0; i < indices.Length; i++) {
            int newIndex = 0;
            if (!map.TryGetValue(indices[i], out newIndex)) {
                newIndex = newVerts.Count;

                newVerts.Add(verts[indices[i]]);
                // Each attribute is carried over only when the source has it, which keeps every
                // new array the same length as newVerts.
                if (uv.Length > 0)
                    newUV1.Add(uv[indices[i]]);
                if (uv2.Length > 0)
                    newUV2.Add(uv2[indices[i]]);
                if (uv3.Length > 0)
                    newUV3.Add(uv3[indices[i]]);
                if (uv4.Length > 0)
                    newUV4.Add(uv4[indices[i]]);
                if (colors.Length > 0)
                    newColors.Add(colors[indices[i]]);
                if (normals.Length > 0)
                    newNormals.Add(normals[indices[i]]);
                if (tangents.Length > 0)
                    newTangents.Add(tangents[indices[i]]);

                map.Add(indices[i], newIndex);
            }

            newIndices.Add(newIndex);
        }

        // Clear removes every submesh, so only the given submesh's indices are written back. Merge
        // calls this only on meshes that have a single submesh.
        m.Clear();
        m.vertices = newVerts.ToArray();
        if (newUV1.Count > 0)
            m.uv = newUV1.ToArray();
        if (newUV2.Count > 0)
            m.uv2 = newUV2.ToArray();
        if (newUV3.Count > 0)
            m.uv3 = newUV3.ToArray();
        if (newUV4.Count > 0)
            m.uv4 = newUV4.ToArray();
        if (newColors.Count > 0)
            m.colors = newColors.ToArray();
        if (newNormals.Count > 0)
            m.normals = newNormals.ToArray();
        if (newTangents.Count > 0)
            m.tangents = newTangents.ToArray();

        m.SetIndices(newIndices.ToArray(), top, submesh);
    }
}

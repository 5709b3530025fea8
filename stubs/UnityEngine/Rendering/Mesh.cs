// Stand-in for the Unity engine: Mesh (vertex data, sub-meshes, bounds, normals, CombineMeshes), MeshTopology, CombineInstance.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public struct CombineInstance {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class Mesh : Object {
        // Every array is replaced, never changed in place, so member-wise clones stay independent.
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector4[] tangs = new Vector4[0];
        Vector2[] uvs = new Vector2[0], uvs2 = new Vector2[0], uvs3 = new Vector2[0], uvs4 = new Vector2[0];
        Color[] cols = new Color[0];
        int[][] subIndices = { new int[0] };
        MeshTopology[] subTopology = { MeshTopology.Triangles };
        Bounds meshBounds;

        // The MeshFilter or SkinnedMeshRenderer that made this mesh as its own copy (MeshFilter.mesh).
        internal Component instanceOwner;

        public Mesh() { isReadable = true; }

        public bool isReadable { get; private set; }
        public int vertexCount { get { return verts.Length; } }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        // Assigning vertices recalculates the bounds, as in Unity.
        public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
        public Vector4[] tangents { get { return Copy(tangs); } set { tangs = Copy(value); } }
        public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(uvs2); } set { uvs2 = Copy(value); } }
        public Vector2[] uv3 { get { return Copy(uvs3); } set { uvs3 = Copy(value); } }
        public Vector2[] uv4 { get { return Copy(uvs4); } set { uvs4 = Copy(value); } }
        public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }

        public Color32[] colors32 {
            get { Color32[] r = new Color32[cols.Length]; for (int i = 0; i < r.Length; i++) r[i] = cols[i]; return r; }
            set { Color[] c = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < c.Length; i++) c[i] = value[i]; cols = c; }
        }

        public Bounds bounds { get { return meshBounds; } set { meshBounds = value; } }

        public int subMeshCount {
            get { return subIndices.Length; }
            set {
                int n = Math.Max(0, value);
                int[][] idx = new int[n][];
                MeshTopology[] top = new MeshTopology[n];
                for (int i = 0; i < n; i++) {
                    idx[i] = i < subIndices.Length ? subIndices[i] : new int[0];
                    top[i] = i < subTopology.Length ? subTopology[i] : MeshTopology.Triangles;
                }
                subIndices = idx;
                subTopology = top;
            }
        }

        // All sub-meshes as one triangle list; quads are split into two triangles each.
        public int[] triangles {
            get {
                List<int> all = new List<int>();
                for (int s = 0; s < subIndices.Length; s++) all.AddRange(GetTriangles(s));
                return all.ToArray();
            }
            set {
                subIndices = new[] { Copy(value) };
                subTopology = new[] { MeshTopology.Triangles };
            }
        }

        public void Clear() { Clear(true); }
        /// <summary>
        /// keepVertexLayout is ignored in this stub; in Unity it decides whether the mesh keeps its
        /// vertex attribute layout after the clear.
        /// </summary>
        public void Clear(bool keepVertexLayout) {
            verts = new Vector3[0];
            norms = new Vector3[0];
            tangs = new Vector4[0];
            uvs = new Vector2[0]; uvs2 = new Vector2[0]; uvs3 = new Vector2[0]; uvs4 = new Vector2[0];
            cols = new Color[0];
            subIndices = new[] { new int[0] };
            subTopology = new[] { MeshTopology.Triangles };
            meshBounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        /// <summary>
        /// Does nothing in this stub; in Unity it marks the mesh as one that will be updated often,
        /// so its buffers are set up for frequent changes.
        /// </summary>
        public void MarkDynamic() { }

        /// <summary>
        /// Only turns isReadable off in this stub, and every array stays in memory and can still be
        /// read. In Unity the data is uploaded to the GPU, and when markNoLongerReadable is true
        /// the CPU copy is freed, so reading it afterwards fails.
        /// </summary>
        public void UploadMeshData(bool markNoLongerReadable) {
            if (markNoLongerReadable) isReadable = false;
        }

        // Unity refuses an index past subMeshCount; here the sub-mesh list grows to fit it.
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetIndices(indices, topology, submesh, true, 0); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds) { SetIndices(indices, topology, submesh, calculateBounds, 0); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds, int baseVertex) {
            if (submesh >= subIndices.Length) subMeshCount = submesh + 1;
            int[] copy = Copy(indices);
            if (baseVertex != 0) for (int i = 0; i < copy.Length; i++) copy[i] += baseVertex;
            int[][] idx = (int[][])subIndices.Clone();
            MeshTopology[] top = (MeshTopology[])subTopology.Clone();
            idx[submesh] = copy;
            top[submesh] = topology;
            subIndices = idx;
            subTopology = top;
            if (calculateBounds) RecalculateBounds();
        }

        public void SetTriangles(int[] triangles, int submesh) { SetIndices(triangles, MeshTopology.Triangles, submesh, true, 0); }
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds) { SetIndices(triangles, MeshTopology.Triangles, submesh, calculateBounds, 0); }
        public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh); }

        public int[] GetIndices(int submesh) { return Copy(subIndices[submesh]); }
        public MeshTopology GetTopology(int submesh) { return subTopology[submesh]; }

        public int[] GetTriangles(int submesh) {
            int[] idx = subIndices[submesh];
            switch (subTopology[submesh]) {
                case MeshTopology.Triangles:
                    return Copy(idx);
                case MeshTopology.Quads:
                    int[] tri = new int[idx.Length / 4 * 6];
                    for (int q = 0, t = 0; q + 3 < idx.Length; q += 4) {
                        tri[t++] = idx[q]; tri[t++] = idx[q + 1]; tri[t++] = idx[q + 2];
                        tri[t++] = idx[q]; tri[t++] = idx[q + 2]; tri[t++] = idx[q + 3];
                    }
                    return tri;
                default:
                    return new int[0];
            }
        }

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetNormals(List<Vector3> inNormals) { normals = inNormals.ToArray(); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
        public void SetUVs(int channel, List<Vector2> uvs) {
            Vector2[] a = uvs.ToArray();
            switch (channel) {
                case 0: uv = a; break;
                case 1: uv2 = a; break;
                case 2: uv3 = a; break;
                default: uv4 = a; break;
            }
        }

        public void RecalculateBounds() {
            if (verts.Length == 0) { meshBounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = verts[0], max = verts[0];
            foreach (Vector3 v in verts) {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            meshBounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Each vertex gets the normalised sum of the area-weighted normals of the faces using it.
        public void RecalculateNormals() {
            Vector3[] n = new Vector3[verts.Length];
            for (int s = 0; s < subIndices.Length; s++) {
                int[] tri = GetTriangles(s);
                for (int i = 0; i + 2 < tri.Length; i += 3) {
                    int a = tri[i], b = tri[i + 1], c = tri[i + 2];
                    if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                    Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                    n[a] += face; n[b] += face; n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }

        /// <summary>
        /// Does nothing in this stub, so tangents keep whatever was last assigned; Unity computes
        /// them from the normals and the first UV set.
        /// </summary>
        public void RecalculateTangents() { }

        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true, false); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true, false); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) { CombineMeshes(combine, mergeSubMeshes, useMatrices, false); }

        // As in Unity, every instance brings all the vertices of its mesh and the indices of the
        // chosen sub-mesh. A channel that only some meshes have is filled with defaults for the others.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices, bool hasLightmapData) {
            List<CombineInstance> parts = new List<CombineInstance>();
            foreach (CombineInstance ci in combine) if (ci.mesh != null) parts.Add(ci);
            bool hasN = false, hasT = false, hasC = false, hasUv = false, hasUv2 = false, hasUv3 = false, hasUv4 = false;
            foreach (CombineInstance ci in parts) {
                Mesh m = ci.mesh;
                hasN |= m.norms.Length > 0; hasT |= m.tangs.Length > 0; hasC |= m.cols.Length > 0;
                hasUv |= m.uvs.Length > 0; hasUv2 |= m.uvs2.Length > 0; hasUv3 |= m.uvs3.Length > 0; hasUv4 |= m.uvs4.Length > 0;
            }
            List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
            List<Vector4> t = new List<Vector4>();
            List<Vector2> u0 = new List<Vector2>(), u1 = new List<Vector2>(), u2 = new List<Vector2>(), u3 = new List<Vector2>();
            List<Color> c = new List<Color>();
            List<int[]> subs = new List<int[]>();
            List<MeshTopology> tops = new List<MeshTopology>();
            List<int> merged = new List<int>();

            foreach (CombineInstance ci in parts) {
                Mesh m = ci.mesh;
                Matrix4x4 mat = useMatrices ? ci.transform : Matrix4x4.identity;
                int offset = v.Count, count = m.verts.Length;
                for (int i = 0; i < count; i++) {
                    v.Add(useMatrices ? mat.MultiplyPoint(m.verts[i]) : m.verts[i]);
                    if (hasN) n.Add(i < m.norms.Length ? (useMatrices ? NormalTransform(mat, m.norms[i]) : m.norms[i]) : Vector3.zero);
                    if (hasT) {
                        Vector4 tg = i < m.tangs.Length ? m.tangs[i] : Vector4.zero;
                        if (useMatrices) {
                            Vector3 d = VectorTransform(mat, new Vector3(tg.x, tg.y, tg.z)).normalized;
                            tg = new Vector4(d.x, d.y, d.z, tg.w);
                        }
                        t.Add(tg);
                    }
                    if (hasC) c.Add(i < m.cols.Length ? m.cols[i] : Color.white);
                    if (hasUv) u0.Add(i < m.uvs.Length ? m.uvs[i] : Vector2.zero);
                    if (hasUv2) u1.Add(i < m.uvs2.Length ? m.uvs2[i] : Vector2.zero);
                    if (hasUv3) u2.Add(i < m.uvs3.Length ? m.uvs3[i] : Vector2.zero);
                    if (hasUv4) u3.Add(i < m.uvs4.Length ? m.uvs4[i] : Vector2.zero);
                }
                int s = Math.Clamp(ci.subMeshIndex, 0, m.subIndices.Length - 1);
                int[] src = m.subIndices[s];
                int[] idx = new int[src.Length];
                for (int i = 0; i < src.Length; i++) idx[i] = src[i] + offset;
                if (mergeSubMeshes) {
                    merged.AddRange(idx);
                    if (tops.Count == 0) tops.Add(m.subTopology[s]);
                } else {
                    subs.Add(idx);
                    tops.Add(m.subTopology[s]);
                }
            }
            if (mergeSubMeshes) {
                subs.Add(merged.ToArray());
                if (tops.Count == 0) tops.Add(MeshTopology.Triangles);
            }
            if (subs.Count == 0) { subs.Add(new int[0]); tops.Add(MeshTopology.Triangles); }

            verts = v.ToArray();
            norms = n.ToArray();
            tangs = t.ToArray();
            cols = c.ToArray();
            uvs = u0.ToArray(); uvs2 = u1.ToArray(); uvs3 = u2.ToArray(); uvs4 = u3.ToArray();
            subIndices = subs.ToArray();
            subTopology = tops.ToArray();
            RecalculateBounds();
        }

        static Vector3 VectorTransform(Matrix4x4 m, Vector3 d) {
            return new Vector3(m.m00 * d.x + m.m01 * d.y + m.m02 * d.z,
                               m.m10 * d.x + m.m11 * d.y + m.m12 * d.z,
                               m.m20 * d.x + m.m21 * d.y + m.m22 * d.z);
        }

        // Normals go through the inverse transpose of the upper 3x3 (the cofactor matrix keeps the direction).
        static Vector3 NormalTransform(Matrix4x4 m, Vector3 d) {
            float c00 = m.m11 * m.m22 - m.m12 * m.m21, c01 = m.m12 * m.m20 - m.m10 * m.m22, c02 = m.m10 * m.m21 - m.m11 * m.m20;
            float c10 = m.m02 * m.m21 - m.m01 * m.m22, c11 = m.m00 * m.m22 - m.m02 * m.m20, c12 = m.m01 * m.m20 - m.m00 * m.m21;
            float c20 = m.m01 * m.m12 - m.m02 * m.m11, c21 = m.m02 * m.m10 - m.m00 * m.m12, c22 = m.m00 * m.m11 - m.m01 * m.m10;
            float det = m.m00 * c00 + m.m01 * c01 + m.m02 * c02;
            Vector3 r = new Vector3(c00 * d.x + c01 * d.y + c02 * d.z, c10 * d.x + c11 * d.y + c12 * d.z, c20 * d.x + c21 * d.y + c22 * d.z);
            return (det < 0f ? -r : r).normalized;
        }
    }
}

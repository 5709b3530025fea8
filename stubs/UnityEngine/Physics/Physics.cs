// Stand-in for the Unity engine: Physics scene queries (raycasts, sphere casts, overlaps) and Physics2D.
using System.Collections.Generic;

namespace UnityEngine {
    public static partial class Physics {
        /// <summary>
        /// Every query walks the collider registry in awake order and drops colliders by their
        /// enabled flag, layer, trigger setting and active state. It then tests each world box
        /// before the exact PhysicsShape and keeps either the nearest hit or all of them. There is
        /// no broad phase, so each query costs time in proportion to the number of registered
        /// colliders.
        /// </summary>
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }
        public static bool queriesHitTriggers = true;
        public static float defaultContactOffset = 0.01f;

        private const float Inf = float.PositiveInfinity;

        // Collider bounds and queries read the transforms as they are, so there is nothing to sync.
        public static void SyncTransforms() { }

        // ---- Raycast ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            RaycastHit hit;
            return CastNearest(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out hit);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return CastNearest(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            RaycastHit hit;
            return CastNearest(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out hit);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return CastNearest(ray.origin, ray.direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return CastAll(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        // Fills results nearest first and returns how many were written.
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            List<RaycastHit> hits = CastAll(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
            int n = Mathf.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);
        }

        // ---- SphereCast (hit.distance is how far the sphere's center travelled) ----

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return CastNearest(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            RaycastHit hit;
            return CastNearest(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, out hit);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return CastNearest(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
        }

        // ---- Overlaps (default mask: all layers, as Unity) ----

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return Overlap(PhysicsShape.Capsule(position, position, radius), layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return Fill(Overlap(PhysicsShape.Capsule(position, position, radius), layerMask, queryTriggerInteraction), results);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) {
            return OverlapBox(center, halfExtents, Quaternion.identity);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return Overlap(PhysicsShape.Box(center, halfExtents, orientation), layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results) {
            return OverlapBoxNonAlloc(center, halfExtents, results, Quaternion.identity);
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return Fill(Overlap(PhysicsShape.Box(center, halfExtents, orientation), mask, queryTriggerInteraction), results);
        }

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return Overlap(PhysicsShape.Capsule(point0, point1, radius), layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) {
            return Fill(Overlap(PhysicsShape.Capsule(point0, point1, radius), layerMask, queryTriggerInteraction), results);
        }

        // ---- Shared query code: brute force over the live colliders ----

        private static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q) {
            if (!c.enabled || c == null) return false;
            GameObject go = c.gameObject;
            if (((1 << go.layer) & layerMask) == 0) return false;
            if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers))) return false;
            return go.activeInHierarchy;
        }

        private static bool CastNearest(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q, out RaycastHit hit) {
            hit = default(RaycastHit);
            float len = direction.magnitude;
            if (len < 1e-9f) return false;
            Vector3 dir = direction / len;
            bool found = false;
            List<Collider> list = Collider.all.items;
            for (int i = 0; i < list.Count; i++) {
                Collider c = list[i];
                PhysicsShape shape;
                float t;
                Vector3 point, normal, min, max;
                if (!Accepts(c, layerMask, q) || !c.GetShape(out shape, out min, out max)) continue;
                if (!RayHitsAabb(origin, dir, min, max, radius, found ? hit.m_Distance : maxDistance)) continue;
                if (!shape.Cast(origin, dir, radius, found ? hit.m_Distance : maxDistance, out t, out point, out normal)) continue;
                if (found && t >= hit.m_Distance) continue;
                found = true;
                hit.m_Point = point;
                hit.m_Normal = normal;
                hit.m_Distance = t;
                hit.m_Collider = c;
            }
            return found;
        }

        private static List<RaycastHit> CastAll(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q) {
            List<RaycastHit> hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (len < 1e-9f) return hits;
            Vector3 dir = direction / len;
            List<Collider> list = Collider.all.items;
            for (int i = 0; i < list.Count; i++) {
                Collider c = list[i];
                PhysicsShape shape;
                Vector3 min, max;
                RaycastHit hit = default(RaycastHit);
                if (!Accepts(c, layerMask, q) || !c.GetShape(out shape, out min, out max)) continue;
                if (!RayHitsAabb(origin, dir, min, max, radius, maxDistance)) continue;
                if (!shape.Cast(origin, dir, radius, maxDistance, out hit.m_Distance, out hit.m_Point, out hit.m_Normal)) continue;
                hit.m_Collider = c;
                hits.Add(hit);
            }
            // Hits are sorted by distance here, while Unity returns RaycastAll and RaycastNonAlloc
            // results in no set order, so code that leans on this order may behave differently in
            // the engine.
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits;
        }

        private static List<Collider> Overlap(PhysicsShape query, int layerMask, QueryTriggerInteraction q) {
            List<Collider> found = new List<Collider>();
            Vector3 qmin, qmax;
            query.GetAabb(out qmin, out qmax);
            List<Collider> list = Collider.all.items;
            for (int i = 0; i < list.Count; i++) {
                Collider c = list[i];
                PhysicsShape shape;
                Vector3 min, max;
                if (!Accepts(c, layerMask, q) || !c.GetShape(out shape, out min, out max)) continue;
                if (!AabbOverlap(qmin, qmax, min, max, 0f)) continue;
                if (PhysicsShape.Overlaps(query, shape)) found.Add(c);
            }
            return found;
        }

        private static int Fill(List<Collider> found, Collider[] results) {
            int n = Mathf.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        // Cheap pre-check: does the ray (or sphere sweep) pass through the box min-max within maxDistance?
        private static bool RayHitsAabb(Vector3 o, Vector3 d, Vector3 min, Vector3 max, float grow, float maxDistance) {
            float tmin = 0f, tmax = maxDistance;
            for (int i = 0; i < 3; i++) {
                float oi = o[i], di = d[i], lo = min[i] - grow, hi = max[i] + grow;
                if (Mathf.Abs(di) < 1e-9f) {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            return true;
        }

        internal static bool AabbOverlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax, float margin) {
            return amin.x <= bmax.x + margin && bmin.x <= amax.x + margin
                && amin.y <= bmax.y + margin && bmin.y <= amax.y + margin
                && amin.z <= bmax.z + margin && bmin.z <= amax.z + margin;
        }
    }

    // The game has no 2-D colliders, so 2-D queries find nothing.
    public static class Physics2D {
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = Physics.DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) {
            return null;
        }
    }
}

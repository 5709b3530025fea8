// Stand-in for the Unity engine: world-space collision shapes (oriented box, capsule/sphere) and their geometry tests.
using System;

namespace UnityEngine {
    // A box (center, unit axes, half extents) or a capsule (segment p0-p1 and radius; a sphere when p0 == p1).
    internal struct PhysicsShape {
        public bool isBox;
        public Vector3 center;
        public Vector3 ax, ay, az;
        public Vector3 half;
        public Vector3 p0, p1;
        public float radius;

        public static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
        public static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)); }
        public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)); }

        public static PhysicsShape Box(Vector3 center, Vector3 halfExtents, Quaternion rotation) {
            PhysicsShape s = default(PhysicsShape);
            s.isBox = true;
            s.center = center;
            s.ax = rotation * Vector3.right;
            s.ay = rotation * Vector3.up;
            s.az = rotation * Vector3.forward;
            s.half = Abs(halfExtents);
            return s;
        }

        // A local box (center, size) of a transform, scaled by lossyScale and rotated by the transform.
        public static PhysicsShape FromBox(Transform t, Vector3 localCenter, Vector3 localSize) {
            Vector3 c, scale;
            Quaternion rot;
            WorldPose(t, localCenter, out c, out rot, out scale);
            return Box(c, Mul(localSize, scale) * 0.5f, rot);
        }

        // One walk up the hierarchy: a local point in world space, the world rotation and the lossy scale.
        public static void WorldPose(Transform t, Vector3 localPoint, out Vector3 point, out Quaternion rotation, out Vector3 scale) {
            point = localPoint;
            rotation = Quaternion.identity;
            scale = Vector3.one;
            // Unity's lossyScale accounts for parent rotations when scales are non-uniform, but
            // this stub multiplies the localScale values component by component. For example, a
            // parent scaled (2,1,1) with a child turned 90° about Z gives about (1,2,1) in Unity
            // and (2,1,1) here.
            for (; t != null; t = t.parent) {
                Vector3 ls = t.localScale;
                Quaternion lr = t.localRotation;
                point = t.localPosition + lr * Mul(ls, point);
                rotation = lr * rotation;
                scale = Mul(scale, ls);
            }
        }

        public static PhysicsShape Capsule(Vector3 p0, Vector3 p1, float radius) {
            PhysicsShape s = default(PhysicsShape);
            s.p0 = p0;
            s.p1 = p1;
            s.center = (p0 + p1) * 0.5f;
            s.radius = Mathf.Abs(radius);
            return s;
        }

        public Vector3 Axis(int i) { return i == 0 ? ax : i == 1 ? ay : az; }
        Vector3 ToLocal(Vector3 v) { return new Vector3(Vector3.Dot(v, ax), Vector3.Dot(v, ay), Vector3.Dot(v, az)); }
        Vector3 FromLocal(Vector3 l) { return ax * l.x + ay * l.y + az * l.z; }

        public void GetAabb(out Vector3 min, out Vector3 max) {
            if (isBox) {
                Vector3 e = Abs(ax) * half.x + Abs(ay) * half.y + Abs(az) * half.z;
                min = center - e;
                max = center + e;
            } else {
                Vector3 r = new Vector3(radius, radius, radius);
                min = Min(p0, p1) - r;
                max = Max(p0, p1) + r;
            }
        }

        // ---- Closest points ----

        public Vector3 ClosestPointOnBox(Vector3 p) {
            Vector3 local = ToLocal(p - center);
            local.x = Mathf.Clamp(local.x, -half.x, half.x);
            local.y = Mathf.Clamp(local.y, -half.y, half.y);
            local.z = Mathf.Clamp(local.z, -half.z, half.z);
            return center + FromLocal(local);
        }

        public static Vector3 ClosestPointOnSegment(Vector3 a, Vector3 b, Vector3 p) {
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            if (len2 < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        // Closest points between segments a0-a1 and b0-b1.
        public static void ClosestSegmentSegment(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1, out Vector3 pa, out Vector3 pb) {
            Vector3 d1 = a1 - a0, d2 = b1 - b0, r = a0 - b0;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            if (a < 1e-12f && e < 1e-12f) { pa = a0; pb = b0; return; }
            if (a < 1e-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
            else {
                float c = Vector3.Dot(d1, r);
                if (e < 1e-12f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            pa = a0 + d1 * s;
            pb = b0 + d2 * t;
        }

        // Point of segment a-b nearest to this box (the distance is convex along the segment: ternary search).
        public Vector3 SegmentPointNearestBox(Vector3 a, Vector3 b) {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40 && (b - a).sqrMagnitude > 1e-12f; i++) {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                Vector3 q1 = Vector3.Lerp(a, b, m1), q2 = Vector3.Lerp(a, b, m2);
                if ((q1 - ClosestPointOnBox(q1)).sqrMagnitude <= (q2 - ClosestPointOnBox(q2)).sqrMagnitude) hi = m2;
                else lo = m1;
            }
            return Vector3.Lerp(a, b, (lo + hi) * 0.5f);
        }

        // ---- Overlap and penetration ----

        public static bool Overlaps(PhysicsShape a, PhysicsShape b) {
            Vector3 n, point;
            float depth;
            return Penetration(a, b, out n, out depth, out point) && depth >= 0f;
        }

        // Depth > 0 when overlapping (negative: separation for nearby shapes). The normal pushes a out of b;
        // point lies midway between the two surfaces. Returns false when the shapes are clearly apart.
        public static bool Penetration(PhysicsShape a, PhysicsShape b, out Vector3 normal, out float depth, out Vector3 point) {
            // PhysX can report several contact points per pair, but this stub gives one normal,
            // one depth and one point.
            if (a.isBox && b.isBox) return BoxBox(a, b, out normal, out depth, out point);
            if (!a.isBox && !b.isBox) {
                Vector3 pa, pb;
                ClosestSegmentSegment(a.p0, a.p1, b.p0, b.p1, out pa, out pb);
                Vector3 d = pa - pb;
                float dist = d.magnitude;
                normal = dist > 1e-6f ? d / dist : Vector3.up;
                depth = a.radius + b.radius - dist;
                point = ((pa - normal * a.radius) + (pb + normal * b.radius)) * 0.5f;
                return true;
            }
            if (a.isBox) {
                bool r = CapsuleBox(b, a, out normal, out depth, out point);
                normal = -normal;
                return r;
            }
            return CapsuleBox(a, b, out normal, out depth, out point);
        }

        private static bool CapsuleBox(PhysicsShape cap, PhysicsShape box, out Vector3 normal, out float depth, out Vector3 point) {
            Vector3 ps = box.SegmentPointNearestBox(cap.p0, cap.p1);
            Vector3 q = box.ClosestPointOnBox(ps);
            Vector3 d = ps - q;
            float dist = d.magnitude;
            if (dist > 1e-6f) {
                normal = d / dist;
                depth = cap.radius - dist;
                point = (q + ps - normal * cap.radius) * 0.5f;
                return true;
            }
            // The segment reaches inside the box: leave through the nearest face.
            Vector3 local = box.ToLocal(ps - box.center);
            int axis = 0;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++) {
                float gap = box.half[i] - Mathf.Abs(local[i]);
                if (gap < best) { best = gap; axis = i; }
            }
            normal = box.Axis(axis) * (local[axis] < 0f ? -1f : 1f);
            depth = best + cap.radius;
            point = ps;
            return true;
        }

        // Separating-axis test of two oriented boxes; the axis of least overlap gives the normal.
        private static bool BoxBox(PhysicsShape a, PhysicsShape b, out Vector3 normal, out float depth, out Vector3 point) {
            Span<Vector3> axes = stackalloc Vector3[15];
            for (int i = 0; i < 3; i++) {
                axes[i] = a.Axis(i);
                axes[3 + i] = b.Axis(i);
            }
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    axes[6 + i * 3 + j] = Vector3.Cross(axes[i], axes[3 + j]);
            Vector3 offset = a.center - b.center;
            depth = float.MaxValue;
            normal = Vector3.up;
            for (int k = 0; k < 15; k++) {
                Vector3 l = axes[k];
                float len = l.magnitude;
                if (len < 1e-5f) continue;
                l /= len;
                float ra = a.half.x * Mathf.Abs(Vector3.Dot(axes[0], l)) + a.half.y * Mathf.Abs(Vector3.Dot(axes[1], l)) + a.half.z * Mathf.Abs(Vector3.Dot(axes[2], l));
                float rb = b.half.x * Mathf.Abs(Vector3.Dot(axes[3], l)) + b.half.y * Mathf.Abs(Vector3.Dot(axes[4], l)) + b.half.z * Mathf.Abs(Vector3.Dot(axes[5], l));
                float dist = Vector3.Dot(offset, l);
                float overlap = ra + rb - Mathf.Abs(dist);
                // Face axes win ties so resting boxes get clean normals.
                if (overlap < depth - 1e-5f) {
                    depth = overlap;
                    normal = dist < 0f ? -l : l;
                }
            }
            Vector3 amin, amax, bmin, bmax;
            a.GetAabb(out amin, out amax);
            b.GetAabb(out bmin, out bmax);
            point = (Max(amin, bmin) + Min(amax, bmax)) * 0.5f;
            return true;
        }

        // ---- Ray and sphere casts ----

        // Ray (unit direction) or a sphere of sweepRadius moving along it. A shape the ray or sphere starts
        // inside of is not hit (as Unity). point is on this shape's surface; normal points out of it.
        public bool Cast(Vector3 origin, Vector3 dir, float sweepRadius, float maxDistance, out float t, out Vector3 point, out Vector3 normal) {
            t = 0f;
            point = normal = Vector3.zero;
            if (isBox) {
                Vector3 q = ClosestPointOnBox(origin);
                if ((origin - q).sqrMagnitude <= sweepRadius * sweepRadius) return false;
                float best = float.MaxValue;
                if (sweepRadius <= 0f) {
                    RayBox(origin, dir, half, ref best);
                } else {
                    // Box grown by a sphere = union of three face-grown boxes and twelve edge capsules.
                    for (int i = 0; i < 3; i++) {
                        Vector3 h = half;
                        h[i] += sweepRadius;
                        RayBox(origin, dir, h, ref best);
                    }
                    for (int i = 0; i < 3; i++) {
                        int j = (i + 1) % 3, k = (i + 2) % 3;
                        for (int sj = -1; sj <= 1; sj += 2)
                            for (int sk = -1; sk <= 1; sk += 2) {
                                Vector3 e0 = Vector3.zero, e1 = Vector3.zero;
                                e0[i] = -half[i]; e1[i] = half[i];
                                e0[j] = e1[j] = sj * half[j];
                                e0[k] = e1[k] = sk * half[k];
                                float tc;
                                if (RayCapsule(origin, dir, center + FromLocal(e0), center + FromLocal(e1), sweepRadius, out tc) && tc < best) best = tc;
                            }
                    }
                }
                if (best > maxDistance) return false;
                t = best;
                Vector3 at = origin + dir * t;
                point = ClosestPointOnBox(at);
                if (sweepRadius > 0f && (at - point).sqrMagnitude > 1e-10f) normal = (at - point).normalized;
                else normal = BoxFaceNormal(point);
                return true;
            } else {
                float r = radius + sweepRadius;
                Vector3 c0 = ClosestPointOnSegment(p0, p1, origin);
                if ((origin - c0).sqrMagnitude <= r * r) return false;
                if (!RayCapsule(origin, dir, p0, p1, r, out t) || t > maxDistance) return false;
                Vector3 at = origin + dir * t;
                Vector3 axisPoint = ClosestPointOnSegment(p0, p1, at);
                normal = (at - axisPoint).normalized;
                point = axisPoint + normal * radius;
                return true;
            }
        }

        // Slab test against a box of this orientation with the given half extents; keeps the nearest entry.
        private void RayBox(Vector3 origin, Vector3 dir, Vector3 h, ref float best) {
            Vector3 o = ToLocal(origin - center), d = ToLocal(dir);
            float tmin = float.MinValue, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++) {
                if (Mathf.Abs(d[i]) < 1e-9f) {
                    if (o[i] < -h[i] || o[i] > h[i]) return;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return;
            }
            if (tmin >= 0f && tmin < best) best = tmin;
        }

        private Vector3 BoxFaceNormal(Vector3 surfacePoint) {
            Vector3 local = ToLocal(surfacePoint - center);
            int axis = 0;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++) {
                float gap = half[i] - Mathf.Abs(local[i]);
                if (gap < best) { best = gap; axis = i; }
            }
            return Axis(axis) * (local[axis] < 0f ? -1f : 1f);
        }

        // Entry distance of a ray (unit direction, origin outside) into a capsule.
        private static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t) {
            t = float.MaxValue;
            float ts;
            if (RaySphere(o, d, a, r, out ts) && ts < t) t = ts;
            if (RaySphere(o, d, b, r, out ts) && ts < t) t = ts;
            Vector3 ba = b - a, oa = o - a;
            float baba = Vector3.Dot(ba, ba);
            if (baba > 1e-12f) {
                float bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
                float k2 = baba - bard * bard;
                float k1 = baba * Vector3.Dot(oa, d) - baoa * bard;
                float k0 = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
                float h = k1 * k1 - k2 * k0;
                if (k2 > 1e-12f && h >= 0f) {
                    float tc = (-k1 - Mathf.Sqrt(h)) / k2;
                    float y = baoa + tc * bard;
                    if (tc >= 0f && y > 0f && y < baba && tc < t) t = tc;
                }
            }
            return t < float.MaxValue;
        }

        private static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t) {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d);
            float h = b * b - (Vector3.Dot(oc, oc) - r * r);
            t = h >= 0f ? -b - Mathf.Sqrt(h) : -1f;
            return t >= 0f;
        }
    }
}

// Stand-in for the Unity engine: Physics.Simulate (rigidbody steps, simple contacts, trigger and collision messages).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public static partial class Physics {
        // A live collider with its world shape for this step.
        private struct Entry {
            public Collider collider;
            public Rigidbody body;
            public PhysicsShape shape;
            public Vector3 min, max;
        }

        // Two colliders in contact (or overlapping a trigger) during a step.
        private sealed class Pair {
            public Collider a, b;
            public Rigidbody bodyA, bodyB;
            public bool trigger;
            public Vector3 normal;   // pushes a away from b
            public Vector3 point;
            public float depth;
        }

        private sealed class PairComparer : IEqualityComparer<Pair> {
            public bool Equals(Pair x, Pair y) {
                return x.trigger == y.trigger
                    && ((ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b)) || (ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a)));
            }
            public int GetHashCode(Pair p) {
                return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b);
            }
        }

        private static List<Pair> s_Pairs = new List<Pair>();
        private static HashSet<Pair> s_PairSet = new HashSet<Pair>(new PairComparer());
        private static Entry[] s_Entries = new Entry[64];
        private static int s_Count;

        private static readonly string[] TriggerMessages = { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" };
        private static readonly string[] CollisionMessages = { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" };

        // Called by the engine loop once per frame after FixedUpdate.
        public static void Simulate(float step) {
            List<Rigidbody> bodies = new List<Rigidbody>(Rigidbody.all.items);
            if (bodies.Count == 0 && s_Pairs.Count == 0) return;

            // 1. Move the bodies.
            foreach (Rigidbody body in bodies)
                if (body != null && body.gameObject.activeInHierarchy) body.Integrate(step, s_Gravity);

            // 2. World shapes of every live collider.
            s_Count = 0;
            foreach (Collider c in Collider.all.items) {
                if (!c.IsLive) continue;
                if (s_Count == s_Entries.Length) System.Array.Resize(ref s_Entries, s_Count * 2);
                ref Entry e = ref s_Entries[s_Count];
                e.collider = c;
                if (!c.GetShape(out e.shape, out e.min, out e.max)) continue;
                e.body = c.attachedRigidbody;
                s_Count++;
            }

            // 3. Push dynamic bodies out of static and kinematic colliders.
            for (int i = 0; i < s_Count; i++) {
                Rigidbody body = s_Entries[i].body;
                if (body == null || !body.IsDynamic || body.IsSleeping() || !body.detectCollisions || s_Entries[i].collider.isTrigger) continue;
                ref Entry e = ref s_Entries[i];
                for (int j = 0; j < s_Count; j++) {
                    ref Entry other = ref s_Entries[j];
                    if (!AabbOverlap(e.min, e.max, other.min, other.max, 0f)) continue;
                    if (other.collider.isTrigger || ReferenceEquals(other.body, body)) continue;
                    // Only static and kinematic colliders push a dynamic body out here. Unity's
                    // solver would also separate two dynamic bodies; this stub lets them pass
                    // through each other, though step 4 still reports their contact.
                    if (other.body != null && (other.body.IsDynamic || !other.body.detectCollisions)) continue;
                    Vector3 n, point;
                    float depth;
                    if (!PhysicsShape.Penetration(e.shape, other.shape, out n, out depth, out point) || depth <= 0f) continue;
                    body.PushOut(n, depth, (e.max - e.min).magnitude * 0.5f);
                    RefreshShapes(body);
                }
            }
            foreach (Rigidbody body in bodies)
                if (body != null && body.gameObject.activeInHierarchy) body.UpdateSleep(step);

            // 4. Find the pairs in contact: at least one side has a Rigidbody.
            List<Pair> current = new List<Pair>();
            HashSet<Pair> currentSet = new HashSet<Pair>(new PairComparer());
            for (int i = 0; i < s_Count; i++) {
                ref Entry e = ref s_Entries[i];
                if (e.body == null || !e.body.detectCollisions) continue;
                for (int j = 0; j < s_Count; j++) {
                    ref Entry other = ref s_Entries[j];
                    if (!AabbOverlap(e.min, e.max, other.min, other.max, defaultContactOffset)) continue;
                    if (j == i || ReferenceEquals(other.body, e.body)) continue;
                    if (other.body != null && (j < i || !other.body.detectCollisions)) continue;
                    bool trigger = e.collider.isTrigger || other.collider.isTrigger;
                    if (!trigger && !e.body.IsDynamic && (other.body == null || !other.body.IsDynamic)) continue;
                    float margin = trigger ? 0f : defaultContactOffset;
                    if (!AabbOverlap(e.min, e.max, other.min, other.max, margin)) continue;
                    Pair p = new Pair { a = e.collider, b = other.collider, bodyA = e.body, bodyB = other.body, trigger = trigger };
                    if (!PhysicsShape.Penetration(e.shape, other.shape, out p.normal, out p.depth, out p.point)) continue;
                    if (trigger ? p.depth < 0f : p.depth <= -margin) continue;
                    if (currentSet.Add(p)) current.Add(p);
                }
            }

            // 5. Messages: Enter/Stay for current pairs, Exit for pairs that ended (or lost a side).
            List<Pair> previous = s_Pairs;
            HashSet<Pair> previousSet = s_PairSet;
            s_Pairs = current;
            s_PairSet = currentSet;
            foreach (Pair p in current) {
                bool stay = previousSet.Contains(p);
                if (!stay && !p.trigger) WakeOnContact(p);
                Send(p, stay ? 1 : 0);
            }
            foreach (Pair p in previous) {
                if (currentSet.Contains(p)) continue;
                if (p.bodyA != null) p.bodyA.WakeUp();
                if (p.bodyB != null) p.bodyB.WakeUp();
                Send(p, 2);
            }
        }

        private static void RefreshShapes(Rigidbody body) {
            for (int k = 0; k < s_Count; k++) {
                ref Entry e = ref s_Entries[k];
                if (!ReferenceEquals(e.body, body)) continue;
                e.collider.GetShape(out e.shape, out e.min, out e.max);
            }
        }

        // A sleeping body touched by something moving wakes up.
        private static void WakeOnContact(Pair p) {
            if (p.bodyA != null && p.bodyB != null) {
                if (!p.bodyA.IsSleeping()) p.bodyB.WakeUp();
                if (!p.bodyB.IsSleeping()) p.bodyA.WakeUp();
            }
        }

        private static void Send(Pair p, int phase) {
            if (p.trigger) {
                SendTo(p.a, p.bodyA, TriggerMessages[phase], p.b);
                SendTo(p.b, p.bodyB, TriggerMessages[phase], p.a);
            } else {
                SendTo(p.a, p.bodyA, CollisionMessages[phase], MakeCollision(p, true, phase == 2));
                SendTo(p.b, p.bodyB, CollisionMessages[phase], MakeCollision(p, false, phase == 2));
            }
        }

        // To the collider's object, and to its Rigidbody's object when that is another one.
        private static void SendTo(Collider self, Rigidbody body, string message, object arg) {
            if (self == null) return;
            GameObject go = self.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // The Collision seen by one side: it describes the other side; the normal points towards this side.
        private static Collision MakeCollision(Pair p, bool forA, bool exit) {
            Collider self = forA ? p.a : p.b, other = forA ? p.b : p.a;
            Rigidbody selfBody = forA ? p.bodyA : p.bodyB, otherBody = forA ? p.bodyB : p.bodyA;
            Vector3 normal = forA ? p.normal : -p.normal;
            Collision c = new Collision();
            c.m_Collider = other;
            c.m_Rigidbody = otherBody;
            Vector3 vSelf = selfBody != null ? selfBody.stepVelocity : Vector3.zero;
            Vector3 vOther = otherBody != null ? otherBody.stepVelocity : Vector3.zero;
            c.m_RelativeVelocity = vOther - vSelf;
            if (exit) return c;
            float mSelf = selfBody != null && selfBody.IsDynamic ? selfBody.mass : 0f;
            float mOther = otherBody != null && otherBody.IsDynamic ? otherBody.mass : 0f;
            // Unity reports the impulse its solver actually applied, but this stub estimates one
            // from the closing speed along the normal and the reduced mass. For example, masses 2
            // and 6 give 1.5, and a closing speed of 4 gives an impulse of 6. With one side static
            // or kinematic, that side's mass counts as 0, so the dynamic side's mass is used.
            float effectiveMass = mSelf > 0f && mOther > 0f ? mSelf * mOther / (mSelf + mOther) : Mathf.Max(mSelf, mOther);
            c.m_Impulse = normal * (Mathf.Max(0f, Vector3.Dot(c.m_RelativeVelocity, normal)) * effectiveMass);
            ContactPoint cp = new ContactPoint();
            cp.m_Point = p.point;
            cp.m_Normal = normal;
            cp.m_ThisCollider = self;
            cp.m_OtherCollider = other;
            cp.m_Separation = -p.depth;
            // Unity can list several contacts per collision, but this stub always gives exactly
            // one.
            c.m_Contacts = new ContactPoint[] { cp };
            return c;
        }
    }
}

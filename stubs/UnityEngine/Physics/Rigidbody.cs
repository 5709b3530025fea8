// Stand-in for the Unity engine: Rigidbody (a simple integrator driven by Physics.Simulate), with the friction of
// Unity's default physic material at its contacts and sleeping below its energy threshold.
using System;

namespace UnityEngine {
    public class Rigidbody : Component {
        internal static readonly PhysicsRegistry<Rigidbody> all = new PhysicsRegistry<Rigidbody>();

        // Run-time state is not copied by Instantiate (Unity does not serialise it).
        [NonSerialized] private Vector3 m_Velocity;
        [NonSerialized] private Vector3 m_AngularVelocity;
        [NonSerialized] private bool m_Sleeping;
        [NonSerialized] private float m_StillTime;     // how long the energy has stayed under the threshold
        private float m_Mass = 1f;

        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool detectCollisions = true;
        public float maxAngularVelocity = 7f;
        public RigidbodyConstraints constraints;

        // Pending changes, applied at the next physics step.
        [NonSerialized] private Vector3 accel;          // from Force/Acceleration, per second
        [NonSerialized] private Vector3 deltaV;         // from Impulse/VelocityChange
        [NonSerialized] private Vector3 angularAccel;
        [NonSerialized] private Vector3 deltaW;
        [NonSerialized] private bool hasMovePosition, hasMoveRotation;
        [NonSerialized] private Vector3 movePosition;
        [NonSerialized] private Quaternion moveRotation;
        private bool m_IsKinematic;

        // Velocity after integration, before contacts removed parts of it (for Collision.relativeVelocity).
        [NonSerialized] internal Vector3 stepVelocity;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }
        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(1e-7f, value); } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; m_Sleeping = false; } }

        public bool freezeRotation {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set {
                if (value) constraints |= RigidbodyConstraints.FreezeRotation;
                else constraints &= ~RigidbodyConstraints.FreezeRotation;
            }
        }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MovePosition(Vector3 position) {
            movePosition = position;
            hasMovePosition = true;
            m_Sleeping = false;
        }

        public void MoveRotation(Quaternion rot) {
            moveRotation = rot;
            hasMoveRotation = true;
            m_Sleeping = false;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
            if (m_IsKinematic) return;
            switch (mode) {
                case ForceMode.Force: accel += force / m_Mass; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: deltaV += force / m_Mass; break;
                default: deltaV += force; break;
            }
            m_Sleeping = false;
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) {
            AddForce(new Vector3(x, y, z), mode);
        }

        // No inertia tensor is modelled: torque is divided by the mass.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) {
            if (m_IsKinematic) return;
            switch (mode) {
                case ForceMode.Force: angularAccel += torque / m_Mass; break;
                case ForceMode.Acceleration: angularAccel += torque; break;
                case ForceMode.Impulse: deltaW += torque / m_Mass; break;
                default: deltaW += torque; break;
            }
            m_Sleeping = false;
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) {
            AddTorque(new Vector3(x, y, z), mode);
        }

        // A sleeping body stays put until a force, a velocity, a move or a contact wakes it.
        public void Sleep() {
            m_StillTime = 0f;
            m_Velocity = Vector3.zero;
            m_AngularVelocity = Vector3.zero;
            m_Sleeping = true;
        }

        public void WakeUp() { m_Sleeping = false; }
        public bool IsSleeping() { return m_Sleeping; }

        internal bool IsDynamic { get { return !m_IsKinematic; } }

        // One step of semi-implicit Euler with drag and constraints.
        internal void Integrate(float step, Vector3 gravity) {
            Transform t = transform;
            if (hasMovePosition) t.position = movePosition;
            if (hasMoveRotation) t.rotation = moveRotation;
            bool moved = hasMovePosition;
            hasMovePosition = hasMoveRotation = false;
            if (m_IsKinematic || m_Sleeping) {
                accel = deltaV = angularAccel = deltaW = Vector3.zero;
                stepVelocity = m_IsKinematic ? Vector3.zero : m_Velocity;
                return;
            }

            Vector3 v = m_Velocity + deltaV + (accel + (useGravity ? gravity : Vector3.zero)) * step;
            v *= Mathf.Max(0f, 1f - drag * step);
            Vector3 w = m_AngularVelocity + deltaW + angularAccel * step;
            w *= Mathf.Max(0f, 1f - angularDrag * step);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            accel = deltaV = angularAccel = deltaW = Vector3.zero;

            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            m_Velocity = v;
            m_AngularVelocity = w;
            stepVelocity = v;

            if (!moved && v.sqrMagnitude > 0f) t.position = t.position + v * step;
            float speed = w.magnitude;
            if (speed > 1e-9f) t.rotation = Quaternion.AngleAxis(speed * step * Mathf.Rad2Deg, w / speed) * t.rotation;
        }

        // Unity's default physic material: friction 0.6 (static and dynamic), averaged between the two colliders,
        // so 0.6 at every contact here; no bounce.
        internal const float DefaultFriction = 0.6f;
        // The mass-normalised kinetic energy below which a body goes to sleep (Physics.sleepThreshold's default);
        // as in PhysX, which Unity runs, it falls asleep once it has stayed under it for 0.4 s.
        private const float SleepThreshold = 0.005f;
        private const float SleepDelay = 0.4f;

        // Contact response: move out along the normal and drop the velocity going into the surface. That dropped
        // velocity is the contact's impulse (per unit of mass): friction takes the friction coefficient times it
        // off the sliding velocity, and stops the sliding when it is smaller (static friction). It brakes the
        // spin the same way at the collider's radius (no inertia tensor is modelled).
        internal void PushOut(Vector3 normal, float depth, float radius) {
            Vector3 push = normal * depth;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) push.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) push.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) push.z = 0f;
            Transform t = transform;
            t.position = t.position + push;
            float into = Vector3.Dot(m_Velocity, normal);
            if (into >= 0f) return;
            m_Velocity -= normal * into;
            float brake = DefaultFriction * -into;
            Vector3 sliding = m_Velocity - normal * Vector3.Dot(m_Velocity, normal);
            float speed = sliding.magnitude;
            m_Velocity -= speed <= brake ? sliding : sliding * (brake / speed);
            float spin = m_AngularVelocity.magnitude, spinBrake = radius > 0f ? brake / radius : spin;
            m_AngularVelocity = spin <= spinBrake ? Vector3.zero : m_AngularVelocity * (1f - spinBrake / spin);
        }

        // After a step's contacts: a body whose energy stayed under the threshold long enough sleeps.
        internal void UpdateSleep(float step) {
            if (m_IsKinematic || m_Sleeping) return;
            float energy = 0.5f * (m_Velocity.sqrMagnitude + m_AngularVelocity.sqrMagnitude);
            m_StillTime = energy < SleepThreshold ? m_StillTime + step : 0f;
            if (m_StillTime >= SleepDelay) Sleep();
        }

        internal void Awake() { all.Add(this); }
        internal void OnEnable() { m_Sleeping = false; }
        internal void OnDestroy() { all.Remove(this); }
    }
}

// Stand-in for the Unity engine: ParticleSystem with its write-through modules, MinMaxCurve/MinMaxGradient and particle enums.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public enum ParticleSystemStopBehavior {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemSimulationSpace {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public enum ParticleSystemStopAction {
        None = 0,
        Disable = 1,
        Destroy = 2,
        Callback = 3
    }

    public enum ParticleSystemCurveMode {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemScalingMode {
        Hierarchy = 0,
        Local = 1,
        Shape = 2
    }

    public enum ParticleSystemShapeType {
        Sphere = 0,
        Hemisphere = 2,
        Cone = 4,
        Box = 5,
        Mesh = 6,
        ConeVolume = 8,
        Circle = 10,
        SingleSidedEdge = 12,
        MeshRenderer = 13,
        SkinnedMeshRenderer = 14,
        BoxShell = 15,
        BoxEdge = 16,
        Donut = 17,
        Rectangle = 18,
        Sprite = 19,
        SpriteRenderer = 20
    }

    // Particles are only counted: emission rate × time while emitting, each particle living
    // startLifetime, capped by maxParticles. Modules are views that write through to their system.
    public sealed class ParticleSystem : Component {
        // Main module.
        private float m_Duration = 5f;
        private bool m_Loop = true;
        private MinMaxCurve m_StartLifetime = 5f;
        /// <summary>
        /// Start speed, size, rotation, colour, gravity, simulation space and scaling mode are only
        /// stored here and never read by the simulation. Unity applies them to each particle it
        /// spawns.
        /// </summary>
        private MinMaxCurve m_StartSpeed = 5f;
        private MinMaxCurve m_StartSize = 1f;
        private MinMaxCurve m_StartRotation = 0f;
        private MinMaxGradient m_StartColor = Color.white;
        private MinMaxCurve m_GravityModifier = 0f;
        private ParticleSystemSimulationSpace m_SimulationSpace = ParticleSystemSimulationSpace.Local;
        private ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;
        private ParticleSystemStopAction m_StopAction = ParticleSystemStopAction.None;
        private float m_SimulationSpeed = 1f;
        private bool m_PlayOnAwake = true;
        private bool m_UseUnscaledTime;
        private int m_MaxParticles = 1000;

        // Emission module.
        private bool m_EmissionEnabled = true;
        private MinMaxCurve m_RateOverTime = 10f;
        /// <summary>
        /// Rate over distance is stored but never emits in this stub, unlike Unity, which emits as
        /// the system moves.
        /// </summary>
        private MinMaxCurve m_RateOverDistance = 0f;

        // Shape module.
        private bool m_ShapeEnabled = true;
        /// <summary>
        /// The shape settings are only stored and steer nothing here. Unity places new particles by
        /// them.
        /// </summary>
        private ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
        private float m_Radius = 1f;
        private float m_Angle = 25f;
        private float m_Length = 5f;
        private float m_Arc = 360f;
        private Vector3 m_ShapePosition = Vector3.zero;
        private Vector3 m_ShapeRotation = Vector3.zero;
        private Vector3 m_ShapeScale = Vector3.one;

        // Simulation state. m_Playing stays true after Stop while particles are still alive.
        private bool m_Playing;
        private bool m_Paused;
        private bool m_Emitting;
        private float m_Time;
        private float m_Clock;
        private float m_EmitDebt;
        private readonly List<float> m_DeathTimes = new List<float>();

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused && m_DeathTimes.Count == 0; } }
        public bool isEmitting { get { return m_Playing && m_Emitting && !m_Paused; } }
        public int particleCount { get { return m_DeathTimes.Count; } }

        public float time {
            get { return m_Time; }
            set { m_Time = Mathf.Max(0f, value); }
        }

        public void Play(bool withChildren = true) {
            foreach (var ps in Family(withChildren)) ps.PlaySelf();
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) {
            foreach (var ps in Family(withChildren)) ps.StopSelf(stopBehavior);
        }

        public void Pause(bool withChildren = true) {
            foreach (var ps in Family(withChildren)) {
                if (ps.m_Playing) ps.m_Paused = true;
            }
        }

        public void Clear(bool withChildren = true) {
            foreach (var ps in Family(withChildren)) ps.m_DeathTimes.Clear();
        }

        public bool IsAlive(bool withChildren = true) {
            foreach (var ps in Family(withChildren)) {
                if (ps.m_Playing || ps.m_DeathTimes.Count > 0) return true;
            }
            return false;
        }

        // Fast-forwards by t seconds and leaves the system paused.
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true) {
            foreach (var ps in Family(withChildren)) {
                if (restart) {
                    ps.m_DeathTimes.Clear();
                    ps.m_Time = 0f;
                    ps.m_EmitDebt = 0f;
                    ps.m_Emitting = true;
                }
                ps.m_Playing = true;
                ps.m_Paused = false;
                // The whole span advances in one step whatever fixedTimeStep says. In Unity,
                // fixedTimeStep true steps the simulation in fixed-delta increments.
                ps.Advance(t);
                ps.m_Paused = true;
            }
        }

        public void Emit(int count) {
            // For TwoConstants or TwoCurves lifetimes, every particle gets the midpoint through
            // Evaluate's 0.5 factor. Unity picks a random value between min and max for each
            // particle.
            float life = m_StartLifetime.Evaluate(Progress());
            for (int i = 0; i < count && m_DeathTimes.Count < m_MaxParticles; i++) m_DeathTimes.Add(m_Clock + life);
        }

        private List<ParticleSystem> Family(bool withChildren) {
            var list = new List<ParticleSystem> { this };
            if (withChildren && gameObject != null) {
                foreach (var ps in GetComponentsInChildren<ParticleSystem>()) {
                    if (ps != this) list.Add(ps);
                }
            }
            return list;
        }

        private void PlaySelf() {
            if (m_Paused) {
                m_Paused = false;
                return;
            }
            if (m_Playing && m_Emitting) return;
            m_Playing = true;
            m_Emitting = true;
            m_Time = 0f;
            m_EmitDebt = 0f;
        }

        private void StopSelf(ParticleSystemStopBehavior stopBehavior) {
            m_Paused = false;
            m_Emitting = false;
            m_Time = 0f;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) m_DeathTimes.Clear();
            if (m_Playing && m_DeathTimes.Count == 0) {
                m_Playing = false;
                Finished();
            }
        }

        private float Progress() {
            return m_Duration > 0f ? Mathf.Clamp01(m_Time / m_Duration) : 0f;
        }

        private void Advance(float dt) {
            m_Clock += dt;
            m_DeathTimes.RemoveAll(d => d <= m_Clock);
            if (m_Playing && m_Emitting) {
                if (m_EmissionEnabled) {
                    m_EmitDebt += Mathf.Max(0f, m_RateOverTime.Evaluate(Progress())) * dt;
                    // Emission is smoothed through the fractional debt carried between frames,
                    // with no bursts. For example, a rate of 10 over a 0.25 s step gives 2
                    // particles, and 0.5 carries to the next step.
                    int count = (int)m_EmitDebt;
                    m_EmitDebt -= count;
                    Emit(count);
                }
                m_Time += dt;
                if (m_Time >= m_Duration) {
                    if (m_Loop) {
                        m_Time = m_Duration > 0f ? m_Time % m_Duration : 0f;
                    } else {
                        m_Time = m_Duration;
                        m_Emitting = false;
                    }
                }
            }
            if (m_Playing && !m_Emitting && m_DeathTimes.Count == 0) {
                m_Playing = false;
                Finished();
            }
        }

        private void Finished() {
            switch (m_StopAction) {
                case ParticleSystemStopAction.Disable: gameObject.SetActive(false); break;
                case ParticleSystemStopAction.Destroy: Destroy(gameObject); break;
                case ParticleSystemStopAction.Callback: gameObject.SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver); break;
            }
        }

        private void OnEnable() {
            if (m_PlayOnAwake) PlaySelf();
        }

        private void OnDisable() {
            m_Playing = false;
            m_Paused = false;
            m_Emitting = false;
            m_DeathTimes.Clear();
        }

        private void Update() {
            if (m_Paused) return;
            Advance((m_UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * m_SimulationSpeed);
        }

        public struct MainModule {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = Mathf.Max(0.05f, value); } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public float startLifetimeMultiplier { get { return m_System.m_StartLifetime.multiplier; } set { m_System.m_StartLifetime.multiplier = value; } }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxCurve startRotation { get { return m_System.m_StartRotation; } set { m_System.m_StartRotation = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            public MinMaxCurve gravityModifier { get { return m_System.m_GravityModifier; } set { m_System.m_GravityModifier = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_System.m_SimulationSpace; } set { m_System.m_SimulationSpace = value; } }
            public ParticleSystemScalingMode scalingMode { get { return m_System.m_ScalingMode; } set { m_System.m_ScalingMode = value; } }
            public ParticleSystemStopAction stopAction { get { return m_System.m_StopAction; } set { m_System.m_StopAction = value; } }
            public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
            public bool playOnAwake { get { return m_System.m_PlayOnAwake; } set { m_System.m_PlayOnAwake = value; } }
            public bool useUnscaledTime { get { return m_System.m_UseUnscaledTime; } set { m_System.m_UseUnscaledTime = value; } }
            public int maxParticles { get { return m_System.m_MaxParticles; } set { m_System.m_MaxParticles = Math.Max(0, value); } }
        }

        public struct EmissionModule {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return m_System.m_RateOverTime.multiplier; } set { m_System.m_RateOverTime.multiplier = value; } }
            public MinMaxCurve rateOverDistance { get { return m_System.m_RateOverDistance; } set { m_System.m_RateOverDistance = value; } }
            public float rateOverDistanceMultiplier { get { return m_System.m_RateOverDistance.multiplier; } set { m_System.m_RateOverDistance.multiplier = value; } }
        }

        public struct ShapeModule {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get { return m_System.m_ShapeEnabled; } set { m_System.m_ShapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return m_System.m_ShapeType; } set { m_System.m_ShapeType = value; } }
            public float radius { get { return m_System.m_Radius; } set { m_System.m_Radius = value; } }
            public float angle { get { return m_System.m_Angle; } set { m_System.m_Angle = Mathf.Clamp(value, 0f, 90f); } }
            public float length { get { return m_System.m_Length; } set { m_System.m_Length = value; } }
            public float arc { get { return m_System.m_Arc; } set { m_System.m_Arc = value; } }
            public Vector3 position { get { return m_System.m_ShapePosition; } set { m_System.m_ShapePosition = value; } }
            public Vector3 rotation { get { return m_System.m_ShapeRotation; } set { m_System.m_ShapeRotation = value; } }
            public Vector3 scale { get { return m_System.m_ShapeScale; } set { m_System.m_ShapeScale = value; } }
        }

        // constant and constantMax are the same value, as in Unity.
        [Serializable]
        public struct MinMaxCurve {
            private ParticleSystemCurveMode m_Mode;
            private float m_CurveMultiplier;
            private AnimationCurve m_CurveMin;
            private AnimationCurve m_CurveMax;
            private float m_ConstantMin;
            private float m_ConstantMax;

            public MinMaxCurve(float constant) : this() {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float min, float max) : this() {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() {
                m_Mode = ParticleSystemCurveMode.Curve;
                m_CurveMultiplier = multiplier;
                m_CurveMax = curve;
            }

            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this() {
                m_Mode = ParticleSystemCurveMode.TwoCurves;
                m_CurveMultiplier = multiplier;
                m_CurveMin = min;
                m_CurveMax = max;
            }

            public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float curveMultiplier { get { return m_CurveMultiplier; } set { m_CurveMultiplier = value; } }
            public AnimationCurve curve { get { return m_CurveMax; } set { m_CurveMax = value; } }
            public AnimationCurve curveMin { get { return m_CurveMin; } set { m_CurveMin = value; } }
            public AnimationCurve curveMax { get { return m_CurveMax; } set { m_CurveMax = value; } }

            // What the modules' *Multiplier properties scale: the curve multiplier or the constant.
            internal float multiplier {
                get { return m_Mode == ParticleSystemCurveMode.Curve || m_Mode == ParticleSystemCurveMode.TwoCurves ? m_CurveMultiplier : m_ConstantMax; }
                set {
                    if (m_Mode == ParticleSystemCurveMode.Curve || m_Mode == ParticleSystemCurveMode.TwoCurves) m_CurveMultiplier = value;
                    else m_ConstantMax = value;
                }
            }

            // time is the normalised position in the system's duration; two-value modes give their midpoint.
            public float Evaluate(float time) { return Evaluate(time, 0.5f); }

            public float Evaluate(float time, float lerpFactor) {
                switch (m_Mode) {
                    case ParticleSystemCurveMode.TwoConstants:
                        return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve:
                        return m_CurveMax != null ? m_CurveMax.Evaluate(time) * m_CurveMultiplier : 0f;
                    case ParticleSystemCurveMode.TwoCurves:
                        float min = m_CurveMin != null ? m_CurveMin.Evaluate(time) : 0f;
                        float max = m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f;
                        return Mathf.Lerp(min, max, lerpFactor) * m_CurveMultiplier;
                    default:
                        return m_ConstantMax;
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        /// <summary>
        /// Only fixed colours are held, with no gradient, mode or Evaluate. Unity's MinMaxGradient
        /// also supports gradient modes.
        /// </summary>
        [Serializable]
        public struct MinMaxGradient {
            private Color m_ColorMin;
            private Color m_ColorMax;

            public MinMaxGradient(Color color) {
                m_ColorMin = color;
                m_ColorMax = color;
            }

            public MinMaxGradient(Color min, Color max) {
                m_ColorMin = min;
                m_ColorMax = max;
            }

            public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }
            public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
            public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }
}

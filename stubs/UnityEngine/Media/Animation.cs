// Stand-in for the Unity engine: AnimationClip and the legacy Animation component with its AnimationStates.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

    public enum WrapMode {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    // A clip carries no curves here; a blank placeholder lasts one second.
    public sealed class AnimationClip : Object {
        public AnimationClip() { }

        // Settable in this stand-in so that whoever describes a clip asset can give its real length.
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isLooping { get { return wrapMode == WrapMode.Loop; } }

        // The functions the clip calls on the animated object's scripts when its time passes theirs.
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public sealed class AnimationEvent {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public sealed class AnimationState {
        internal Animation m_Animation;

        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }

        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal WrapMode EffectiveWrapMode() {
            if (wrapMode != WrapMode.Default) return wrapMode;
            if (m_Animation != null && m_Animation.wrapMode != WrapMode.Default) return m_Animation.wrapMode;
            return clip != null ? clip.wrapMode : WrapMode.Default;
        }
    }

    // Plays clips by advancing the time of their states; a clip that is not looping stops at its end
    // and rewinds, as Unity's default wrap mode does.
    public sealed class Animation : Behaviour, IEnumerable {
        private AnimationClip m_Clip;
        private readonly List<AnimationState> m_States = new List<AnimationState>();

        public bool playAutomatically = true;
        public bool animatePhysics;
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationClip clip {
            get { return m_Clip; }
            set {
                m_Clip = value;
                if (value != null && Find(value.name) == null) AddClip(value, value.name);
            }
        }

        public AnimationState this[string name] {
            get {
                var state = Find(name);
                if (state == null && m_Clip != null && m_Clip.name == name) state = AddState(m_Clip, name);
                return state;
            }
        }

        public bool isPlaying {
            get {
                foreach (var state in m_States) if (state.enabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name) {
            var state = Find(name);
            return state != null && state.enabled;
        }

        public bool Play() {
            return m_Clip != null && Play(m_Clip.name);
        }

        // Plays the named clip and stops the others of its layer; a playing clip is not rewound.
        public bool Play(string animation) {
            var target = this[animation];
            if (target == null) return false;
            foreach (var state in m_States) {
                if (state != target && state.layer == target.layer) StopState(state);
            }
            target.enabled = true;
            target.weight = 1f;
            return true;
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

        /// <summary>
        /// The fade length is ignored here. The clip jumps to full weight and the other clips of
        /// its layer stop at once, whereas Unity fades it in over fadeLength seconds while the
        /// others fade out.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void Stop() {
            foreach (var state in m_States) StopState(state);
        }

        public void Stop(string name) {
            var state = Find(name);
            if (state != null) StopState(state);
        }

        public void AddClip(AnimationClip clip, string newName) {
            if (clip == null) return;
            var state = Find(newName);
            if (state != null) m_States.Remove(state);
            AddState(clip, newName);
        }

        public AnimationClip GetClip(string name) {
            var state = this[name];
            return state != null ? state.clip : null;
        }

        public int GetClipCount() { return m_States.Count; }

        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

        private AnimationState Find(string name) {
            foreach (var state in m_States) if (state.name == name) return state;
            return null;
        }

        private AnimationState AddState(AnimationClip clip, string name) {
            var state = new AnimationState { clip = clip, name = name, m_Animation = this };
            m_States.Add(state);
            return state;
        }

        private static void StopState(AnimationState state) {
            state.enabled = false;
            state.time = 0f;
        }

        private void OnEnable() {
            if (playAutomatically && m_Clip != null && !isPlaying) Play();
        }

        private void Update() {
            float dt = Time.deltaTime;
            foreach (var state in m_States) {
                if (!state.enabled || state.speed == 0f) continue;
                state.time += dt * state.speed;
                float length = state.length;
                var mode = state.EffectiveWrapMode();
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong) continue;
                if (mode == WrapMode.ClampForever) {
                    state.time = Mathf.Clamp(state.time, 0f, length);
                } else if (state.time >= length || state.time < 0f) {
                    StopState(state);
                }
            }
        }
    }
}

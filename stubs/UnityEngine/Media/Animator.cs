// Stand-in for the Unity engine: Animator (a parameter store with a simple state clock), its controller and parameter types.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {

    public enum AnimatorControllerParameterType {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public enum AnimatorCullingMode {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    public enum AnimatorUpdateMode {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    [Serializable]
    public class AnimatorControllerParameter {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    // The controller's content is whatever the asset declares; a blank placeholder declares nothing.
    public class RuntimeAnimatorController : Object {
        private AnimatorControllerParameter[] m_Parameters = new AnimatorControllerParameter[0];
        private AnimationClip[] m_Clips = new AnimationClip[0];

        public RuntimeAnimatorController() { }

        public AnimationClip[] animationClips { get { return m_Clips; } set { m_Clips = value ?? new AnimationClip[0]; } }

        // Stand-in data: the parameters the controller asset declares.
        public AnimatorControllerParameter[] parameters { get { return m_Parameters; } set { m_Parameters = value ?? new AnimatorControllerParameter[0]; } }

        internal AnimatorControllerParameter FindParameter(int hash) {
            foreach (var p in m_Parameters) {
                if (p != null && p.nameHash == hash) return p;
            }
            return null;
        }

        // Stand-in data: the controller's states, each playing the clip of its name; a state is entered from any state
        // when its trigger is set (the trigger is used up, as a transition does), and when its clip has played through
        // the exit state follows.
        public class State {
            public string name;
            public string trigger;
            public string exit;
        }

        private State[] m_States = new State[0];

        public State[] states { get { return m_States; } set { m_States = value ?? new State[0]; } }

        internal AnimationClip Clip(string stateName) {
            foreach (var clip in m_Clips) {
                if (clip != null && stateName != null && clip.name == stateName) return clip;
            }
            return null;
        }

        // Length of the clip named like the state, one second when there is none.
        internal float StateLength(string stateName) {
            if (stateName != null) {
                foreach (var clip in m_Clips) {
                    if (clip != null && clip.name == stateName) return clip.length;
                }
            }
            return 1f;
        }
    }

    public struct AnimatorStateInfo {
        internal int m_FullPath;
        internal int m_ShortName;
        internal int m_Tag;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;
        internal bool m_Loop;

        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_ShortName; } }
        public int nameHash { get { return m_FullPath; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return m_Loop; } }

        public bool IsName(string name) {
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_ShortName;
        }

        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }

    // Keeps every parameter the game writes and gives it back; states carry a clock that the game can read
    // through the state infos. The controller's states (RuntimeAnimatorController.states) are entered by their
    // triggers and left for their exit states, and the events of the clips they play are sent to the object;
    // other triggers stay set until reset.
    public class Animator : Behaviour {
        private class LayerState {
            public string name;
            public int fullPath;
            public int shortName;
            public float time;
            public float length = 1f;
            public LayerState next;
            public float fadeDuration;
            public float fadeTime;
            public float weight;
        }

        private RuntimeAnimatorController m_Controller;
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, LayerState> m_Layers = new Dictionary<int, LayerState>();
        private bool m_Initialized;

        public float speed = 1f;
        public bool applyRootMotion;
        public bool keepAnimatorControllerStateOnDisable;
        public AnimatorCullingMode cullingMode = AnimatorCullingMode.AlwaysAnimate;
        public AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal;

        public RuntimeAnimatorController runtimeAnimatorController {
            get { return m_Controller; }
            set {
                m_Controller = value;
                ResetState();
            }
        }

        public bool isInitialized { get { return m_Initialized; } }

        public AnimatorControllerParameter[] parameters {
            get { return m_Controller != null ? (AnimatorControllerParameter[])m_Controller.parameters.Clone() : new AnimatorControllerParameter[0]; }
        }

        public int parameterCount { get { return m_Controller != null ? m_Controller.parameters.Length : 0; } }

        public int layerCount { get { return 1 + MaxLayer(); } }

        // Unity's parameter and state ids: a CRC-32 of the UTF-8 name.
        public static int StringToHash(string name) {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }

        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

        public float GetFloat(int id) {
            float value;
            if (m_Floats.TryGetValue(id, out value)) return value;
            var p = Declared(id);
            return p != null ? p.defaultFloat : 0f;
        }

        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }

        public int GetInteger(int id) {
            int value;
            if (m_Ints.TryGetValue(id, out value)) return value;
            var p = Declared(id);
            return p != null ? p.defaultInt : 0;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }

        public bool GetBool(int id) {
            bool value;
            if (m_Bools.TryGetValue(id, out value)) return value;
            var p = Declared(id);
            return p != null && p.type == AnimatorControllerParameterType.Bool && p.defaultBool;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Bools[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Bools[id] = false; }

        public float GetLayerWeight(int layerIndex) {
            LayerState layer;
            if (m_Layers.TryGetValue(layerIndex, out layer)) return layer.weight;
            return layerIndex == 0 ? 1f : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight) {
            Layer(layerIndex).weight = layerIndex == 0 ? 1f : weight;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
            StartState(layer, NewState(stateName, StringToHash(stateName)), normalizedTime, 0f, false);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) {
            StartState(layer, NewState(null, stateNameHash), normalizedTime, 0f, false);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) {
            var current = Layer(layer < 0 ? 0 : layer);
            StartState(layer, NewState(stateName, StringToHash(stateName)), normalizedTimeOffset, normalizedTransitionDuration * current.length, true);
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) {
            var current = Layer(layer < 0 ? 0 : layer);
            StartState(layer, NewState(null, stateHashName), normalizedTimeOffset, normalizedTransitionDuration * current.length, true);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) {
            var state = NewState(stateName, StringToHash(stateName));
            StartState(layer, state, state.length > 0f ? fixedTimeOffset / state.length : 0f, fixedTransitionDuration, true);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(Layer(layerIndex)); }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) {
            var next = Layer(layerIndex).next;
            return next != null ? Info(next) : default(AnimatorStateInfo);
        }

        public bool IsInTransition(int layerIndex) { return Layer(layerIndex).next != null; }

        public void Rebind() {
            ResetState();
            m_Initialized = true;
        }

        private AnimatorControllerParameter Declared(int id) {
            return m_Controller != null ? m_Controller.FindParameter(id) : null;
        }

        private void ResetState() {
            m_Floats.Clear();
            m_Ints.Clear();
            m_Bools.Clear();
            m_Layers.Clear();
        }

        private int MaxLayer() {
            int max = 0;
            foreach (var key in m_Layers.Keys) max = Math.Max(max, key);
            return max;
        }

        private LayerState Layer(int index) {
            LayerState layer;
            if (!m_Layers.TryGetValue(index, out layer)) {
                layer = new LayerState { weight = index == 0 ? 1f : 0f };
                m_Layers[index] = layer;
            }
            return layer;
        }

        private LayerState NewState(string stateName, int hash) {
            var state = new LayerState();
            state.name = stateName;
            state.shortName = hash;
            state.fullPath = stateName != null && stateName.IndexOf('.') < 0 ? StringToHash("Base Layer." + stateName) : hash;
            state.length = m_Controller != null ? m_Controller.StateLength(stateName) : 1f;
            return state;
        }

        private void StartState(int layerIndex, LayerState state, float normalizedTime, float fadeDuration, bool fade) {
            var layer = Layer(layerIndex < 0 ? 0 : layerIndex);
            state.time = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime * state.length;
            if (fade && fadeDuration > 0f) {
                layer.next = state;
                layer.fadeDuration = fadeDuration;
                layer.fadeTime = 0f;
                return;
            }
            Adopt(layer, state);
        }

        private static void Adopt(LayerState layer, LayerState state) {
            layer.next = null;
            layer.name = state.name;
            layer.fullPath = state.fullPath;
            layer.shortName = state.shortName;
            layer.length = state.length;
            layer.time = state.time;
        }

        // The base layer through the controller's states: a set trigger enters its state, the clip's events between
        // the last time and this one are sent, and a finished clip gives way to the exit state.
        private void RunStates(float dt) {
            var layer = Layer(0);
            foreach (var state in m_Controller.states) {
                int trigger = StringToHash(state.trigger);
                if (state.trigger != null && GetBool(trigger)) {
                    ResetTrigger(trigger);
                    Play(state.name, 0, 0f);
                }
            }
            float from = layer.time;
            layer.time += dt;
            var clip = m_Controller.Clip(layer.name);
            if (clip != null) {
                foreach (var e in clip.events) {
                    if (e.time > from && e.time <= layer.time) gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
                }
            }
            foreach (var state in m_Controller.states) {
                if (state.name == layer.name && state.exit != null && layer.time >= layer.length) {
                    Play(state.exit, 0, 0f);
                    break;
                }
            }
        }

        private AnimatorStateInfo Info(LayerState state) {
            var info = new AnimatorStateInfo();
            info.m_FullPath = state.fullPath;
            info.m_ShortName = state.shortName;
            info.m_Length = state.length;
            info.m_Speed = 1f;
            info.m_NormalizedTime = state.length > 0f ? state.time / state.length : 0f;
            return info;
        }

        private void Awake() { m_Initialized = true; }

        private void OnEnable() { m_Initialized = true; }

        private void OnDisable() {
            m_Initialized = false;
            if (!keepAnimatorControllerStateOnDisable) ResetState();
        }

        private void Update() {
            float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            if (dt == 0f) return;
            if (m_Controller != null && m_Controller.states.Length > 0) {
                RunStates(dt);
                return;
            }
            foreach (var layer in m_Layers.Values) {
                layer.time += dt;
                var next = layer.next;
                if (next == null) continue;
                next.time += dt;
                layer.fadeTime += dt;
                if (layer.fadeTime >= layer.fadeDuration) Adopt(layer, next);
            }
        }
    }
}

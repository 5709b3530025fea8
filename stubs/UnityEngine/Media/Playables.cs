// Stand-in for the Unity engine: PlayableDirector (a timeline clock), PlayableAsset, PlayableBinding, PlayableGraph and their enums.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables {

    /// <summary>
    /// A director here keeps only a time counter and a graph version number, with no real playable
    /// graph. Play assigns a fresh version, and Update advances time and applies the wrap mode.
    /// Stop, or playing a different asset, resets the version to zero, so every PlayableGraph
    /// handle taken earlier reports itself invalid.
    /// </summary>
    public enum PlayState {
        Paused = 0,
        Playing = 1,
        Delayed = 2
    }

    public enum DirectorWrapMode {
        Hold = 0,
        Loop = 1,
        None = 2
    }

    public enum DirectorUpdateMode {
        DSPClock = 0,
        GameTime = 1,
        UnscaledGameTime = 2,
        Manual = 3
    }

    public enum DataStreamType {
        Animation = 0,
        Audio = 1,
        Texture = 2,
        None = 3
    }

    public struct PlayableBinding {
        public string streamName { get; set; }
        public Object sourceObject { get; set; }
        public Type outputTargetType { get; set; }
        public DataStreamType streamType { get; set; }
    }

    // An asset carries no tracks here: a blank placeholder lasts one second and has no outputs.
    // Subclasses (a host describing a timeline) override duration and outputs.
    public class PlayableAsset : ScriptableObject {
        public PlayableAsset() { }

        public virtual double duration { get { return 1.0; } }

        public virtual IEnumerable<PlayableBinding> outputs { get { return new PlayableBinding[0]; } }
    }

    // The graph a director builds when it plays; it stops being valid once the director stops.
    public struct PlayableGraph {
        private readonly PlayableDirector m_Director;
        private readonly int m_Version;

        internal PlayableGraph(PlayableDirector director, int version) {
            m_Director = director;
            m_Version = version;
        }

        public bool IsValid() { return m_Director != null && m_Director.GraphVersion == m_Version && m_Version != 0; }

        public bool IsPlaying() { return IsValid() && m_Director.state == PlayState.Playing; }

        public bool IsDone() { return IsValid() && m_Director.time >= m_Director.duration; }
    }

    // Advances time in its own Update while playing; at the asset's end it loops, holds, or stops
    // (firing stopped) according to extrapolationMode.
    public class PlayableDirector : Behaviour {
        private PlayableAsset m_Asset;
        private double m_Time;
        private PlayState m_State = PlayState.Paused;
        private int m_GraphVersion;
        private static int s_NextGraphVersion = 1;
        private readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();

        public bool playOnAwake = true;
        public double initialTime;
        // Holds the default the game's cutscenes rely on: a director that stops at the end.
        public DirectorWrapMode extrapolationMode = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode = DirectorUpdateMode.GameTime;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        internal int GraphVersion { get { return m_GraphVersion; } }

        public PlayableAsset playableAsset {
            get { return m_Asset; }
            set { m_Asset = value; }
        }

        public double duration { get { return m_Asset != null ? m_Asset.duration : 0.0; } }

        public double time { get { return m_Time; } set { m_Time = value; } }

        public PlayState state { get { return m_State; } }

        public PlayableGraph playableGraph { get { return new PlayableGraph(this, m_GraphVersion); } }

        public void Play() {
            if (m_Asset == null) return;
            if (m_GraphVersion == 0) RebuildGraph();
            m_State = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Play(PlayableAsset asset) {
            Play(asset, extrapolationMode);
        }

        public void Play(PlayableAsset asset, DirectorWrapMode mode) {
            if (!ReferenceEquals(asset, m_Asset)) DestroyGraph();
            m_Asset = asset;
            extrapolationMode = mode;
            Play();
        }

        public void Pause() {
            if (m_GraphVersion == 0) return;
            m_State = PlayState.Paused;
            paused?.Invoke(this);
        }

        public void Resume() {
            if (m_GraphVersion == 0) return;
            m_State = PlayState.Playing;
        }

        public void Stop() {
            if (m_GraphVersion == 0) return;
            DestroyGraph();
            stopped?.Invoke(this);
        }

        /// <summary>
        /// This only assigns a graph version when none exists. Unlike Unity, it samples nothing at
        /// the current time, so no bound object is posed or updated.
        /// </summary>
        public void Evaluate() {
            if (m_GraphVersion == 0 && m_Asset != null) RebuildGraph();
        }

        public void RebuildGraph() {
            m_GraphVersion = s_NextGraphVersion++;
            m_Time = initialTime;
        }

        public void SetGenericBinding(Object key, Object value) {
            if (key == null) return;
            m_Bindings[key] = value;
        }

        public Object GetGenericBinding(Object key) {
            Object value;
            return key != null && m_Bindings.TryGetValue(key, out value) ? value : null;
        }

        public void ClearGenericBinding(Object key) {
            if (key != null) m_Bindings.Remove(key);
        }

        private void DestroyGraph() {
            m_GraphVersion = 0;
            m_State = PlayState.Paused;
            m_Time = initialTime;
        }

        private void OnEnable() {
            if (playOnAwake && m_Asset != null && m_GraphVersion == 0) Play();
        }

        private void OnDisable() {
            Stop();
        }

        private void Update() {
            if (m_State != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual) return;
            // DSPClock falls through to Time.unscaledDeltaTime here, whereas Unity drives that
            // mode from the audio DSP clock.
            m_Time += timeUpdateMode == DirectorUpdateMode.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
            double end = duration;
            if (m_Time < end) return;
            switch (extrapolationMode) {
                case DirectorWrapMode.Loop: m_Time = end > 0.0 ? m_Time % end : 0.0; break;
                case DirectorWrapMode.Hold: m_Time = end; break;
                default: Stop(); break;
            }
        }
    }
}

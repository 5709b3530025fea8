// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener, reverb zone, audio filters and audio enums.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine {

    public enum AudioRolloffMode {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public enum AudioSourceCurveType {
        CustomRolloff = 0,
        SpatialBlend = 1,
        ReverbZoneMix = 2,
        Spread = 3
    }

    public enum AudioReverbPreset {
        Off = 0, Generic = 1, PaddedCell = 2, Room = 3, Bathroom = 4, Livingroom = 5, Stoneroom = 6,
        Auditorium = 7, Concerthall = 8, Cave = 9, Arena = 10, Hangar = 11, CarpetedHallway = 12,
        Hallway = 13, StoneCorridor = 14, Alley = 15, Forest = 16, City = 17, Mountains = 18, Quarry = 19,
        Plain = 20, ParkingLot = 21, SewerPipe = 22, Underwater = 23, Drugged = 24, Dizzy = 25,
        Psychotic = 26, User = 27
    }

    // A clip holds no sound data here, only its size; a blank placeholder is one second of silence.
    public sealed class AudioClip : Object {
        private int m_Samples = 44100;
        private int m_Frequency = 44100;
        private int m_Channels = 1;

        public AudioClip() { }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
        public int samples { get { return m_Samples; } }
        public int frequency { get { return m_Frequency; } }
        public int channels { get { return m_Channels; } }

        /// <summary>
        /// The stream argument is ignored and no sample data is kept, while in Unity stream makes a
        /// clip whose data is produced as it plays rather than held in full.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            var clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            return clip;
        }
    }

    // Plays nothing audible: keeps the playback position (advancing by unscaled time × pitch) so that
    // isPlaying, time and the end of a clip behave as in Unity.
    public sealed class AudioSource : Behaviour {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private float m_Pitch = 1f;
        private float m_Time;
        private bool m_Playing;
        private bool m_Paused;
        private double m_ScheduledStart = double.NegativeInfinity;
        private readonly List<float> m_OneShots = new List<float>();
        private readonly Dictionary<AudioSourceCurveType, AnimationCurve> m_Curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();
        private float m_SpatialBlend;
        private int m_Priority = 128;

        /// <summary>
        /// mute, spread, panStereo, minDistance, maxDistance, rolloffMode, outputAudioMixerGroup
        /// and the other plain fields are stored but never read here, so they change nothing, while
        /// in Unity they shape what the source outputs.
        /// </summary>
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public bool bypassEffects;
        public bool bypassListenerEffects;
        public bool bypassReverbZones;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;
        public float dopplerLevel = 1f;
        public float spread;
        public float reverbZoneMix = 1f;
        public float panStereo;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        public AudioMixerGroup outputAudioMixerGroup;

        internal static double dspTime { get { return AudioSettings.dspTime; } }

        public AudioClip clip {
            get { return m_Clip; }
            set {
                // Changing the clip stops what is playing.
                if (!ReferenceEquals(m_Clip, value)) {
                    m_Playing = false;
                    m_Paused = false;
                    m_Time = 0f;
                }
                m_Clip = value;
            }
        }

        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }
        public int priority { get { return m_Priority; } set { m_Priority = Mathf.Clamp(value, 0, 256); } }

        public float time {
            get { return m_Time; }
            set { m_Time = m_Clip != null ? Mathf.Clamp(value, 0f, m_Clip.length) : 0f; }
        }

        public int timeSamples {
            get { return m_Clip != null ? (int)(m_Time * m_Clip.frequency) : 0; }
            set { time = m_Clip != null && m_Clip.frequency > 0 ? (float)value / m_Clip.frequency : 0f; }
        }

        // A scheduled or delayed source counts as playing, as in Unity; a paused one does not.
        public bool isPlaying { get { return !m_Paused && (m_Playing || m_OneShots.Count > 0); } }

        public void Play() {
            PlayAt(double.NegativeInfinity);
        }

        public void PlayDelayed(float delay) {
            PlayAt(dspTime + delay);
        }

        public void PlayScheduled(double time) {
            PlayAt(time);
        }

        private void PlayAt(double start) {
            if (!CanPlay() || m_Clip == null) return;
            m_Playing = true;
            m_Paused = false;
            m_Time = 0f;
            m_ScheduledStart = start;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>
        /// volumeScale is ignored here, unlike Unity, which scales this shot's loudness by it; each
        /// shot is kept only as the seconds it has left, clip length over the absolute pitch, so a
        /// 2 s clip at pitch 0.5 keeps isPlaying true for 4 s.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) {
            if (clip == null) {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!CanPlay()) return;
            float rate = Mathf.Abs(m_Pitch);
            if (rate > 0f) m_OneShots.Add(clip.length / rate);
        }

        public void Stop() {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            m_OneShots.Clear();
        }

        public void Pause() { if (m_Playing || m_OneShots.Count > 0) m_Paused = true; }

        public void UnPause() { m_Paused = false; }

        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { m_Curves[type] = curve; }

        public AnimationCurve GetCustomCurve(AudioSourceCurveType type) {
            AnimationCurve curve;
            return m_Curves.TryGetValue(type, out curve) ? curve : null;
        }

        // Creates a temporary source at the position; its object is destroyed once the clip is over.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.spatialBlend = 1f;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        private bool CanPlay() {
            if (gameObject == null || !isActiveAndEnabled) {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }

        private void OnEnable() {
            if (playOnAwake && m_Clip != null) Play();
        }

        private void OnDisable() {
            Stop();
        }

        private void Update() {
            if (m_Paused || (AudioListener.pause && !ignoreListenerPause)) return;
            float dt = Time.unscaledDeltaTime;
            float rate = Mathf.Abs(m_Pitch);
            for (int i = m_OneShots.Count - 1; i >= 0; i--) {
                m_OneShots[i] -= dt * rate;
                if (m_OneShots[i] <= 0f) m_OneShots.RemoveAt(i);
            }
            if (!m_Playing || dspTime < m_ScheduledStart) return;
            if (m_Clip == null) {
                Stop();
                return;
            }
            float length = m_Clip.length;
            m_Time += dt * m_Pitch;
            if (m_Time >= length || m_Time < 0f) {
                if (loop && length > 0f) {
                    m_Time %= length;
                    if (m_Time < 0f) m_Time += length;
                } else {
                    m_Playing = false;
                    m_Time = 0f;
                }
            }
        }
    }

    public sealed class AudioListener : Behaviour {
        private static float s_Volume = 1f;

        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }

        // While true, every source that does not ignore the listener pause stops advancing.
        public static bool pause { get; set; }
    }

    /// <summary>
    /// The reverb zone and the filters below only hold their settings; nothing here reads them,
    /// while in Unity they change the sound that passes through them.
    /// </summary>
    public sealed class AudioReverbZone : Behaviour {
        public float minDistance = 10f;
        public float maxDistance = 15f;
        public AudioReverbPreset reverbPreset = AudioReverbPreset.Generic;
    }

    public sealed class AudioLowPassFilter : Behaviour {
        public float cutoffFrequency = 5000f;
        public float lowpassResonanceQ = 1f;
    }

    public sealed class AudioHighPassFilter : Behaviour {
        public float cutoffFrequency = 5000f;
        public float highpassResonanceQ = 1f;
    }

    public sealed class AudioDistortionFilter : Behaviour {
        public float distortionLevel = 0.5f;
    }
}

namespace UnityEngine {
    public static class AudioSettings {
        // The DSP clock that PlayScheduled counts against: the unscaled game time.
        public static double dspTime { get { return Time.unscaledTime; } }
    }
}

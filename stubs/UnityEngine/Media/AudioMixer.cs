// Stand-in for the Unity engine: AudioMixer, AudioMixerGroup and AudioMixerSnapshot (holders of exposed parameter values).
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio {

    public class AudioMixer : Object {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        private readonly List<AudioMixerSnapshot> m_Snapshots = new List<AudioMixerSnapshot>();

        public AudioMixerGroup outputAudioMixerGroup;

        // Every mixer has a Master group and a default snapshot, as a new mixer asset in Unity does.
        public AudioMixer() {
            m_Groups.Add(new AudioMixerGroup(this, "Master"));
            m_Snapshots.Add(new AudioMixerSnapshot(this, "Snapshot"));
        }

        /// <summary>
        /// Accepts any name and always returns true, unlike Unity, which returns false for a name
        /// that is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) {
            m_Floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) {
            return m_Floats.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name) {
            return m_Floats.Remove(name);
        }

        // Groups whose path contains subPath (all of them for an empty one).
        public AudioMixerGroup[] FindMatchingGroups(string subPath) {
            var found = new List<AudioMixerGroup>();
            foreach (var group in m_Groups) {
                if (string.IsNullOrEmpty(subPath) || group.path.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0) {
                    found.Add(group);
                }
            }
            return found.ToArray();
        }

        public AudioMixerSnapshot FindSnapshot(string name) {
            foreach (var snapshot in m_Snapshots) {
                if (snapshot.name == name) return snapshot;
            }
            return null;
        }
    }

    public class AudioMixerGroup : Object {
        internal string path;

        public AudioMixerGroup() { path = ""; }

        internal AudioMixerGroup(AudioMixer mixer, string groupName) {
            audioMixer = mixer;
            name = groupName;
            path = groupName;
        }

        public AudioMixer audioMixer { get; private set; }
    }

    public class AudioMixerSnapshot : Object {
        public AudioMixerSnapshot() { }

        internal AudioMixerSnapshot(AudioMixer mixer, string snapshotName) {
            audioMixer = mixer;
            name = snapshotName;
        }

        public AudioMixer audioMixer { get; private set; }

        /// <summary>
        /// Does nothing here; in Unity it moves the mixer's parameters to this snapshot over
        /// timeToReach seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) { }
    }
}

// Stand-in for Master Audio (DarkTonic.MasterAudio, the audio plug-in): the position sounds are heard from.
using UnityEngine;

namespace DarkTonic.MasterAudio {

    public static class MasterAudio {
        // Where the scene's audio listener is; the origin when there is none.
        public static Vector3 SoundListenerPosition {
            get {
                AudioListener listener = Object.FindObjectOfType<AudioListener>();
                return listener != null ? listener.transform.position : Vector3.zero;
            }
        }
    }
}

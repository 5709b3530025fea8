// Stand-in for Colorful FX (the camera image-effects plug-in): the effects the game's camera switches on
// and off and tunes (ChromaticAberration, Glitch, ComicBook, AnalogTV, Wiggle, Pixelate).
using UnityEngine;

namespace Colorful {

    public class ChromaticAberration : MonoBehaviour {
        // 1 leaves a channel where it is.
        public float RedRefraction = 1f;
        public float BlueRefraction = 1f;
    }

    public class Glitch : MonoBehaviour {
        public enum GlitchingMode {
            Interferences,
            Tearing,
            Complete,
        }

        public class InterferenceSettings {
            public float Speed;
        }

        public class TearingSettings {
            public float Intensity;
        }

        public GlitchingMode Mode = GlitchingMode.Interferences;
        public InterferenceSettings SettingsInterferences = new InterferenceSettings();
        public TearingSettings SettingsTearing = new TearingSettings();
    }

    public class ComicBook : MonoBehaviour { }

    public class AnalogTV : MonoBehaviour { }

    public class Wiggle : MonoBehaviour { }

    public class Pixelate : MonoBehaviour { }
}

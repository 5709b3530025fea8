// Stand-in for the Unity engine: Screen, Resolution, Cursor and CursorLockMode (holders of the window state).
using System;

namespace UnityEngine {
    [Serializable]
    public struct Resolution {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public enum FullScreenMode {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public static class Screen {
        static int refresh = 60;

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// Fixed, whereas Unity reports the display's.
        /// </summary>
        public static float dpi => 96f;

        public static FullScreenMode fullScreenMode {
            // Only FullScreenWindow and Windowed come back: a set ExclusiveFullScreen or
            // MaximizedWindow reads as FullScreenWindow, unlike Unity, which keeps the mode it was
            // given.
            get => fullScreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
            set => fullScreen = value != FullScreenMode.Windowed;
        }

        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = refresh };

        public static Resolution[] resolutions => new[] {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1366, height = 768, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0) {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            if (preferredRefreshRate > 0)
                refresh = preferredRefreshRate;
        }

        internal static void Reset() {
            width = 1920;
            height = 1080;
            fullScreen = true;
            refresh = 60;
        }
    }

    public enum CursorLockMode {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}

// Stand-in for the Unity engine: Application (paths, flags, quit, log event) and its enums.
using System;
using System.IO;
using System.Threading;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        PS4 = 25,
        XboxOne = 27,
        Switch = 32
    }

    public enum SystemLanguage {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6,
        Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13,
        French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20,
        Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static bool quitRequested;
        internal static bool editorFlag;
        internal static string lastOpenedUrl;
        // Unity raises logMessageReceived on the main thread only; this is the thread that called Configure.
        internal static Thread mainThread;

        public static string dataPath { get; private set; } = Path.GetFullPath("Data").Replace('\\', '/');
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath { get; private set; }
        public static string temporaryCachePath => Path.GetTempPath().Replace('\\', '/').TrimEnd('/');

        /// <summary>
        /// Always true here, unlike Unity, where it is false in edit mode.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isEditor => editorFlag;
        public static RuntimePlatform platform => editorFlag ? RuntimePlatform.WindowsEditor : RuntimePlatform.WindowsPlayer;
        public static bool isMobilePlatform => false;
        public static bool isConsolePlatform => false;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string version => "1.0";
        public static string productName => "Game";
        public static string companyName => "DefaultCompany";
        public static string identifier => "com.DefaultCompany.Game";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        internal static void Configure(string data, string persistent) {
            dataPath = Path.GetFullPath(data).Replace('\\', '/').TrimEnd('/');
            if (string.IsNullOrEmpty(persistent))
                persistent = dataPath + "/../persistent";
            persistentDataPath = Path.GetFullPath(persistent).Replace('\\', '/').TrimEnd('/');
            Directory.CreateDirectory(persistentDataPath);
            mainThread = Thread.CurrentThread;
            quitRequested = false;
            lastOpenedUrl = null;
            Input.Reset();
            Screen.Reset();
            Resources.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Load();
        }

        public static void Quit() {
            // Unity closes the player here (and ignores the call in the editor). This stub only
            // sets a flag.
            quitRequested = true;
        }

        public static void OpenURL(string url) {
            // Unity opens the URL with the system's handler. This stub only records and logs it.
            lastOpenedUrl = url;
            Debug.Log("OpenURL " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) {
            LogCallback handler = logMessageReceived;
            if (handler == null || (mainThread != null && Thread.CurrentThread != mainThread))
                return;
            handler(condition, stackTrace, type);
        }
    }
}

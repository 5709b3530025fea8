// Stand-in for the Unity engine: Time. Every frame is one fixed step long, so runs repeat exactly.
namespace UnityEngine {
    public static class Time {
        // Real length of a frame in seconds; the host's clock, independent of the game's settings.
        internal const float frameStep = 1f / 60f;

        // Summed in double so long runs keep their precision.
        static double gameTime, fixedGameTime;
        static float scaledDelta;
        internal static bool inFixedStep;

        public static int frameCount { get; private set; }

        // Inside FixedUpdate, deltaTime and time give the fixed step's values, as in Unity.
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        public static float time => (float)(inFixedStep ? fixedGameTime : gameTime);
        public static float fixedTime => (float)fixedGameTime;
        public static float smoothDeltaTime => scaledDelta;
        public static float unscaledDeltaTime => frameStep;
        public static float unscaledTime => frameCount * frameStep;
        public static float realtimeSinceStartup => frameCount * frameStep;

        public static float fixedDeltaTime { get; set; } = 1f / 60f;
        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame() {
            frameCount++;
            scaledDelta = frameStep * timeScale;
            gameTime += scaledDelta;
        }

        // One fixed step per frame.
        internal static void BeginFixedStep() {
            fixedGameTime += fixedDeltaTime;
            inFixedStep = true;
        }

        internal static void Reset() {
            frameCount = 0;
            gameTime = fixedGameTime = 0;
            scaledDelta = 0f;
            inFixedStep = false;
            fixedDeltaTime = 1f / 60f;
            timeScale = 1f;
        }
    }
}

// Stand-in for the Unity engine: EngineHost, the host-facing frame loop (Init, RunFrame, RunFrames, Reset).
namespace UnityEngine {
    public static partial class EngineHost {
        static bool quitSent;

        // Resets the whole engine (destroys every scene object, resets Time; Random is untouched) and configures Application.
        public static void Init(string dataPath, string persistentDataPath) {
            Reset();
            Application.Configure(dataPath, persistentDataPath);
        }

        // Destroys every scene object (their OnDisable/OnDestroy run) and forgets coroutines, timers and queues.
        public static void Reset() {
            CoreRuntime.Reset();
            Time.Reset();
            quitSent = false;
        }

        public static bool QuitRequested => Application.quitRequested;
        public static int FrameCount => Time.frameCount;

        public static void RunFrames(int n) {
            for (int i = 0; i < n && !Application.quitRequested; i++)
                RunFrame();
            CheckQuit();
        }

        // One frame of Unity's player loop. Once Application.Quit was called no more frames run.
        public static void RunFrame() {
            if (CheckQuit())
                return;
            Guarded(Input.NextFrame);
            Time.BeginFrame();
            CoreRuntime.RunStarts();

            Time.BeginFixedStep();
            CoreRuntime.RunFixedUpdate();
            Guarded(() => Physics.Simulate(Time.fixedDeltaTime));
            Coroutines.RunPhase(Coroutines.Wait.FixedUpdate);
            Time.inFixedStep = false;

            CoreRuntime.RunUpdate();
            Coroutines.RunUpdatePhase();
            CoreRuntime.RunInvokes();
            CoreRuntime.RunLateUpdate();
            CoreRuntime.RunGUI();
            Coroutines.RunPhase(Coroutines.Wait.EndOfFrame);
            CoreRuntime.RunDestroyQueue();
            CoreRuntime.Compact();
            CheckQuit();
        }

        static void Guarded(System.Action step) {
            try {
                step();
            } catch (System.Exception e) {
                Debug.LogException(e);
            }
        }

        // OnApplicationQuit goes to the live objects once, when the host first sees the request.
        static bool CheckQuit() {
            if (!Application.quitRequested)
                return false;
            if (!quitSent) {
                quitSent = true;
                CoreRuntime.SendApplicationQuit();
            }
            return true;
        }
    }
}

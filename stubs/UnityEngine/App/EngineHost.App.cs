// Stand-in for the Unity engine: the host-facing part of EngineHost for input, scenes and the editor flag.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static partial class EngineHost {
        // Application.isEditor; false by default.
        public static bool IsEditor {
            get => Application.editorFlag;
            set => Application.editorFlag = value;
        }

        // Down in the next frame, held until ReleaseKey.
        public static void PressKey(KeyCode key) { Input.HostKey(key, true); }
        public static void ReleaseKey(KeyCode key) { Input.HostKey(key, false); }

        // Down in the next frame, up in the frame after.
        public static void TapKey(KeyCode key) { Input.HostTap(key); }

        // Input.inputString of the next frame.
        public static void TypeText(string text) { Input.HostText(text); }

        public static void SetMousePosition(Vector3 position) { Input.HostMouse(position); }
        public static void PressMouse(int button) { Input.HostKey(KeyCode.Mouse0 + button, true); }
        public static void ReleaseMouse(int button) { Input.HostKey(KeyCode.Mouse0 + button, false); }
        public static void ScrollMouse(float delta) { Input.HostScroll(delta); }

        // What SceneManager.LoadScene(name) builds; the scene's build index is the registration order.
        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

        // The last url given to Application.OpenURL.
        public static string LastOpenedUrl => Application.lastOpenedUrl;
    }
}

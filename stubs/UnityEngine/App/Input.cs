// Stand-in for the Unity engine: Input, fed by the host through EngineHost (keys, mouse, typed text).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        // Host events for the next frame, in order: (key, true) = press, (key, false) = release.
        static List<(KeyCode key, bool press)> queued = new List<(KeyCode, bool)>();
        static List<(KeyCode key, bool press)> queuedLater = new List<(KeyCode, bool)>();
        static string queuedText = "";
        static Vector3 queuedMouse;
        static float queuedScroll;
        static Vector3 mouseDelta;
        static float scroll;

        static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]> {
            ["Submit"] = new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space, KeyCode.JoystickButton0 },
            ["Cancel"] = new[] { KeyCode.Escape, KeyCode.JoystickButton1 },
            ["Fire1"] = new[] { KeyCode.LeftControl, KeyCode.Mouse0, KeyCode.JoystickButton0 },
            ["Fire2"] = new[] { KeyCode.LeftAlt, KeyCode.Mouse1, KeyCode.JoystickButton1 },
            ["Fire3"] = new[] { KeyCode.LeftShift, KeyCode.Mouse2, KeyCode.JoystickButton2 },
            ["Jump"] = new[] { KeyCode.Space, KeyCode.JoystickButton3 },
        };

        static Dictionary<string, KeyCode> keyNames;

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta => new Vector2(0f, scroll);
        public static string inputString { get; private set; } = "";
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static bool mousePresent => true;
        /// <summary>
        /// Fixed values that Unity reads from the hardware: no touches, a mouse always present, and
        /// no joystick names.
        /// </summary>
        public static int touchCount => 0;
        public static bool multiTouchEnabled { get; set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => held.Contains(KeyByName(name));
        public static bool GetKeyDown(string name) => down.Contains(KeyByName(name));
        public static bool GetKeyUp(string name) => up.Contains(KeyByName(name));

        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);

        public static bool GetButton(string name) => AnyOf(name, held);
        public static bool GetButtonDown(string name) => AnyOf(name, down);
        public static bool GetButtonUp(string name) => AnyOf(name, up);

        // No smoothing: GetAxis gives the raw value so runs repeat exactly.
        public static float GetAxis(string name) => GetAxisRaw(name);

        /// <summary>
        /// Names other than these five give 0 here, while Unity throws an ArgumentException for an
        /// axis that is not set up. Horizontal and Vertical read only keys, not the joystick axes
        /// that Unity's default input settings also bind.
        /// </summary>
        public static float GetAxisRaw(string name) {
            switch (name) {
                case "Horizontal": return Pair(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
                case "Vertical": return Pair(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
                case "Mouse X": return mouseDelta.x * 0.1f;
                case "Mouse Y": return mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return scroll * 0.1f;
                default: return 0f;
            }
        }

        public static void ResetInputAxes() {
            held.Clear();
            down.Clear();
            up.Clear();
            mouseDelta = Vector3.zero;
            scroll = 0f;
        }

        public static string[] GetJoystickNames() => new string[0];

        static float Pair(KeyCode neg1, KeyCode neg2, KeyCode pos1, KeyCode pos2) {
            float v = 0f;
            if (held.Contains(neg1) || held.Contains(neg2)) v -= 1f;
            if (held.Contains(pos1) || held.Contains(pos2)) v += 1f;
            return v;
        }

        /// <summary>
        /// A button name that is not in the table gives false here, while Unity throws an
        /// ArgumentException for a button that is not set up.
        /// </summary>
        static bool AnyOf(string button, HashSet<KeyCode> set) {
            if (!buttons.TryGetValue(button, out KeyCode[] keys))
                return false;
            foreach (KeyCode k in keys)
                if (set.Contains(k)) return true;
            return false;
        }

        // Unity's key names: "a", "1", "[1]", "up", "space", "left shift", "f1", "mouse 0", "joystick 1 button 0"...
        static KeyCode KeyByName(string name) {
            if (keyNames == null) {
                var names = new Dictionary<string, KeyCode>();
                foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) {
                    int v = (int)k;
                    if (v > 32 && v < 127) names[((char)v).ToString()] = k;
                    else if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) names["[" + (k - KeyCode.Keypad0) + "]"] = k;
                    else if (k >= KeyCode.F1 && k <= KeyCode.F15) names["f" + (k - KeyCode.F1 + 1)] = k;
                    else if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) names["mouse " + (k - KeyCode.Mouse0)] = k;
                    else if (k >= KeyCode.JoystickButton0 && k <= KeyCode.JoystickButton19) names["joystick button " + (k - KeyCode.JoystickButton0)] = k;
                    else if (k >= KeyCode.Joystick1Button0) names["joystick " + ((k - KeyCode.Joystick1Button0) / 20 + 1) + " button " + ((k - KeyCode.Joystick1Button0) % 20)] = k;
                }
                string[] named = {
                    "backspace", "Backspace", "tab", "Tab", "clear", "Clear", "return", "Return", "pause", "Pause",
                    "escape", "Escape", "space", "Space", "delete", "Delete", "[.]", "KeypadPeriod", "[/]", "KeypadDivide",
                    "[*]", "KeypadMultiply", "[-]", "KeypadMinus", "[+]", "KeypadPlus", "enter", "KeypadEnter",
                    "equals", "KeypadEquals", "up", "UpArrow", "down", "DownArrow", "right", "RightArrow", "left", "LeftArrow",
                    "insert", "Insert", "home", "Home", "end", "End", "page up", "PageUp", "page down", "PageDown",
                    "numlock", "Numlock", "caps lock", "CapsLock", "scroll lock", "ScrollLock", "right shift", "RightShift",
                    "left shift", "LeftShift", "right ctrl", "RightControl", "left ctrl", "LeftControl", "right alt", "RightAlt",
                    "left alt", "LeftAlt", "right cmd", "RightCommand", "left cmd", "LeftCommand", "alt gr", "AltGr",
                    "help", "Help", "print screen", "Print", "sys req", "SysReq", "break", "Break", "menu", "Menu"
                };
                for (int i = 0; i < named.Length; i += 2)
                    names[named[i]] = (KeyCode)Enum.Parse(typeof(KeyCode), named[i + 1]);
                keyNames = names;
            }
            if (name != null && (keyNames.TryGetValue(name, out KeyCode key) || keyNames.TryGetValue(name.ToLowerInvariant(), out key)))
                return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // Host side (through EngineHost): events take effect at the start of the next frame.
        internal static void HostKey(KeyCode key, bool press) { queued.Add((key, press)); }

        internal static void HostTap(KeyCode key) {
            queued.Add((key, true));
            queuedLater.Add((key, false));
        }

        internal static void HostText(string text) { queuedText += text; }
        internal static void HostMouse(Vector3 position) { queuedMouse = position; }
        internal static void HostScroll(float delta) { queuedScroll += delta; }

        internal static void NextFrame() {
            down.Clear();
            up.Clear();
            foreach ((KeyCode key, bool press) in queued) {
                if (press) {
                    if (held.Add(key)) down.Add(key);
                } else if (held.Remove(key)) {
                    up.Add(key);
                }
            }
            queued = queuedLater;
            queuedLater = new List<(KeyCode, bool)>();
            inputString = queuedText;
            queuedText = "";
            mouseDelta = queuedMouse - mousePosition;
            mousePosition = queuedMouse;
            scroll = queuedScroll;
            queuedScroll = 0f;
            // The frame loop's only APP hook: async operations (resource, scene, bundle loads) finish here.
            PendingOperations.Run();
        }

        internal static void Reset() {
            ResetInputAxes();
            queued.Clear();
            queuedLater.Clear();
            queuedText = "";
            inputString = "";
            queuedMouse = Vector3.zero;
            mousePosition = Vector3.zero;
            queuedScroll = 0f;
        }
    }
}

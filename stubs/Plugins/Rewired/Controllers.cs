// Stand-in for Rewired (the input plug-in): the controllers — Keyboard, Mouse and Joystick — read from the engine's
// UnityEngine.Input (so keys, mouse buttons and joystick buttons the host presses through EngineHost drive them),
// plus ControllerPollingInfo and ControllerStatusChangedEventArgs.
using System;
using UnityEngine;

namespace Rewired {
    public abstract class Controller {
        public int id { get; }
        public ControllerType type { get; }
        public string name { get; }
        public string hardwareName => name;

        internal Controller(int id, ControllerType type, string name) {
            this.id = id;
            this.type = type;
            this.name = name;
        }

        // True in the frame the button at elementIndex (see ActionElementMap.elementIndex) is released.
        public bool GetButtonUp(int elementIndex) => !Button(elementIndex, false) && Button(elementIndex, true);

        // The key that stands for a button element, or None.
        internal abstract KeyCode Key(int element);

        // A button's state in this frame or, with prev, in the frame before.
        internal bool Button(int element, bool prev) {
            KeyCode key = Key(element);
            if (key == KeyCode.None)
                return false;
            return prev ? (Input.GetKey(key) && !Input.GetKeyDown(key)) || Input.GetKeyUp(key) : Input.GetKey(key);
        }

        // What a binding on this controller adds to its action: ±1 for a pressed button by pole, the axis value for a
        // stick axis (see Joystick.Axis).
        internal float Value(ActionElementMap map, bool prev) {
            if (map.isAxis)
                return ((Joystick)this).Axis(map.elementIdentifierId, prev);
            if (!Button(map.elementIdentifierId, prev))
                return 0f;
            return map.axisContribution == Pole.Positive ? 1f : -1f;
        }

        // Something held or released this frame (for Player.controllers.GetLastActiveController).
        internal abstract bool active { get; }

        internal static string ElementName(ControllerType type, int element) {
            switch (type) {
                case ControllerType.Keyboard: return ((KeyCode)element).ToString();
                case ControllerType.Mouse: return Mouse.elementNames[element];
                default: return Joystick.elementNames[element];
            }
        }

        internal static bool KeyActive(KeyCode key) => Input.GetKey(key) || Input.GetKeyUp(key);
    }

    public sealed class Keyboard : Controller {
        internal static readonly KeyCode[] keys = Array.FindAll((KeyCode[])Enum.GetValues(typeof(KeyCode)), k => k > KeyCode.None && k < KeyCode.Mouse0);

        internal Keyboard() : base(0, ControllerType.Keyboard, "Keyboard") { }

        internal override KeyCode Key(int element) => (KeyCode)element;

        internal override bool active => Array.Exists(keys, KeyActive);

        // The first key that went down this frame, for the key-remapping screen.
        public ControllerPollingInfo PollForFirstKeyDown() {
            foreach (KeyCode key in keys)
                if (Input.GetKeyDown(key))
                    return new ControllerPollingInfo(true, key);
            return new ControllerPollingInfo(false, KeyCode.None);
        }
    }

    public sealed class Mouse : Controller {
        internal static readonly string[] elementNames = { "Left Mouse Button", "Right Mouse Button", "Mouse Button 3" };

        internal Mouse() : base(0, ControllerType.Mouse, "Mouse") { }

        internal override KeyCode Key(int element) => element >= 0 && element < elementNames.Length ? KeyCode.Mouse0 + element : KeyCode.None;

        internal override bool active => KeyActive(KeyCode.Mouse0) || KeyActive(KeyCode.Mouse1) || KeyActive(KeyCode.Mouse2);
    }

    // A gamepad the host connects (ReInput.HostConnectJoystick). Its buttons are the engine's joystick keys: button
    // element i of the joystick in slot s is KeyCode.Joystick1Button0 + 20 * s + i (slot 0 = "joystick 1").
    public sealed class Joystick : Controller {
        internal static readonly string[] elementNames = {
            "A", "B", "X", "Y", "Left Shoulder", "Right Shoulder", "Back", "Start", "Left Stick Button", "Right Stick Button",
            "Left Trigger", "Right Trigger", "D-Pad Up", "D-Pad Right", "D-Pad Down", "D-Pad Left",
            "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y"
        };
        internal const int firstAxis = 16;

        internal readonly int slot;
        // The stick axes the host pushes (ReInput.HostHoldJoystickAction): value from frame `from` up to, not including,
        // frame `to`; at rest otherwise.
        internal readonly (float value, int from, int to)[] axes = new (float, int, int)[elementNames.Length - firstAxis];

        public Guid hardwareTypeGuid { get; }
        public bool supportsVibration => true;
        public int vibrationMotorCount => 2;

        internal Joystick(int id, string name, Guid hardwareTypeGuid, int slot) : base(id, ControllerType.Joystick, name) {
            this.hardwareTypeGuid = hardwareTypeGuid;
            this.slot = slot;
        }

        internal override KeyCode Key(int element) =>
            slot >= 0 && slot < 8 && element >= 0 && element < firstAxis ? KeyCode.Joystick1Button0 + 20 * slot + element : KeyCode.None;

        // A stick axis's value in this frame or, with prev, in the frame before.
        internal float Axis(int element, bool prev) {
            var axis = axes[element - firstAxis];
            int frame = Time.frameCount - (prev ? 1 : 0);
            return axis.from <= frame && frame < axis.to ? axis.value : 0f;
        }

        internal override bool active {
            get {
                for (int i = 0; i < firstAxis; i++)
                    if (Key(i) != KeyCode.None && KeyActive(Key(i)))
                        return true;
                return false;
            }
        }

        // No rumble in the stand-in.
        public void SetVibration(int motorIndex, float motorLevel, bool stopOtherMotors) { }
    }

    public struct ControllerPollingInfo {
        public bool success { get; }
        public KeyCode keyboardKey { get; }

        internal ControllerPollingInfo(bool success, KeyCode keyboardKey) {
            this.success = success;
            this.keyboardKey = keyboardKey;
        }
    }

    public sealed class ControllerStatusChangedEventArgs : EventArgs {
        public string name { get; }
        public int controllerId { get; }
        public ControllerType controllerType { get; }

        internal ControllerStatusChangedEventArgs(Controller controller) {
            name = controller.name;
            controllerId = controller.id;
            controllerType = controller.type;
        }
    }
}

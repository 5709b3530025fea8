// Stand-in for Rewired (the input plug-in): ReInput — players (four game players and the system player), controllers
// (one keyboard, one mouse, the joysticks the host connects), the action/category/layout data of RewiredData.cs and the
// controller connection events — plus the host-facing methods (Host*) that press actions and plug joysticks in and out.
// It is ready once an InputManager (InputManager_Base) has woken up in the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired {
    public static class ReInput {
        const int gamePlayers = 4;
        static int refreshedFrame = -1;
        static int nextJoystickId;
        // Keys the host holds for an action (HostHoldAction), released by HostReleaseAction.
        static readonly Dictionary<(int, int, Pole), KeyCode> heldKeys = new Dictionary<(int, int, Pole), KeyCode>();

        public static bool isReady { get; private set; }
        public static PlayerHelper players { get; private set; }
        public static ControllerHelper controllers { get; private set; }
        public static MappingHelper mapping { get; private set; }

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        // Fresh state: the system player has the keyboard and the mouse, the game players have no controller yet.
        internal static void Initialize() {
            mapping = new MappingHelper();
            controllers = new ControllerHelper();
            players = new PlayerHelper();
            heldKeys.Clear();
            refreshedFrame = -1;
            isReady = true;
        }

        internal static void Shutdown() {
            isReady = false;
            ControllerConnectedEvent = null;
            ControllerPreDisconnectEvent = null;
            ControllerDisconnectedEvent = null;
        }

        // Once per frame: notes which controller each player used last.
        internal static void Refresh() {
            if (refreshedFrame == Time.frameCount)
                return;
            refreshedFrame = Time.frameCount;
            foreach (Player player in players.AllPlayers)
                foreach (Controller c in player.controllers.Controllers)
                    if (c.active)
                        player.controllers.lastActive = c;
        }

        // A controller's maps for one player, from the default bindings: one per layout of its type, the first enabled.
        internal static List<ControllerMap> NewMaps(Controller controller) {
            var maps = new List<ControllerMap>();
            string[] layouts = mapping.LayoutNames(controller.type);
            for (int layout = 0; layout < layouts.Length; layout++) {
                ControllerMap map = controller.type == ControllerType.Keyboard
                    ? new KeyboardMap(controller, RewiredConsts.Category.Default, layout, layout == 0)
                    : new ControllerMap(controller, RewiredConsts.Category.Default, layout, layout == 0);
                foreach (var a in InputData.actions) {
                    switch (controller.type) {
                        case ControllerType.Keyboard:
                            AddBindings(map, a.id, a.keys, Pole.Positive, s => (int)Enum.Parse(typeof(KeyCode), s));
                            AddBindings(map, a.id, a.negKeys, Pole.Negative, s => (int)Enum.Parse(typeof(KeyCode), s));
                            break;
                        case ControllerType.Mouse:
                            AddBindings(map, a.id, a.mouse, Pole.Positive, s => Array.IndexOf(Mouse.elementNames, s));
                            break;
                        case ControllerType.Joystick:
                            AddBindings(map, a.id, a.joy, Pole.Positive, s => Array.IndexOf(Joystick.elementNames, s));
                            AddBindings(map, a.id, a.negJoy, Pole.Negative, s => Array.IndexOf(Joystick.elementNames, s));
                            break;
                    }
                }
                maps.Add(map);
            }
            return maps;
        }

        static void AddBindings(ControllerMap map, int actionId, string elements, Pole pole, Func<string, int> element) {
            foreach (string e in elements.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                map.Add(actionId, element(e), pole);
        }

        // ---- Host side ----

        // Presses the action (its positive pole, or the negative one) of the player for one frame: GetButtonDown in the
        // next frame, GetButtonUp in the frame after. Where the player's maps bind it to a key or joystick button (the
        // keyboard unless the player plays with a joystick only), that key is tapped through EngineHost, as a person
        // would press it — so the press also tells the game which controller was used; otherwise the action is
        // pressed on the player directly. playerId: 0.. for the game players, players.SystemPlayer.id for the system.
        public static void HostPressAction(int playerId, string actionName, Pole pole = Pole.Positive) {
            Player player = HostPlayer(playerId);
            InputAction action = HostAction(actionName);
            KeyCode key = player.HostKey(action.id, pole);
            if (key != KeyCode.None)
                EngineHost.TapKey(key);
            else
                player.hostPresses[action.id] = (pole == Pole.Positive ? 1f : -1f, Time.frameCount + 1, Time.frameCount + 2);
        }

        // As HostPressAction, but held from the next frame until HostReleaseAction.
        public static void HostHoldAction(int playerId, string actionName, Pole pole = Pole.Positive) {
            Player player = HostPlayer(playerId);
            InputAction action = HostAction(actionName);
            KeyCode key = player.HostKey(action.id, pole);
            if (key != KeyCode.None) {
                heldKeys[(playerId, action.id, pole)] = key;
                EngineHost.PressKey(key);
            } else {
                player.hostPresses[action.id] = (pole == Pole.Positive ? 1f : -1f, Time.frameCount + 1, int.MaxValue);
            }
        }

        // Released (GetButtonUp) in the next frame.
        public static void HostReleaseAction(int playerId, string actionName, Pole pole = Pole.Positive) {
            Player player = HostPlayer(playerId);
            InputAction action = HostAction(actionName);
            if (heldKeys.TryGetValue((playerId, action.id, pole), out KeyCode key)) {
                heldKeys.Remove((playerId, action.id, pole));
                EngineHost.ReleaseKey(key);
            } else if (player.hostPresses.TryGetValue(action.id, out var press) && press.to > Time.frameCount + 1) {
                player.hostPresses[action.id] = (press.value, press.from, Time.frameCount + 1);
            }
        }

        // Presses the action (or its negative pole) on the joystick for one frame, as a person would on that pad: the
        // button that the default bindings give the action is tapped, whoever holds the pad.
        public static void HostPressJoystickAction(Joystick joystick, string actionName, Pole pole = Pole.Positive) {
            InputAction action = HostAction(actionName);
            foreach (ControllerMap map in NewMaps(joystick))
                foreach (ActionElementMap element in map.elementMaps)
                    if (element.actionId == action.id && element.axisContribution == pole && !element.isAxis) {
                        EngineHost.TapKey(joystick.Key(element.elementIdentifierId));
                        return;
                    }
            throw new ArgumentException("No joystick button for " + actionName);
        }

        // Pushes the stick axis that the default bindings give the action to the end of the pole, from the next frame
        // over the given frames, as a person would on that pad, whoever holds the pad.
        public static void HostHoldJoystickAction(Joystick joystick, string actionName, Pole pole, int frames) {
            InputAction action = HostAction(actionName);
            foreach (ControllerMap map in NewMaps(joystick))
                foreach (ActionElementMap element in map.elementMaps)
                    if (element.actionId == action.id && element.isAxis) {
                        joystick.axes[element.elementIdentifierId - Joystick.firstAxis] =
                            (pole == Pole.Positive ? 1f : -1f, Time.frameCount + 1, Time.frameCount + 1 + frames);
                        return;
                    }
            throw new ArgumentException("No joystick stick for " + actionName);
        }

        // Plugs a joystick in now (ControllerConnectedEvent); no player has it until the game assigns it. Its buttons
        // are the engine's joystick keys of its slot (see Joystick). An empty hardwareTypeGuid is an unrecognised pad.
        public static Joystick HostConnectJoystick(string name, Guid hardwareTypeGuid = default(Guid)) {
            int slot = 0;
            while (controllers.joysticks.Exists(j => j.slot == slot))
                slot++;
            var joystick = new Joystick(nextJoystickId++, name, hardwareTypeGuid, slot);
            controllers.joysticks.Add(joystick);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
            return joystick;
        }

        // Unplugs it now: ControllerPreDisconnectEvent (it can still be looked up), then it leaves every player, then
        // ControllerDisconnectedEvent.
        public static void HostDisconnectJoystick(Joystick joystick) {
            var args = new ControllerStatusChangedEventArgs(joystick);
            ControllerPreDisconnectEvent?.Invoke(args);
            foreach (Player player in players.AllPlayers)
                player.controllers.RemoveController(joystick);
            controllers.joysticks.Remove(joystick);
            ControllerDisconnectedEvent?.Invoke(args);
        }

        static Player HostPlayer(int playerId) =>
            players.GetPlayer(playerId) ?? throw new ArgumentException("No Rewired player with id " + playerId);

        static InputAction HostAction(string actionName) =>
            mapping.GetAction(actionName) ?? throw new ArgumentException("No Rewired action named " + actionName);

        // ---- Helpers ----

        public sealed class PlayerHelper {
            readonly List<Player> all = new List<Player>();

            public Player SystemPlayer { get; }
            public IList<Player> AllPlayers => all.AsReadOnly();

            internal PlayerHelper() {
                SystemPlayer = new Player(9999999, "System", true);
                all.Add(SystemPlayer);
                for (int i = 0; i < gamePlayers; i++)
                    all.Add(new Player(i, "Player" + i, false));
            }

            public Player GetPlayer(int playerId) => all.Find(p => p.id == playerId);
        }

        public sealed class ControllerHelper {
            internal readonly List<Joystick> joysticks = new List<Joystick>();

            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();
            public int joystickCount => joysticks.Count;
            public IList<Joystick> Joysticks => joysticks.ToArray();

            internal ControllerHelper() { }

            public Controller GetController(ControllerType controllerType, int controllerId) {
                switch (controllerType) {
                    case ControllerType.Keyboard: return controllerId == Keyboard.id ? Keyboard : null;
                    case ControllerType.Mouse: return controllerId == Mouse.id ? Mouse : null;
                    case ControllerType.Joystick: return joysticks.Find(j => j.id == controllerId);
                    default: return null;
                }
            }

            public bool IsControllerAssigned(ControllerType controllerType, Controller controller) {
                foreach (Player player in players.AllPlayers)
                    if (player.controllers.ContainsController(controller))
                        return true;
                return false;
            }

            public bool IsControllerAssignedToPlayer(ControllerType controllerType, int controllerId, int playerId) {
                Player player = players.GetPlayer(playerId);
                return player != null && player.controllers.ContainsController(GetController(controllerType, controllerId));
            }
        }

        public sealed class MappingHelper {
            internal readonly List<InputAction> actions = new List<InputAction>();

            internal MappingHelper() {
                foreach (var a in InputData.actions)
                    actions.Add(new InputAction(a.id, a.name));
            }

            public InputAction GetAction(string name) => actions.Find(a => a.name == name);

            public InputMapCategory GetMapCategory(int categoryId) =>
                categoryId >= 0 && categoryId < InputData.categories.Length ? new InputMapCategory(categoryId, InputData.categories[categoryId]) : null;

            public InputLayout GetJoystickLayout(int layoutId) => Layout(ControllerType.Joystick, layoutId);

            internal InputLayout Layout(ControllerType type, int layoutId) {
                string[] names = LayoutNames(type);
                return layoutId >= 0 && layoutId < names.Length ? new InputLayout(layoutId, names[layoutId]) : null;
            }

            internal string[] LayoutNames(ControllerType type) =>
                type == ControllerType.Keyboard ? InputData.keyboardLayouts
                : type == ControllerType.Mouse ? InputData.mouseLayouts
                : InputData.joystickLayouts;
        }
    }
}

// Stand-in for Rewired (the input plug-in): Player — action state by name, read live from the enabled maps of the
// controllers the player has, plus what the host pressed for it directly — with its controllers and maps.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired {
    public sealed class Player {
        // A press the host made on the player directly: value ±1 from frame `from` up to, not including, frame `to`.
        internal readonly Dictionary<int, (float value, int from, int to)> hostPresses = new Dictionary<int, (float, int, int)>();

        public int id { get; }
        public string name { get; }
        public bool isPlaying { get; set; }
        public ControllerHelper controllers { get; }

        internal Player(int id, string name, bool hasKeyboardAndMouse) {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper(this);
            controllers.hasKeyboard = hasKeyboardAndMouse;
            controllers.hasMouse = hasKeyboardAndMouse;
            foreach (ControllerMap map in ReInput.NewMaps(ReInput.controllers.Keyboard))
                controllers.maps.list.Add(map);
            foreach (ControllerMap map in ReInput.NewMaps(ReInput.controllers.Mouse))
                controllers.maps.list.Add(map);
        }

        public bool GetButton(string actionName) => Value(actionName, false) > 0f;
        public bool GetButtonDown(string actionName) => Value(actionName, false) > 0f && Value(actionName, true) <= 0f;
        public bool GetButtonUp(string actionName) => Value(actionName, false) <= 0f && Value(actionName, true) > 0f;
        public bool GetNegativeButtonDown(string actionName) => Value(actionName, false) < 0f && Value(actionName, true) >= 0f;

        public bool GetAnyButton() => Any(a => Value(a, false) > 0f);
        public bool GetAnyButtonDown() => Any(a => Value(a, false) > 0f && Value(a, true) <= 0f);
        public bool GetAnyButtonUp() => Any(a => Value(a, false) <= 0f && Value(a, true) > 0f);
        public bool GetAnyNegativeButtonDown() => Any(a => Value(a, false) < 0f && Value(a, true) >= 0f);

        public float GetAxis(string actionName) => Value(actionName, false);
        public Vector2 GetAxis2D(string xActionName, string yActionName) => new Vector2(Value(xActionName, false), Value(yActionName, false));
        public Vector2 GetAxis2DPrev(string xActionName, string yActionName) => new Vector2(Value(xActionName, true), Value(yActionName, true));

        bool Any(System.Predicate<InputAction> test) {
            foreach (InputAction action in ReInput.mapping.actions)
                if (test(action))
                    return true;
            return false;
        }

        float Value(string actionName, bool prev) {
            InputAction action = ReInput.mapping.GetAction(actionName);
            return action == null ? 0f : Value(action, prev);
        }

        // The action's value in this frame or, with prev, in the frame before: the sum of its bindings, within -1..1.
        float Value(InputAction action, bool prev) {
            ReInput.Refresh();
            int frame = Time.frameCount - (prev ? 1 : 0);
            float v = 0f;
            if (hostPresses.TryGetValue(action.id, out var press) && press.from <= frame && frame < press.to)
                v += press.value;
            // In this stub an action's value is worked out afresh on each call from the player's
            // current controllers and enabled maps, so adding or removing a controller, or
            // switching a map on or off, changes the result within the same frame; Rewired instead
            // updates action values once per frame in its input update.
            foreach (ControllerMap map in controllers.maps.list) {
                if (!map.enabled || !controllers.Has(map.controller))
                    continue;
                foreach (ActionElementMap element in map.elementMaps)
                    if (element.actionId == action.id)
                        v += map.controller.Value(element, prev);
            }
            return Mathf.Clamp(v, -1f, 1f);
        }

        // The key that presses the action's pole for this player as a person would: on the keyboard unless the player
        // plays with a joystick only, else on its joystick. None when no such button binding exists.
        internal KeyCode HostKey(int actionId, Pole pole) {
            bool viaKeyboard = controllers.hasKeyboard || controllers.joystickCount == 0;
            foreach (ControllerMap map in controllers.maps.list) {
                if (viaKeyboard ? !(map is KeyboardMap) : map.controllerType != ControllerType.Joystick || !map.enabled)
                    continue;
                foreach (ActionElementMap element in map.elementMaps)
                    if (element.actionId == actionId && element.axisContribution == pole && !element.isAxis)
                        return map.controller.Key(element.elementIdentifierId);
            }
            return KeyCode.None;
        }

        public sealed class ControllerHelper {
            readonly Player player;
            readonly List<Joystick> joysticks = new List<Joystick>();
            internal Controller lastActive;

            public bool hasKeyboard { get; set; }
            public bool hasMouse { get; set; }
            public int joystickCount => joysticks.Count;
            public IList<Joystick> Joysticks => joysticks.ToArray();
            public MapHelper maps { get; } = new MapHelper();

            internal ControllerHelper(Player player) { this.player = player; }

            public IEnumerable<Controller> Controllers {
                get {
                    var list = new List<Controller>();
                    if (hasKeyboard) list.Add(ReInput.controllers.Keyboard);
                    if (hasMouse) list.Add(ReInput.controllers.Mouse);
                    list.AddRange(joysticks);
                    return list;
                }
            }

            internal bool Has(Controller c) {
                switch (c.type) {
                    case ControllerType.Keyboard: return hasKeyboard;
                    case ControllerType.Mouse: return hasMouse;
                    default: return joysticks.Contains(c as Joystick);
                }
            }

            public bool ContainsController(Controller controller) => controller != null && Has(controller);

            // A joystick brings its maps (one per joystick layout) along; removeFromOtherPlayers takes it from the
            // others first.
            public void AddController(Controller controller, bool removeFromOtherPlayers) {
                if (removeFromOtherPlayers)
                    foreach (Player other in ReInput.players.AllPlayers)
                        if (other != player)
                            other.controllers.RemoveController(controller);
                switch (controller.type) {
                    case ControllerType.Keyboard: hasKeyboard = true; break;
                    case ControllerType.Mouse: hasMouse = true; break;
                    case ControllerType.Joystick:
                        if (joysticks.Contains((Joystick)controller))
                            break;
                        joysticks.Add((Joystick)controller);
                        maps.list.AddRange(ReInput.NewMaps(controller));
                        break;
                }
            }

            public void RemoveController(Controller controller) {
                switch (controller.type) {
                    case ControllerType.Keyboard: hasKeyboard = false; break;
                    case ControllerType.Mouse: hasMouse = false; break;
                    case ControllerType.Joystick:
                        if (joysticks.Remove((Joystick)controller))
                            maps.list.RemoveAll(m => m.controller == controller);
                        break;
                }
                if (lastActive == controller)
                    lastActive = null;
            }

            public void ClearAllControllers() {
                foreach (Controller c in Controllers)
                    RemoveController(c);
            }

            // The controller the player used last (held or released something), or null before any use.
            public Controller GetLastActiveController() {
                ReInput.Refresh();
                return lastActive;
            }

            public sealed class MapHelper {
                internal readonly List<ControllerMap> list = new List<ControllerMap>();

                public void SetMapsEnabled(bool state, ControllerType controllerType, string categoryName) {
                    SetMapsEnabled(state, controllerType, categoryName, null);
                }

                // Every map of the controller type in the category (and, when given, the layout).
                public void SetMapsEnabled(bool state, ControllerType controllerType, string categoryName, string layoutName) {
                    foreach (ControllerMap map in list)
                        if (map.controllerType == controllerType && Matches(map, categoryName, layoutName))
                            map.enabled = state;
                }

                public void SetAllMapsEnabled(bool state) {
                    foreach (ControllerMap map in list)
                        map.enabled = state;
                }

                public ControllerMap GetMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName) =>
                    list.Find(m => m.controllerType == controllerType && m.controllerId == controllerId && Matches(m, categoryName, layoutName));

                public T GetMap<T>(int controllerId, string categoryName, string layoutName) where T : ControllerMap =>
                    (T)list.Find(m => m is T && m.controllerId == controllerId && Matches(m, categoryName, layoutName));

                public IEnumerable<ControllerMap> GetMaps(ControllerType controllerType, int controllerId) =>
                    list.FindAll(m => m.controllerType == controllerType && m.controllerId == controllerId);

                public ControllerMap[] GetAllMaps() => list.ToArray();

                static bool Matches(ControllerMap map, string categoryName, string layoutName) =>
                    ReInput.mapping.GetMapCategory(map.categoryId).name == categoryName
                    && (layoutName == null || ReInput.mapping.Layout(map.controllerType, map.layoutId).name == layoutName);
            }
        }
    }
}

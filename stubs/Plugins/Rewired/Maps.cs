// Stand-in for Rewired (the input plug-in): actions, map categories and layouts, controller maps (ControllerMap,
// KeyboardMap) and their bindings (ActionElementMap, ElementAssignment), and the small enums the game uses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired {
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public enum Pole { Positive, Negative }

    public enum ModifierKeyFlags { None }

    public sealed class InputAction {
        public int id { get; }
        public string name { get; }
        internal InputAction(int id, string name) { this.id = id; this.name = name; }
    }

    public sealed class InputMapCategory {
        public int id { get; }
        public string name { get; }
        internal InputMapCategory(int id, string name) { this.id = id; this.name = name; }
    }

    public sealed class InputLayout {
        public int id { get; }
        public string name { get; }
        internal InputLayout(int id, string name) { this.id = id; this.name = name; }
    }

    // One binding: an action, or one pole of it, on one element of a controller. A keyboard element's id and index
    // are its KeyCode; a mouse or joystick element's are its place in Mouse/Joystick.elementNames.
    public sealed class ActionElementMap {
        static int nextId;

        public int id { get; } = ++nextId;
        public int actionId { get; internal set; }
        public int elementIdentifierId { get; private set; }
        public int elementIndex => elementIdentifierId;
        public string elementIdentifierName { get; private set; }
        public KeyCode keyCode { get; private set; }
        public Pole axisContribution { get; internal set; }
        internal bool isAxis;

        internal ActionElementMap(ControllerType type, int actionId, int element, Pole pole) {
            this.actionId = actionId;
            axisContribution = pole;
            SetElement(type, element);
        }

        internal void SetElement(ControllerType type, int element) {
            elementIdentifierId = element;
            keyCode = type == ControllerType.Keyboard ? (KeyCode)element : KeyCode.None;
            elementIdentifierName = Controller.ElementName(type, element);
            isAxis = type == ControllerType.Joystick && element >= Joystick.firstAxis;
        }
    }

    // A set of bindings for one controller, in one map category and layout. Its bindings count for a player only
    // while it is enabled and the player has its controller.
    public class ControllerMap {
        static int nextId;

        internal readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();
        internal readonly Controller controller;

        public int id { get; } = ++nextId;
        public int categoryId { get; }
        public int layoutId { get; }
        public bool enabled { get; set; }
        public ControllerType controllerType => controller.type;
        public int controllerId => controller.id;

        public IEnumerable<ActionElementMap> AllMaps => elementMaps;

        internal ControllerMap(Controller controller, int categoryId, int layoutId, bool enabled) {
            this.controller = controller;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
            this.enabled = enabled;
        }

        public bool ContainsAction(string actionName) {
            InputAction action = ReInput.mapping.GetAction(actionName);
            return action != null && elementMaps.Exists(m => m.actionId == action.id);
        }

        // Null when the map binds the action nowhere (the remapping screen tests for null to create a binding).
        public ActionElementMap[] GetElementMapsWithAction(int actionId) {
            List<ActionElementMap> found = elementMaps.FindAll(m => m.actionId == actionId);
            return found.Count == 0 ? null : found.ToArray();
        }

        public ActionElementMap[] GetElementMapsWithAction(string actionName) {
            InputAction action = ReInput.mapping.GetAction(actionName);
            return action == null ? null : GetElementMapsWithAction(action.id);
        }

        public ActionElementMap[] GetButtonMapsWithAction(string actionName) {
            InputAction action = ReInput.mapping.GetAction(actionName);
            return elementMaps.FindAll(m => action != null && m.actionId == action.id && !m.isAxis).ToArray();
        }

        internal void Add(int actionId, int element, Pole pole) {
            elementMaps.Add(new ActionElementMap(controller.type, actionId, element, pole));
        }

        // Bindings as text for UserDataStore_PlayerPrefs: "actionId element pole" entries joined by ';'.
        internal string Save() {
            var parts = new List<string>();
            foreach (ActionElementMap m in elementMaps)
                parts.Add(m.actionId + " " + m.elementIdentifierId + " " + (int)m.axisContribution);
            return string.Join(";", parts);
        }

        internal void Load(string data) {
            elementMaps.Clear();
            foreach (string part in data.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
                string[] f = part.Split(' ');
                Add(int.Parse(f[0]), int.Parse(f[1]), (Pole)int.Parse(f[2]));
            }
        }
    }

    public sealed class KeyboardMap : ControllerMap {
        internal KeyboardMap(Controller keyboard, int categoryId, int layoutId, bool enabled) : base(keyboard, categoryId, layoutId, enabled) { }

        // Replaces the binding whose id the assignment names, or adds a new binding when it names none.
        public bool ReplaceOrCreateElementMap(ElementAssignment assignment) {
            if (ReplaceElementMap(assignment.elementMapId, assignment.actionId, assignment.axisContribution, assignment.keyboardKey, assignment.modifierKeyFlags))
                return true;
            Add(assignment.actionId, (int)assignment.keyboardKey, assignment.axisContribution);
            return true;
        }

        public bool ReplaceElementMap(int elementMapId, int actionId, Pole axisContribution, KeyCode keyCode, ModifierKeyFlags modifierKeyFlags) {
            ActionElementMap map = elementMaps.Find(m => m.id == elementMapId);
            if (map == null)
                return false;
            map.actionId = actionId;
            map.axisContribution = axisContribution;
            map.SetElement(ControllerType.Keyboard, (int)keyCode);
            return true;
        }
    }

    public struct ElementAssignment {
        internal readonly KeyCode keyboardKey;
        internal readonly ModifierKeyFlags modifierKeyFlags;
        internal readonly int actionId;
        internal readonly Pole axisContribution;
        internal readonly int elementMapId;

        public ElementAssignment(KeyCode keyboardKey, ModifierKeyFlags modifierKeyFlags, int actionId, Pole axisContribution) {
            this.keyboardKey = keyboardKey;
            this.modifierKeyFlags = modifierKeyFlags;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            elementMapId = -1;
        }
    }
}

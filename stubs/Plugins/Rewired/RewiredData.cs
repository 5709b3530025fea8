// Stand-in for Rewired (the input plug-in): the game's input data in one place — the constants class Rewired's
// editor generates (RewiredConsts: action ids, map category, layouts) and the default bindings of every action on
// the keyboard, the mouse and a joystick. Action names are the ones the game's scripts ask for; the keyboard keys
// the controls screen can change are its own "reset" keys (ControlsMenuGuiRewired.resetKeyboardLayout), and the
// joystick buttons follow the labels of its controller page (triggers = super, shoulders = utility / attack-throw,
// top button = interfaces, bottom button = use-pickup-eat, right stick button = panic, d-pad = change item).
namespace RewiredConsts {
    public static class Action {
        public const int MoveHorizontal = 0;
        public const int MoveVertical = 1;
        public const int AimHorizontal = 2;
        public const int AimVertical = 3;
        public const int MenuHorizontal = 4;
        public const int MenuVertical = 5;
        public const int ColorAxis = 6;
        public const int Confirm = 7;
        public const int Cancel = 8;
        public const int Start = 9;
        public const int OpenMenu = 10;
        public const int Skip = 11;
        public const int OpenInterface = 12;
        public const int OpenInventory = 13;
        public const int OpenMap = 14;
        public const int OpenBeliefs = 15;
        public const int OpenQuestLog = 16;
        public const int SpecialAbility = 17;
        public const int Utility = 18;
        public const int Panic = 19;
        public const int SwapItemLeft = 20;
        public const int SwapItemRight = 21;
        public const int Strike = 22;
        public const int Throw = 23;
        public const int AbortThrow = 24;
        public const int Pickup = 25;
        public const int Eat = 26;
        public const int EquipItem = 27;
        public const int DropItem = 28;
        public const int MenuPagesLeft = 29;
        public const int MenuPagesRight = 30;
        public const int MenuInterfacesLeft = 31;
        public const int MenuInterfacesRight = 32;
        public const int MenuAuxiliary = 33;
        public const int ForceStand = 34;
        public const int Respawn = 35;
    }

    public static class Category {
        public const int Default = 0;
    }

    public static class Layout {
        public static class Keyboard { public const int Default = 0; }
        public static class Mouse { public const int Default = 0; }
        // The controls screen toggles between these two; the stand-in binds both alike.
        public static class Joystick { public const int Default = 0; public const int GreenThumb = 1; }
    }
}

namespace Rewired {
    using A = RewiredConsts.Action;

    static class InputData {
        public static readonly string[] categories = { "Default" };
        public static readonly string[] keyboardLayouts = { "Default" };
        public static readonly string[] mouseLayouts = { "Default" };
        public static readonly string[] joystickLayouts = { "Default", "GreenThumb" };

        // Per action: id, name, keyboard keys (KeyCode names) on the positive / negative pole, joystick
        // elements (Joystick.elementNames) on the positive / negative pole, mouse elements (Mouse.elementNames).
        // Several entries are separated by commas; a joystick stick axis gives the whole axis.
        public static readonly (int id, string name, string keys, string negKeys, string joy, string negJoy, string mouse)[] actions = {
            (A.MoveHorizontal, "Move Horizontal", "D", "A", "Left Stick X", "", ""),
            (A.MoveVertical, "Move Vertical", "W", "S", "Left Stick Y", "", ""),
            (A.AimHorizontal, "Aim Horizontal", "", "", "Right Stick X", "", ""),
            (A.AimVertical, "Aim Vertical", "", "", "Right Stick Y", "", ""),
            (A.MenuHorizontal, "Menu Horizontal", "RightArrow", "LeftArrow", "Left Stick X,D-Pad Right", "D-Pad Left", ""),
            (A.MenuVertical, "Menu Vertical", "UpArrow", "DownArrow", "Left Stick Y,D-Pad Up", "D-Pad Down", ""),
            (A.ColorAxis, "Color Axis", "UpArrow", "DownArrow", "Left Stick Y,D-Pad Up", "D-Pad Down", ""),
            (A.Confirm, "Confirm", "Return", "", "A", "", ""),
            (A.Cancel, "Cancel", "Escape", "", "B", "", ""),
            // Start shares Return with Confirm: a join on Confirm takes the keyboard maps from the system player at once,
            // so the same release no longer reads as Start (values are read live, not cached per frame).
            (A.Start, "Start", "Return", "", "Start", "", ""),
            (A.OpenMenu, "Open Menu", "Escape", "", "Start", "", ""),
            (A.Skip, "Skip", "Return", "", "A", "", "Left Mouse Button"),
            (A.OpenInterface, "Open Interface", "", "", "Y", "", ""),
            (A.OpenInventory, "Open Inventory", "I", "", "", "", ""),
            (A.OpenMap, "Open Map", "M", "", "", "", ""),
            (A.OpenBeliefs, "Open Beliefs", "B", "", "", "", ""),
            (A.OpenQuestLog, "Open QuestLog", "L", "", "", "", ""),
            (A.SpecialAbility, "Special Ability", "F", "", "Left Trigger,Right Trigger", "", ""),
            (A.Utility, "Utility", "Space", "", "Left Shoulder", "", ""),
            (A.Panic, "Panic", "P", "", "Right Stick Button", "", ""),
            (A.SwapItemLeft, "Swap Item Left", "Q", "", "D-Pad Left", "", ""),
            (A.SwapItemRight, "Swap Item Right", "E", "", "D-Pad Right", "", ""),
            (A.Strike, "Strike", "J", "", "Right Shoulder", "", "Left Mouse Button"),
            (A.Throw, "Throw", "K", "", "Right Shoulder", "", "Right Mouse Button"),
            (A.AbortThrow, "Abort Throw", "Backspace", "", "B", "", ""),
            (A.Pickup, "Pickup", "R", "", "A", "", ""),
            (A.Eat, "Eat", "R", "", "A", "", ""),
            (A.EquipItem, "Equip Item", "Return", "", "A", "", ""),
            (A.DropItem, "Drop Item", "X", "", "X", "", ""),
            (A.MenuPagesLeft, "Menu Pages Left", "Z", "", "Left Shoulder", "", ""),
            (A.MenuPagesRight, "Menu Pages Right", "C", "", "Right Shoulder", "", ""),
            (A.MenuInterfacesLeft, "Menu Interfaces Left", "", "", "Left Trigger", "", ""),
            (A.MenuInterfacesRight, "Menu Interfaces Right", "", "", "Right Trigger", "", ""),
            (A.MenuAuxiliary, "Menu Auxiliary", "Tab", "", "X", "", ""),
            (A.ForceStand, "ForceStand", "LeftShift", "", "Left Stick Button", "", ""),
            (A.Respawn, "Respawn", "R", "", "A", "", ""),
        };
    }
}

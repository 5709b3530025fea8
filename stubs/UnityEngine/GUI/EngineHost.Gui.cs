// Stand-in for the Unity engine: the host-facing part of EngineHost that drives the headless IMGUI.
namespace UnityEngine {

    public static partial class EngineHost {
        // Clicks, in the next frame's GUI pass, the first button, toggle or toolbar/grid item whose text
        // (or, for an image-only control, whose texture name) is label. Unmatched, the click is dropped.
        public static void ClickGuiButton(string label) { GUI.clickLabel = label; }

        // Gives the keyboard focus, in the next frame's GUI pass, to the n-th text field drawn (0 = the first),
        // as a click into it would; typed text then goes there.
        public static void ClickGuiField(int index) { GUI.clickField = index; }

        // Clicks, in the next frame's GUI pass, the n-th button drawn without a label (0 = the first).
        public static void ClickGuiBlankButton(int index) { GUI.clickBlank = index; }

        // The texts drawn by the last GUI pass: labels, boxes, buttons, toggles, toolbar items, window titles,
        // as "[text]" text fields and as "()" buttons without a label.
        public static string[] GuiLabels() { return GUI.drawnLabels.ToArray(); }
    }
}

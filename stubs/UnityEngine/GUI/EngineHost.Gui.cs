// Stand-in for the Unity engine: the host-facing part of EngineHost that drives the headless IMGUI.
namespace UnityEngine {

    public static partial class EngineHost {
        // Clicks, in the next frame's GUI pass, the first button, toggle or toolbar/grid item whose text
        // (or, for an image-only control, whose texture name) is label. Unmatched, the click is dropped.
        public static void ClickGuiButton(string label) { GUI.clickLabel = label; }

        // The texts drawn by the last GUI pass: labels, boxes, buttons, toggles, toolbar items and window titles.
        public static string[] GuiLabels() { return GUI.drawnLabels.ToArray(); }
    }
}

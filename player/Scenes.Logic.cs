using System.IO;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
    // The objects of MAIN that the logic engine, the level generator and the scene editor use.
    static partial void AddLogicAndEditor(GameObject guiRoot, GameOptions options) {
        // The editor's palette of static prefabs, scanned from the Unity project's folder of them when the
        // editor opens; here the prefabs are JSON under data/Resources, so the folder is there and empty.
        Make("EditorResourcesIndexer", typeof(EditorResourcesIndexer));
        if (Application.isEditor) {
            Directory.CreateDirectory("Assets/Contents/Prefabs/Resources/StaticObjects");
        }
        // Managers that levels use too: made here unless another area's file has made them.
        if (!Has<CameraManager>()) {
            Make("CameraManager", typeof(CameraManager));
        }
        if (!Has<EvilCameraManager>()) {
            Make("EvilCameraManager", typeof(EvilCameraManager)).GetComponent<EvilCameraManager>().fadePlaneCamera = options.GuiRootCamera;
        }
        // The HUD's message banner, where logic blocks put their messages.
        if (!Has<GuiMessagePanel>()) {
            GameObject messages = Child(guiRoot, "GuiMessagePanel", typeof(GuiMessagePanel));
            GuiMessagePanel gmp = messages.GetComponent<GuiMessagePanel>();
            gmp.unspentPointsInfo = Child(messages, "UnspentPoints", typeof(UILabel)).GetComponent<UILabel>();
            gmp.otherMessageInfo = Child(messages, "Message", typeof(UILabel)).GetComponent<UILabel>();
            gmp.messageFlameFocuser = Child(messages, "Flame");
        }
    }

    static bool Has<T>() where T : Component {
        return roots.Any(r => r.GetComponentInChildren<T>(true) != null);
    }
}

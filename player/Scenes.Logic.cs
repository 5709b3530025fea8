using System.IO;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
    // The objects of MAIN that the logic engine, the level generator and the scene editor use.
    static partial void AddLogicAndEditor(GameObject guiRoot, GameOptions options) {
        // The editor's palette of static prefabs, scanned when the editor opens from the Unity project's
        // folder of them (Assets/Contents/Prefabs/Resources/StaticObjects, under the working folder): where the
        // game runs as in the editor, that folder names each prefab that data/Resources/StaticObjects holds.
        Make("EditorResourcesIndexer", typeof(EditorResourcesIndexer));
        if (Application.isEditor) {
            string resources = Path.Combine(Application.dataPath, "Resources");
            foreach (string file in Directory.GetFiles(Path.Combine(resources, "StaticObjects"), "*.prefab.json", SearchOption.AllDirectories)) {
                string prefab = Path.Combine("Assets/Contents/Prefabs/Resources", Path.GetRelativePath(resources, file).Replace(".prefab.json", ".prefab"));
                Directory.CreateDirectory(Path.GetDirectoryName(prefab));
                File.WriteAllText(prefab, string.Empty);
            }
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

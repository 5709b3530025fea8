using System.IO;
using UnityEngine;

public static partial class Scenes {
    // The objects of MAIN that the scene editor uses.
    static partial void AddLogicAndEditor(GameObject guiRoot, GameOptions options) {
        // The editor's palette of static prefabs, scanned when the editor opens from the Unity project's
        // folder of them (Assets/Contents/Prefabs/Resources/StaticObjects, under the working folder): where the
        // game runs as in the editor, that folder names each prefab that data/Resources/StaticObjects holds.
        Make("EditorResourcesIndexer", typeof(EditorResourcesIndexer));
        if (Application.isEditor) {
            // The editor's TRY button, which plays the edited scene with its tiles as they stand.
            options.showTryButton = true;
            string resources = Path.Combine(Application.dataPath, "Resources");
            foreach (string file in Directory.GetFiles(Path.Combine(resources, "StaticObjects"), "*.prefab.json", SearchOption.AllDirectories)) {
                string prefab = Path.Combine("Assets/Contents/Prefabs/Resources", Path.GetRelativePath(resources, file).Replace(".prefab.json", ".prefab"));
                Directory.CreateDirectory(Path.GetDirectoryName(prefab));
                File.WriteAllText(prefab, string.Empty);
            }
        }
    }
}

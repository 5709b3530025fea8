/*
 * Builds a list of prefab paths by walking a folder tree recursively, storing each path relative
 * to the Resources folder and with forward slashes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class EditorResourcesIndexer : MonoBehaviour {
    private static EditorResourcesIndexer _self;

    public static EditorResourcesIndexer Self {get {return _self;} }

    public List<string> editorPrefabIndex = new List<string>();
    const string staticObjPath = "Assets/Contents/Prefabs/Resources/StaticObjects";

    private void Awake() {
        _self = this;
    }

    #region UTILITY_METHODS
    /// <summary>
    /// A folder's files are added before its subfolders are visited; the list is only ever appended
    /// to, so a repeated scan adds the same entries again.
    /// </summary>
    public void Scan(string path = staticObjPath) {
        // Parse each file
        foreach (string file in Directory.GetFiles(path, "*.prefab")) {
            editorPrefabIndex.Add(
                file.Replace("Assets/Contents/Prefabs/Resources/", string.Empty)
                    .Replace("\\", "/")
                );
        }

        // Parse that folder again
        foreach (var directory in Directory.GetDirectories(path)) {
            Scan(directory);
        }
    }

    #endregion
}

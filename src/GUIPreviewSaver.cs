using System.IO;
using UnityEngine;

/// <summary>
/// Editor window, open while the scene settings tool is, that saves the scene's preview icon: the
/// editor camera's view rendered at previewSize x previewSize and written as PNG next to the scene
/// file, as &lt;scene file name&gt;.png (a.scene gives a.scene.png), which is where the scene loader
/// looks for it. EditorGui destroys the GameObject to close it.
/// </summary>
public class GUIPreviewSaver : MonoBehaviour {
    /// <summary>
    /// The scene loader draws previews at 64 x 64 with point filtering.
    /// </summary>
    const int previewSize = 64;

    Rect windowRect = new Rect(320, 50, 160, 140);
    Texture2D lastPreview;
    string status = string.Empty;

    public static GUIPreviewSaver open() {
        GameObject go = new GameObject("PreviewSaver");
        return go.AddComponent<GUIPreviewSaver>();
    }

    void OnDestroy() {
        if (lastPreview != null)
            Destroy(lastPreview);
    }

    void OnGUI() {
        windowRect = GUI.Window(99420, windowRect, window, "Preview");
    }

    void window(int id) {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUILayout.BeginVertical();
        // A scene without a file name has nowhere to put its preview.
        GUI.enabled = !string.IsNullOrEmpty(EditorGui.filename) && EditorCamera.SelfCam != null;
        if (GUILayout.Button("Save preview")) {
            savePreview();
        }
        GUI.enabled = true;
        if (lastPreview != null) {
            GUILayout.Box(string.Empty, GUILayout.Width(previewSize), GUILayout.Height(previewSize));
            GUI.DrawTexture(GUILayoutUtility.GetLastRect(), lastPreview);
        }
        GUILayout.Label(status);
        GUILayout.EndVertical();
    }

    static string previewPath {
        get {
            return Application.streamingAssetsPath + "/" + EditorGui.Self.savePath + "/" + EditorGui.filename + ".png";
        }
    }

    void savePreview() {
        Camera cam = EditorCamera.SelfCam;
        RenderTexture target = RenderTexture.GetTemporary(previewSize, previewSize, 24);
        RenderTexture oldTarget = cam.targetTexture;
        RenderTexture oldActive = RenderTexture.active;

        cam.targetTexture = target;
        cam.Render();
        RenderTexture.active = target;
        Texture2D image = new Texture2D(previewSize, previewSize, TextureFormat.RGB24, false);
        image.ReadPixels(new Rect(0, 0, previewSize, previewSize), 0, 0);
        image.Apply();

        cam.targetTexture = oldTarget;
        RenderTexture.active = oldActive;
        RenderTexture.ReleaseTemporary(target);

        string path = previewPath;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, image.EncodeToPNG());

        if (lastPreview != null)
            Destroy(lastPreview);
        image.filterMode = FilterMode.Point;
        lastPreview = image;
        status = "Saved " + Path.GetFileName(path);
    }
}

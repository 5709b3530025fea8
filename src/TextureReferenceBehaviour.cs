/*
 * Shows an editor window for a reference image plane. The user picks a PNG under the streaming
 * assets folder. The window then sets the plane's scale from the texture size and a
 * pixels-per-unit value, along with its height, transparency and x/z offset. The component adds
 * itself to the editor GUI's extension list in Start and removes itself in OnDestroy. Outside the
 * editor, it removes its game prefab instead. The image path and settings are written to and read
 * back from the scene's saved properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextureReferenceBehaviour : MonoBehaviour, EditorGui.EditorExtension {
    public Rect[] GetWindowRects() {
        return new Rect[] { windowRect };
    }
    public string GetToolbarName() {
        return "TextureReference";
    }

    public void ToggleWindow() {
        showWindow = !showWindow;
    }

    /// <summary>
    /// Points to the last instance that ran Start. It is cleared when that instance is destroyed.
    /// </summary>
    public static TextureReferenceBehaviour Self;
    Rect windowRect = new Rect(125, 400, 170, 160);

    float pixelPerUnit = 16;
    float height = 0.5f;
    public float alpha = 0.5f;
    bool showWindow = true;

    Material material;
    Texture2D texture;
    string texturePath;

    int x;
    int y;

    /// <summary>
    /// A marker is placed first only when no instance has set Self. In every case, the selection is
    /// then cleared, the marker destroyed and this component destroyed immediately, which runs
    /// OnDestroy.
    /// </summary>
    void OnMarker() {
        if(Self == null)
            EditorGui.Self.placeMarker();

        EditorGui.Self.gameObjectSelector.clearSelection();
        EditorGui.Self.destroyMarker();
        DestroyImmediate(this);
    }

    void Start() {
        material = GetComponentInChildren<Renderer>().material;

        if(EditorGui.singletonExists)
            EditorGui.Self.editorExtensions.Add(this);
        else {
            SceneManager.Self.removeGamePrefab(GetComponent<GamePrefab>(), true);
        }

        // Places the window 290 pixels above the bottom of the screen.
        windowRect.y = Screen.height - 290;
        Self = this;
    }

    void OnDestroy() {
        if(EditorGui.singletonExists)
            EditorGui.Self.editorExtensions.Remove(this);

        if(Self == this)
            Self = null;
    }

    void OnMarkerPlace(GameObject placed) {
        EditorGui.Self.destroyMarker();
    }

    public void OnGUI() {
        if(showWindow) {
            windowRect = GUI.Window(6675, windowRect, window, "TextureReference");
        }
    }

    void window(int id) {
        // Only the top 20 pixels act as a drag handle. The width only needs to exceed the window's
        // width.
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Image");
        if(GUILayout.Button("...")) {
            EvilFileBrowser.Open(Application.streamingAssetsPath, EvilFileBrowserMode.openFile, delegate(string file) {
                // strip of the dir
                file = file.Replace(Application.streamingAssetsPath + "/", string.Empty);

                texturePath = file;
                texture = LoadPNG(Application.streamingAssetsPath + "/" + file);
                material.mainTexture = texture;
            }, ".png");
        }
        GUILayout.EndHorizontal();

        // PixelPerUnit is shown greyed out, so it changes only through loaded scene data.
        GUI.enabled = false;
        pixelPerUnit = LEGUIHelper.floatField("PixelPerUnit", pixelPerUnit);
        GUI.enabled = true;
        GUILayout.BeginHorizontal();
        height = LEGUIHelper.floatField("Height", height);

        if(GUILayout.Button("+")) {
            height += 1;
        }
        if(GUILayout.Button("-")) {
            height -= 1;
        }
        GUILayout.EndHorizontal();

        alpha = GUILayout.HorizontalSlider(alpha, 0, 1);

        x = LEGUIHelper.intField("Offset X", x);
        y = LEGUIHelper.intField("Offset Y", y);

        // The transform is rewritten on every GUI pass from the window values. A 256×128 texture
        // at 16 pixels per unit gives a scale of (16, 1, 8), and offsets x and y place the plane
        // at world (x, height, y).
        if(texture == null)
            transform.localScale = Vector3.one;
        else
            transform.localScale = new Vector3(texture.width / pixelPerUnit, 1, texture.height / pixelPerUnit);

        material.color = new Color(1, 1, 1, alpha);
        transform.position = new Vector3(x, height, y);

        GUILayout.EndVertical();
    }

    /// <summary>
    /// Returns null when the file does not exist. Otherwise a 2×2 texture is created, and LoadImage
    /// replaces its size with the image's.
    /// </summary>
    public Texture2D LoadPNG(string filePath) {
        if(GameOptions.Self.debugFileSystem) {
            Debug.Log("TEXTUREREFERENCEBEHAVIOUR -> LoadPNG: " + filePath);
        }

        Texture2D tex = null;
        if(System.IO.File.Exists(filePath)) {
            byte[] fileData = System.IO.File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
        }

        if(GameOptions.Self.debugFileSystem) {
            Debug.Log("TEXTUREREFERENCEBEHAVIOUR -> LoadPNG (end)");
        }
        return tex;
    }

    public void OnMouseDown() {
    }

    public void OnSaveScene(SavedataProperties properties) {
        properties.setString("TextureReference.texturePath", texturePath);
        properties.setFloat("TextureReference.pixelPerUnit", pixelPerUnit);

        properties.setFloat("TextureReference.height", height);
        properties.setFloat("TextureReference.alpha", alpha);

        properties.setFloat("TextureReference.x", x);
        properties.setFloat("TextureReference.y", y);
    }

    public void OnLoadScene(SavedataProperties properties) {
        texturePath = properties.getString("TextureReference.texturePath");
        pixelPerUnit = properties.getFloat("TextureReference.pixelPerUnit");

        height = properties.getFloat("TextureReference.height");
        alpha = properties.getFloat("TextureReference.alpha");

        x = properties.getInt("TextureReference.x");
        y = properties.getInt("TextureReference.y");

        // The material is fetched again here, since otherwise it is set only in Start.
        texture = LoadPNG(Application.streamingAssetsPath + "/" + texturePath);
        material = GetComponentInChildren<Renderer>().material;
        material.mainTexture = texture;
    }
}

using UnityEngine;

/// <summary>
/// Shows and hides the mouse pointer. With customPointer (the game's default) the pointer is the
/// game's own texture, drawn at the mouse position, and the system cursor stays hidden; the
/// editor turns it off to get the system cursor back. The scene may hold one (with the
/// texture); otherwise the first use creates a hidden one that survives scene loads.
/// </summary>
public class MouseManager : MonoBehaviour {

    public bool customPointer = true;
    public Texture2D pointerTexture;
    // The pixel of the texture that sits on the mouse position.
    public Vector2 pointerHotspot;

    private bool cursorShown = true;

    protected static MouseManager _self;

    /// <summary>
    /// The cached instance, else the one in the scene, else a new hidden one.
    /// </summary>
    public static MouseManager Self {
        get {
            if (_self == null) {
                _self = FindObjectOfType(typeof(MouseManager)) as MouseManager;
                if (_self == null) {
                    GameObject go = new GameObject("MouseManager");
                    go.hideFlags = HideFlags.HideInHierarchy;
                    DontDestroyOnLoad(go);
                    _self = go.AddComponent<MouseManager>();
                }
            }
            return _self;
        }
    }

    void Awake() {
        if (_self == null) {
            _self = this;
        }
    }

    void OnDestroy() {
        if (_self == this) {
            _self = null;
        }
    }

    public void ShowCursor() {
        cursorShown = true;
        Cursor.visible = !drawsPointer;
    }

    public void HideCursor() {
        cursorShown = false;
        Cursor.visible = false;
    }

    /// <summary>
    /// The system cursor gives way to the texture only when there is one.
    /// </summary>
    private bool drawsPointer {
        get { return customPointer && pointerTexture != null; }
    }

    void OnGUI() {
        if (!cursorShown || !drawsPointer) {
            return;
        }
        Vector3 mouse = Input.mousePosition;
        GUI.DrawTexture(new Rect(mouse.x - pointerHotspot.x, Screen.height - mouse.y - pointerHotspot.y, pointerTexture.width, pointerTexture.height), pointerTexture);
    }
}

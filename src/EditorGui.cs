/*
 * Runs an in-game scene editor as a single MonoBehaviour. OnGUI draws the top bar, tool panels and
 * windows on every GUI event, and Update reads keyboard and mouse input to fly the editor camera,
 * move a placement marker with the cursor, select objects by ray or by a dragged rectangle, and
 * drive a transform gizmo. The selection lives in selectedObjects and changes only through
 * selectGameObject and deselectGameObject, which also rebuild the gizmo, the object inspector and
 * a cached logic-graph editor. Scenes are saved and loaded through SceneManager under a Scenes or
 * Prefabs folder picked by editorMode, and each scene's logic files sit in a matching folder under
 * streaming assets. Start waits one frame before initEditor so that the loaded scene's cameras and
 * data exist first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using BelnoTec.Utils;

/// <summary>
/// The tool indices are read all over OnGUI and Update. selectedTool 0 is the select tool, whose
/// sub-tools are 0 for objects and markers, 1 for the logic editor and 2 for per-object
/// configuration. Tool 1 is the catalog, where selectedSubTool is reused as a tab index. Tool 2
/// holds the scene settings for light and fog.
/// </summary>
public class EditorGui : MonoBehaviour {
    /// <summary>
    /// Holds screen rectangles that a marker's OnMarkerGUI handler may add. validMousePosition
    /// treats the mouse as being over GUI while it is inside any of them. A fresh instance is made
    /// every time a marker is created, so rectangles left by the previous marker are dropped.
    /// </summary>
    public class MarkerGuiInfo {
        public List<Rect> windows = new List<Rect>();
        public MarkerGuiInfo() { }
    }
    /// <summary>
    /// Contract for plug-in windows. DrawWindowsBar shows a toggle button for each extension whose
    /// GetToolbarName is not null. validMousePosition blocks scene clicks inside any rectangle from
    /// GetWindowRects, and skips an extension that returns null. RaycastSelection calls OnMouseDown
    /// on every extension when a click hits no object.
    /// </summary>
    public interface EditorExtension {
        void OnMouseDown();
        Rect[] GetWindowRects();
        string GetToolbarName();
        void ToggleWindow();
    }
    /// <summary>
    /// Set together with _self in Awake, so other code can test it before reading Self.
    /// </summary>
    public static bool singletonExists = false;
    protected static EditorGui _self;

    /// <summary>
    /// File name of the scene being edited, with its extension but without a directory, for example
    /// "level1.scene". It is static, so it outlives scene reloads. An empty value means no scene
    /// has been chosen yet, and initEditor then opens the load dialog.
    /// </summary>
    public static string filename = string.Empty;

    public static EditorGui Self {
        get { return _self; }
    }

    /// <summary>
    /// Iterated in order by DrawWindowsBar, validMousePosition and RaycastSelection.
    /// </summary>
    public List<EditorExtension> editorExtensions = new List<EditorExtension>();
    /// <summary>
    /// Ctrl+Z in Update calls undo. placeMarker registers every object it places here.
    /// </summary>
    public UndoQueue undoQueue = new UndoQueue();

    void OnDestroy() {

    }

    /// <summary>
    /// Caches one LogicEngineEditor per selected connector, so reselecting an object gets back the
    /// same editor and its state. It is emptied on resetEditor and after Save as, where the logic
    /// file paths change.
    /// </summary>
    public Dictionary<GameUnitConnector, LogicEngineEditor> aiEditors = new Dictionary<GameUnitConnector, LogicEngineEditor>();

    /// <summary>
    /// Drops every cached logic editor. resetEditor calls this when a new scene replaces the
    /// current one.
    /// </summary>
    public void resetAiEditors() {
        aiEditors.Clear();
    }

    /// <summary>
    /// Applied as GUI.skin at the start of each OnGUI pass when it is set. Otherwise the current
    /// skin stays.
    /// </summary>
    public GUISkin editorGuiSkin;

    //Editor
    public LogicEngineEditor aiEditor;
    public GUICatalogManager catalogInspector = new GUICatalogManager();
    public GUIGlobalVariablesManager globalVariablesInspector = new GUIGlobalVariablesManager();
    /// <summary>
    /// Rebuilt by selectGameObject only while exactly one object is selected. It is null otherwise
    /// and whenever the selection is cleared.
    /// </summary>
    public GUIGameObjectInspector objectInspector;
    public GUISceneHierarchy sceneHierarchy;
    public GUIGameObjectSelector gameObjectSelector;
    /// <summary>
    /// Created lazily on the first OnGUI pass that shows the logic sub-tool, and drawn from the
    /// next pass on.
    /// </summary>
    public GUILogicEngineDummySelector logicDummySelector;
    public GUILayerHelper layerHelper = new GUILayerHelper();
    public GUIEditorToolbar editorToolbar = new GUIEditorToolbar();
    /// <summary>
    /// Exists only while selectedTool is 2. Update opens it on entering that tool and destroys its
    /// GameObject on leaving.
    /// </summary>
    public GUIPreviewSaver previewSaver;
    public GUILogicGraphSaver logicGraphSaver = new GUILogicGraphSaver();

    /// <summary>
    /// Ordered list of the selection. Element 0 carries the Gizmo component, and the rest are added
    /// to it as extra targets.
    /// </summary>
    public List<GameObject> selectedObjects = new List<GameObject>();

    /// <summary>
    /// Returns the object only when exactly one is selected. With two or more it returns null, so
    /// the inspector, the R rotation, the F focus and the configuration GUI act only on a single
    /// selection.
    /// </summary>
    public GameObject selectedObject {
        get {
            if (selectedObjects.Count != 1)
                return null;
            return selectedObjects[0];

        }
    }

    /// <summary>
    /// Changed only through set2Dmode, which also reconfigures the grid and switches the camera
    /// projection.
    /// </summary>
    public bool twoDmode {
        get { return _twoDmode; }
        private set { _twoDmode = value; }
    }

    /// <summary>
    /// Orthographic zoom in 2D mode. Each scroll step in Update scales it by 10% and passes it to
    /// CameraSwitcher.setZoom. Middle-mouse panning also scales with it.
    /// </summary>
    public float twoDzoom {
        get { return _twoDzoom; }
        private set { _twoDzoom = value; }
    }

    /// <summary>
    /// Returns whichever marker exists, or null when none does. Each selector callback calls
    /// destroyMarker before making its own marker, so at most one of the three fields is set at a
    /// time. The checks in this order only settle which field is read.
    /// </summary>
    public GameObject getMarker() {
        if (gameUnitMarker != null)
            return gameUnitMarker;
        if (gamePrefabMarker != null)
            return gamePrefabMarker;
        return scenePrefabMarker;
    }

    private float _twoDzoom = 1f;
    private bool _twoDmode = false;
    private Camera gameCamera;
    private Transform editorCamera;
    /// <summary>
    /// When false, OnGUI draws nothing and Update stops right after the Ctrl+E handling. Overlay
    /// mode keeps it true so the small "Editor: Ctrl+E" label still draws.
    /// </summary>
    private bool drawEditor = false;
    private bool showGizmos = true;
    /// <summary>
    /// Collapsed state: the panels are hidden but drawEditor stays true. closeEditor keeps the
    /// marker while this is set, and releasing the middle mouse button turns mouse look back on.
    /// </summary>
    private bool overlay = false;
    /// <summary>
    /// While true, the ambient light is forced to white. The scene's stored ambient colour is put
    /// back when it is switched off, and the colour picker does not override the white preview.
    /// </summary>
    private bool editorLight = false;

    private GameObject gameUnitMarker;
    private GameObject gamePrefabMarker;
    private GameObject scenePrefabMarker;
    /// <summary>
    /// Area at the top left that holds the sub-tool icons and the local/global and translate/rotate
    /// buttons. validMousePosition treats it as GUI, so clicks there never reach the scene.
    /// </summary>
    private Rect subtoolRect = new Rect( 5, 40, 130, 144);
    /// <summary>
    /// detachCamera is true while the editor camera, not the game camera, is rendering.
    /// sceneStarted is true between TRY and STOP, and the top bar then shows only STOP in place of
    /// the file buttons.
    /// </summary>
    private bool detachCamera = false, sceneStarted = false;
    /// <summary>
    /// True while the middle mouse button is held in free-camera mode. Update then pans the editor
    /// camera with the mouse deltas.
    /// </summary>
    private bool panEnabled = false;
    public SelectMode selectMode = SelectMode.Normal;
    /// <summary>
    /// Applied to the gizmo when it is created in activeGizmo, and pushed to an existing gizmo when
    /// the button flips it.
    /// </summary>
    private bool localSpace = true;

    public Mode editorMode = Mode.Scene;

    public enum SelectMode {
        Normal,
        Multi
    }

    public enum Mode {
        Scene,
        Prefab
    }

    public enum PlaceMode {
        Pivot,
        Bottom
    }

    /// <summary>
    /// With Bottom, the marker is raised so that the lowest point of its bounds rests on the
    /// surface under the cursor. With Pivot, its pivot is placed directly on the hit point.
    /// </summary>
    public PlaceMode placeMode = PlaceMode.Bottom;

    /// <summary>
    /// Drawn as a 128 by 128 widget in the bottom-left corner. Its size matches the init call in
    /// Start and the Screen.height - 128 offset in OnGUI.
    /// </summary>
    private BelnoTec.Utils.GizmoGui gizmoGui = new BelnoTec.Utils.GizmoGui();

    private Texture tRotate;
    private Texture tTranslate;

    /// <summary>
    /// Icons for the three top toolbar entries. The index of each icon is the value
    /// GUILayout.Toolbar writes to selectedTool.
    /// </summary>
    Texture[] tools = new Texture[3];
    public Texture[] subTools = new Texture[3];

    public int selectedTool = 0;
    public int selectedSubTool = 0;

    /// <summary>
    /// Lives as a component on selectedObjects[0]. activeGizmo creates it and disableGizmo destroys
    /// it, so it is null whenever nothing is selected.
    /// </summary>
    Gizmo gizmo;

    /// <summary>
    /// Created in Start right after the selector. The selector callbacks read it only later, when
    /// they are invoked.
    /// </summary>
    public EditorGrid editorGrid;

    /// <summary>
    /// Starts as Position in Start. The translate and rotate buttons change it and pass it to any
    /// existing gizmo.
    /// </summary>
    GizmoMode gizmoType;

    Vector3 offsetPoint;

    Quaternion offsetRotation;

    float offsetDeltaRotation;

    Vector3 clickPoint;

    /// <summary>
    /// OnGUI stores the tool indices here at the end of each pass. The next pass compares against
    /// them to detect a mode change and send OnEditorGUIStart or OnEditorGUIStop.
    /// </summary>
    private int lastTool;
    private int lastSubtool;
    /// <summary>
    /// Recorded by DrawWindowsBar when it draws, so validMousePosition can treat the bar as GUI. It
    /// stays all zero until the first draw.
    /// </summary>
    private Rect windowBarRect;

    private MarkerGuiInfo markerGuiInfo = new MarkerGuiInfo();
    /// <summary>
    /// Ten selection slots, one per digit key. Alt plus a digit stores the current selection, and
    /// the digit alone recalls it.
    /// </summary>
    private GameObject[][] fastSelectionGroups = new GameObject[10][];
    public List<GameUnit> externalGameUnits = new List<GameUnit>();
    /// <summary>
    /// Screen point where a rectangle drag started in Multi select mode. It is null whenever no
    /// drag is in progress.
    /// </summary>
    private Vector2? selectionStartPoint;

    /// <summary>
    /// Awake runs before any Start, so Self is valid for other components from their Start on.
    /// </summary>
    void Awake() {
        _self = this;
        singletonExists = true;
    }

    /// <summary>
    /// Loads the icons, builds the object selector with its three marker callbacks, creates the
    /// grid, and then defers initEditor by one frame.
    /// </summary>
    void Start() {
        gizmoGui.init(128, 128);
        tTranslate = (Texture)Resources.Load("GUI/translateIcon");
        tRotate = (Texture)Resources.Load("GUI/rotateIcon");

        tools[0] = (Texture)Resources.Load("GUI/selectIcon");
        tools[1] = (Texture)Resources.Load("GUI/catalogIcon");
        tools[2] = (Texture)Resources.Load("GUI/configIcon");

        subTools[0] = (Texture)Resources.Load("GUI/selectToolIcon");
        subTools[1] = (Texture)Resources.Load("GUI/iaIcon");
        subTools[2] = (Texture)Resources.Load("GUI/statIcon");

        tTranslate = (Texture)Resources.Load("GUI/translateIcon");
        tRotate = (Texture)Resources.Load("GUI/rotateIcon");

        gizmoType = GizmoMode.Position;

        // The selector gets one callback for each kind of item: a game unit by name, a prefab
        // object, and a scene prefab by file name. Each callback first destroys the current
        // marker, so an empty name or a null prefab just clears it. Otherwise it builds a new
        // marker, strips its physics, applies the layer helper and the grid rotation, and clears
        // the selection.
        gameObjectSelector = new GUIGameObjectSelector(
        delegate(string gameUnitName) {
            destroyMarker();
            if (gameUnitName != string.Empty) {
                // The marker is spawned at the current cursor hit point. Update moves it every
                // frame after that.
                GameUnit gu = GameUnitFactory.instantiateGameUnit(
                    gameUnitName,
                    RaycastPoint(), Quaternion.Euler(0, 0, 0),
                    false
                );

                // Keeps the marker from running or restarting its logic while it only follows the
                // cursor.
                gu.connector.restartAi = false;
                gu.connector.logicGraph = null;

                gameUnitMarker = gu.gameObject;
                if (gameUnitMarker.GetComponent<GameUnitDefaultDeactivator>() == null) {
                    gameUnitMarker.AddComponent<GameUnitDefaultDeactivator>();
                }
                gameUnitMarker.DisableColliders(GameOptions.ignoreRaycastLayer);
                // Removing the Rigidbody stops gravity and collisions from moving the marker out
                // from under the cursor.
                if (gameUnitMarker.GetComponent<Rigidbody>() != null) {
                    Destroy(gameUnitMarker.GetComponent<Rigidbody>());
                }

                // A fresh info object, so window rectangles registered by the previous marker no
                // longer block mouse input.
                markerGuiInfo = new MarkerGuiInfo();
                layerHelper.apply(gameUnitMarker);
                if (editorGrid.enabled()) {
                    Vector3 axis = Vector3.zero;
                    // currentMode picks the vector component used as the rotation axis. For
                    // example, 2, which set2Dmode uses, gives (0, 0, 1), so the marker is turned
                    // about z by editorGrid.angle degrees.
                    axis[editorGrid.currentMode] = 1f; 
                    gameUnitMarker.transform.Rotate(axis, editorGrid.angle);
                }

                // DontRequireReceiver lets markers without an OnMarker handler pass silently.
                gameUnitMarker.SendMessage("OnMarker", SendMessageOptions.DontRequireReceiver);
                // Clears any selection. While a marker exists, Update skips the selection block,
                // so the old gizmo and inspector must not stay active.
                deselectGameObject();
            }
        },
        delegate(UnityEngine.Object gamePrefab) {
            destroyMarker();
            if (gamePrefab != null) {
                gamePrefabMarker = (GameObject)GameObject.Instantiate(gamePrefab);
                gamePrefabMarker.DisableColliders(GameOptions.ignoreRaycastLayer);
                if (gamePrefabMarker.GetComponent<Rigidbody>() != null) {
                    Destroy(gamePrefabMarker.GetComponent<Rigidbody>());
                }
                // Child bodies are not removed but made kinematic, so they stop simulating and
                // keep their place inside the marker.
                foreach (Rigidbody rb in gamePrefabMarker.GetComponentsInChildren<Rigidbody>())
                {
                    rb.isKinematic = true;
                }

                markerGuiInfo = new MarkerGuiInfo();

                layerHelper.apply(gamePrefabMarker);
                if (editorGrid.enabled()) {
                    Vector3 axis = Vector3.zero;
                    axis[editorGrid.currentMode] = 1f; 
                    gamePrefabMarker.transform.Rotate(axis, editorGrid.angle);
                }

                gamePrefabMarker.SendMessage("OnMarker", SendMessageOptions.DontRequireReceiver);
                deselectGameObject();
            }
        },
        delegate(string filename) {
            destroyMarker();
            if (filename != string.Empty) {

                // A scene-prefab marker is added through SceneManager like a real object, at the
                // origin. It reaches the cursor on the next Update, and destroyMarker removes it
                // through SceneManager again.
                scenePrefabMarker = SceneManager.Self.AddScenePrefab(filename, Vector3.zero, Quaternion.identity).gameObject;
                scenePrefabMarker.DisableColliders(GameOptions.ignoreRaycastLayer);
                if (scenePrefabMarker.GetComponent<Rigidbody>() != null) {
                    Destroy(scenePrefabMarker.GetComponent<Rigidbody>());
                }
                foreach (Rigidbody rb in scenePrefabMarker.GetComponentsInChildren<Rigidbody>())
                {
                    rb.isKinematic = true;
                }

                markerGuiInfo = new MarkerGuiInfo();

                scenePrefabMarker.SendMessage("OnMarker", SendMessageOptions.DontRequireReceiver);

                layerHelper.apply(scenePrefabMarker);
                if (editorGrid.enabled()) {
                    Vector3 axis = Vector3.zero;
                    axis[editorGrid.currentMode] = 1f; 
                    scenePrefabMarker.transform.Rotate(axis, editorGrid.angle);
                }
                deselectGameObject();
            }
        });
        // Puts the selector window below the 35-pixel top bar and stretches it to the bottom of
        // the screen.
        gameObjectSelector.windowRect.y = 35;
        gameObjectSelector.windowRect.height = Screen.height - 35;
        editorGrid = new EditorGrid();
        // Shifts the grid window 128 pixels to the right of its default x.
        editorGrid.windowRect.x += 128;

        //Wait for loading scene then initialize the editor
        Easing.easeNextFrame(string.Empty, delegate(Easing e) {
            initEditor();
        });
    }

    /// <summary>
    /// Builds the free-flying editor camera from the EditorCamera resource and registers it with
    /// CameraManager under the name that freeCamera and setMainCamera look up. It starts disabled
    /// with mouse look inactive, and freeCamera and the mouse handlers in Update switch it on.
    /// </summary>
    private void createEditorCamera() {
        editorCamera = ((GameObject)GameObject.Instantiate(Resources.Load("EditorCamera"))).transform;
        editorCamera.name = "EditorCamera";
        editorCamera.GetComponent<Camera>().enabled = false;
        editorCamera.gameObject.AddComponent<MouseLook>();
        editorCamera.GetComponent<MouseLook>().active = false;
        editorCamera.GetComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseXAndY;
        // Pitch is clamped just short of ±90 degrees, so looking straight up or down never reaches
        // the vertical.
        editorCamera.GetComponent<MouseLook>().minimumY = -89.9f;
        editorCamera.GetComponent<MouseLook>().maximumY = 89.9f;
        editorCamera.GetComponent<MouseLook>().minimumX = 0f;
        editorCamera.GetComponent<MouseLook>().maximumX = 360f;
        // Horizontal sensitivity is copied from vertical, so both axes turn at the same rate.
        editorCamera.GetComponent<MouseLook>().sensitivityX = editorCamera.GetComponent<MouseLook>().sensitivityY;
        editorCamera.gameObject.AddComponent<CameraSwitcher>();
        CameraManager.Self.addCamera("EditorCamera", editorCamera);
    }

    /// <summary>
    /// Builds the editor state for the scene that is now loaded. It runs after Start's one-frame
    /// wait and again after every load. The editor camera must be created first, because freeCamera
    /// and showGizmo read it.
    /// </summary>
    private void initEditor() {
        createEditorCamera();
        SceneData iSceneData = SceneManager.Self.getLoadedSceneData();
        // The camera pose stored in the scene data is applied when present. freeCamera below
        // copies the game camera's pose over it whenever a GameCamera is registered.
        if (iSceneData.editorCameraPosition != null) {
            editorCamera.position = iSceneData.editorCameraPosition.ToVector3();
        }
        if (iSceneData.editorCameraRotation != null) {
            editorCamera.rotation = Quaternion.Euler(iSceneData.editorCameraRotation.ToVector3());
        }

        Transform t = CameraManager.Self.getCamera("GameCamera");
        if (t != null) {
            gameCamera = t.GetComponent<Camera>();
        }

        freeCamera(true);

        openEditor();
        showGizmo(true);

        // Created only once and kept across scene loads. resetEditor only calls reset on it, so
        // resetEditor needs initEditor to have run before.
        if (sceneHierarchy == null) {
            sceneHierarchy = new GUISceneHierarchy();
            sceneHierarchy.windowRect.x = 5;
            sceneHierarchy.windowRect.y = 195;
        }

        // We've just booted the editor on a new Scene.
        if (filename == string.Empty || filename == null) {
            // We don't have any file names, so prompt the user for a new Scene name.
            openLoadSceneGui();
        }
    }

    /// <summary>
    /// Clears every editor state tied to the current scene before another scene is loaded: the
    /// marker, the selection, the external units, the hierarchy, running easings, the preview saver
    /// and the logic editors. It also resets the tools and lighting and forgets the game camera so
    /// it is looked up again.
    /// </summary>
    private void resetEditor() {
        destroyMarker();
        selectedTool = 0;
        editorLight = false;
        freeCamera(true);
        deselectGameObject();
        externalGameUnits.Clear();
        sceneHierarchy.reset();

        // Stops easings that are still running, so none of them keeps moving objects in the scene
        // that replaces this one.
        EasingManager.removeAllEasings();

        gameCamera = null;
        selectedTool = 0;

        if (previewSaver != null) {
            Destroy(previewSaver.gameObject);
        }
        previewSaver = null;
        resetAiEditors();
    }

    /// <summary>
    /// logicGraphSaver.open runs first so the user can save changed logic graphs. Its callback then
    /// shows the scene loader, which calls one of two callbacks: one creates a new scene from a
    /// Unity scene, the other loads an existing scene file.
    /// </summary>
    private void openLoadSceneGui() {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("EDITORGUI -> openLoadSceneGui (start)");
        // Show a dialog to allow the user a chance to save their open scene.
        logicGraphSaver.open(delegate() {
            // The Load Dialog will call our delegate after we've had a chance to save, and either a file name has been selected, or a new scene is being created.
            GUISceneLoader.open(

                // Our delegate for creating a new Scene
                delegate(Mode mode, string file, string unityScene) {
                    // For a new scene, the old one is freed, a fresh editor camera is made, the
                    // chosen Unity scene is loaded, and the result is saved at once under
                    // savePath. Save is called with false and then with true, the same pair every
                    // save in this class uses.
                    resetEditor();
                    editorMode = mode;
                    // Keeps only the file name, for example "C:/data/Scenes/level1.scene" becomes
                    // "level1.scene", so paths can be rebuilt from savePath.
                    filename = Path.GetFileName(file);

                    SceneManager.Self.freeScene();
                    createEditorCamera();
                    SceneManager.Self.LoadUnityScene(unityScene, "Scene", 0f, 0f, 0f);
                    SceneManager.Self.Save(savePath + "/" + filename, false);
                    SceneManager.Self.Save(savePath + "/" + filename, true);

                    logicGraphSaver.open(null); //without delegate!!
                    CameraManager.Self.setMainCamera("EditorCamera");
                },
                // Our delegate for loading an already existing Scene by Name
                delegate(Mode mode, string file) {
                    // For an existing scene, initEditor runs inside the LoadImmediate callback,
                    // after the scene data and its cameras exist.
                    resetEditor();
                    editorMode = mode;
                    filename = Path.GetFileName(file);
                    SceneManager.Self.LoadImmediate(savePath + "/" + filename, null, null, delegate (SceneManager.OnLoadProgress onLoadProgress) {
                        initEditor();
                    });
                }
            );
        });
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("EDITORGUI -> openLoadSceneGui (end)");
    }

    /// <summary>
    /// Creates a named logic file in the current scene's logic folder and a LogicEngineDummy unit
    /// that points at it. It does nothing when no scene is open or the file already exists. For
    /// example, in Scene mode with filename "level1.scene" and name "doors", the file is
    /// &lt;streaming assets&gt;/&lt;aiPath&gt;/SceneLogics/level1/doors.logic, and setLogic gets
    /// the relative path SceneLogics/level1/doors.logic.
    /// </summary>
    public void AddSceneLogic(string name, string logicFile = null) {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("EDITORGUI -> addSceneLogic (start)");
        if (filename.IsNullOrEmpty()) {
            if (GameOptions.Self.debugFileSystem)
                Debug.Log("EDITORGUI -> addSceneLogic (empty filename)");
            return;
        }
        string fileFullName = currentSceneLogicsPath + "/" + name + ".logic";
        if (File.Exists(fileFullName)) {
            Debug.LogError("File Name Already Used!");
            if (GameOptions.Self.debugFileSystem)
                Debug.Log("EDITORGUI -> addSceneLogic (filename already used)");
            return;
        }
        // The shared logics folder is created before the per-scene folder inside it.
        if (!Directory.Exists(sceneLogicsPath)) {
            Directory.CreateDirectory(sceneLogicsPath);
        }
        if (!Directory.Exists(currentSceneLogicsPath)) {
            Directory.CreateDirectory(currentSceneLogicsPath);
        }

        var logicEngineDummyGameUnit = SceneManager.Self.addGameUnit("LogicEngineDummy", Vector3.zero, Quaternion.identity);
        // Appends "." and the logic name to the ID that addGameUnit assigned, so the dummy's ID
        // tells which logic it runs.
        logicEngineDummyGameUnit.gameUnitLogicID = logicEngineDummyGameUnit.gameUnitLogicID + "." + name;

        // With a source file, that file is copied to the new name. The existence check above means
        // the copy never has to overwrite. Without one, the dummy's default graph is loaded and
        // written out as the new file.
        if (logicFile != null) {
            File.Copy(logicFile, fileFullName);
        } else {
            logicEngineDummyGameUnit.connector._loadAI();
            LogicEngineGraph.saveToFile(fileFullName, logicEngineDummyGameUnit.connector.logicGraph);
        }
        logicEngineDummyGameUnit.setLogic(currentRelativeSceneLogicsPath + "/" + name + ".logic");
        logicEngineDummyGameUnit.overrideDefaultAI = true;
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("EDITORGUI -> addSceneLogic end");
    }

    /// <summary>
    /// Deletes the logic file that the unit's aiFileName names, relative to the AI folder under
    /// streaming assets, together with any Unity .meta sidecar. It then removes the unit from the
    /// scene.
    /// </summary>
    public void DeleteSceneLogic(GameUnit logicObject) {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("EDITORGUI -> DeleteSceneLogic (start)");
        Debug.LogError("Deleted: " + logicObject.connector.aiFileName);
        string filepath = Application.streamingAssetsPath + "/" + GameOptions.aiPath + "/" + logicObject.connector.aiFileName;
        File.Delete(filepath);
        if (File.Exists(filepath + ".meta")) {
            File.Delete(filepath + ".meta");
        }
        SceneManager.Self.removeGameUnit(logicObject);
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("EDITORGUI -> DeleteSceneLogic (end)");
    }

    /// <summary>
    /// Folder, relative to what SceneManager.Save and LoadImmediate receive, where scene files for
    /// the current mode go. Any mode other than Prefab falls back to Scenes.
    /// </summary>
    public string savePath {
        get {
            if (editorMode == Mode.Scene) {
                return "Scenes";
            } else if (editorMode == Mode.Prefab) {
                return "Prefabs";
            }
            return "Scenes";
        }
    }

    /// <summary>
    /// Folder under the AI path that holds per-scene logic folders for the current mode. It pairs
    /// with savePath, and deleteScene repeats the same mapping.
    /// </summary>
    public string sceneLogicsDirectory {
        get {
            if (editorMode == Mode.Scene) {
                return "SceneLogics";
            } else if (editorMode == Mode.Prefab) {
                return "PrefabLogics";
            }
            return "SceneLogics";
        }
    }

    public string sceneLogicsPath {
        get {
            return Application.streamingAssetsPath + "/" + GameOptions.aiPath + "/" + sceneLogicsDirectory;
        }
    }
    /// <summary>
    /// Absolute folder for this scene's logic files. The scene file name without its extension is
    /// the subfolder, for example "level1.scene" gives .../SceneLogics/level1.
    /// </summary>
    public string currentSceneLogicsPath {
        get {
            if (GameOptions.Self.debugFileSystem)
                Debug.Log("EDITORGUI -> currentSceneLogicsPath (get)");
            return sceneLogicsPath + "/" + Path.GetFileNameWithoutExtension(filename);
        }
    }
    /// <summary>
    /// The same folder relative to the AI path, the form stored in a game unit's logic reference by
    /// AddSceneLogic.
    /// </summary>
    public string currentRelativeSceneLogicsPath {
        get {
            if (GameOptions.Self.debugFileSystem)
                Debug.Log("EDITORGUI -> currentRelativeSceneLogicsPath (get)");
            return sceneLogicsDirectory + "/" + Path.GetFileNameWithoutExtension(filename);
        }
    }

    /// <summary>
    /// Static, so it can run without an editor instance, and it takes the mode as a parameter in
    /// place of editorMode. It deletes the scene's logic folder recursively, then every file in the
    /// matching Scenes or Prefabs folder under streaming assets whose name starts with the scene
    /// name and a dot. An unknown mode logs an error and returns.
    /// </summary>
    public static void deleteScene(string name, Mode mode) {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("EDITORGUI -> deleteScene (start)");

        string dir = Application.streamingAssetsPath + "/" + GameOptions.aiPath + "/";
        if (mode == Mode.Scene) {
            dir += "SceneLogics";
        } else if (mode == Mode.Prefab) {
            dir += "PrefabLogics";
        } else {
            Debug.LogError("unknown Mode, cant delete scene");
            return;
        }
        dir += "/" + Path.GetFileNameWithoutExtension(name);
        if (Directory.Exists(dir)){
            Directory.Delete(dir, true);
        }

        name = Path.GetFileNameWithoutExtension(name);
        dir = Application.streamingAssetsPath + "/";
        if (mode == Mode.Scene) {
            dir += "Scenes";
        } else if (mode == Mode.Prefab) {
            dir += "Prefabs";
        } else {
            Debug.LogError("unknown Mode, cant delete scene");
            return;
        }
        // The pattern "name.*" catches all of the scene's side files, for example "level1.*"
        // matches level1.scene and level1.scene.meta, but not level1b.scene.
        string[] files = Directory.GetFiles(dir, name + ".*");
        foreach (string file in files)
        {
            File.Delete(file);
        }

        if (GameOptions.Self.debugFileSystem)
            Debug.Log("EDITORGUI -> deleteScene (end)");
    }

    /// <summary>
    /// The draw order matters, because later GUI calls paint on top of earlier ones. The gizmo
    /// widget and grid come first, then the bars and sub-tool area, the tool panels, the marker
    /// GUIs, and last the logic graph saver. The tool indices are stored at the end for change
    /// detection on the next pass.
    /// </summary>
    void OnGUI() {
        if (!drawEditor) {
            return;
        }

        if (editorGuiSkin != null) {
            GUI.skin = editorGuiSkin;
        }

        // Drawn at the bottom-left corner, at y = Screen.height - 128, in every mode, including
        // overlay.
        gizmoGui.OnGUI(0, Screen.height - 128);
        if (!overlay && selectedTool == 0) {
            editorGrid.onGui();
        }

        if (!overlay) {
            DrawTopBar();
            DrawWindowsBar();
            GUILayout.BeginArea(subtoolRect);
            if (selectedTool == 0) {
                GUILayout.BeginHorizontal();
                // One column of three icons, 32 wide and 144 tall, that writes selectedSubTool
                // directly.
                selectedSubTool = GUILayout.SelectionGrid(selectedSubTool, subTools, 1, GUILayout.Width(32), GUILayout.Height(144));
                // A simplified build running outside the Unity editor cannot stay on sub-tool 1,
                // the logic editor. The choice snaps back to 0 in the same pass.
                if (!Application.isEditor && GameOptions.Self.simplifiedEditorBuild && selectedSubTool == 1) {
                    selectedSubTool = 0;
                }

                //Select
                if (selectedSubTool == 0) {
                    GUILayout.BeginVertical();
                    // The local/global choice is stored for future gizmos and pushed to the
                    // current gizmo at once.
                    if (GUILayout.Button(localSpace ? "local" : "global", GUILayout.Width(50), GUILayout.Height(45))) {
                        localSpace = !localSpace;
                        if (gizmo != null) gizmo.localSpace = localSpace;
                    }
                    GUILayout.EndVertical();
                    GUILayout.BeginVertical();
                    // GUI.color dims the inactive mode's button to grey. It is reset to white
                    // afterwards, otherwise every later control in the pass would be tinted.
                    if (gizmoType == GizmoMode.Position) GUI.color = Color.white; else GUI.color = Color.gray;
                    if (GUILayout.Button(tTranslate, GUILayout.Width(30))) {
                        gizmoType = GizmoMode.Position;
                        if (gizmo != null) gizmo.setType(gizmoType);
                    }
                    if (gizmoType == GizmoMode.Rotation) GUI.color = Color.white; else GUI.color = Color.gray;
                    if (GUILayout.Button(tRotate, GUILayout.Width(30))) {
                        gizmoType = GizmoMode.Rotation;
                        if (gizmo != null) gizmo.setType(gizmoType);
                    }
                    GUI.color = Color.white;
                    GUILayout.EndVertical();
                }
                GUILayout.EndHorizontal();
            }
            GUILayout.EndArea();
        }else{
            GUILayout.Label("Editor: Ctrl+E");
        }
        if (selectMode == SelectMode.Multi) {
            if (selectionStartPoint != null) {
                // Converts the drag from screen space, with y pointing up, to GUI space, with y
                // pointing down, by taking Screen.height - y. The larger screen y therefore
                // becomes the top edge. For example, with a height of 600, a start at y 500 and
                // the mouse at y 300 give a box from GUI y 100 to 400.
                var point1 = new Vector2(
                        Mathf.Min(selectionStartPoint.Value.x, Input.mousePosition.x),
                        Mathf.Max(selectionStartPoint.Value.y, Input.mousePosition.y)
                        );
                var point2 = new Vector2(
                        Mathf.Max(selectionStartPoint.Value.x, Input.mousePosition.x),
                        Mathf.Min(selectionStartPoint.Value.y, Input.mousePosition.y)
                        );
                GUI.Box(Rect.MinMaxRect(point1.x, Screen.height - point1.y, point2.x, Screen.height - point2.y), string.Empty);
            }
        }

        //Objects
        if (selectedTool == 0 && selectedSubTool == 0) {
            // Object sub-tool: the inspector (single selection only), the hierarchy, the layer
            // helper and the placement toolbar.
            if (objectInspector != null)
                objectInspector.OnGui();

            sceneHierarchy.OnGui();
            layerHelper.OnGui();
            editorToolbar.OnGui();
        }

        //LogicEngine
        if (selectedTool == 0 && selectedSubTool == 1) {
            // The selector is built on the first pass that needs it and drawn from the next pass
            // on. Its height leaves a 130-pixel margin at the bottom.
            if (logicDummySelector != null) {
                logicDummySelector.OnGui();
            } else {
                logicDummySelector = new GUILogicEngineDummySelector();
                logicDummySelector.windowRect.x = 5;
                logicDummySelector.windowRect.y = 195;
                logicDummySelector.windowRect.height = Screen.height - logicDummySelector.windowRect.y - 130;
            }
            if (aiEditor != null) {
                aiEditor.drawEditor(40, 40);
            }
        } else {
            // Outside the logic sub-tool, a selected LogicEngineDummy is deselected, so dummies
            // stay selected only while their logic can be edited.
            if (selectedObject != null && selectedObject.name == "LogicEngineDummy")
                deselectGameObject();
        }

        // OnGUI runs several times per frame, once per GUI event, and lastTool is updated at the
        // end of every pass. So this is true only in the first pass after the tool or sub-tool
        // changes.
        bool modeChanged = (lastTool != selectedTool || lastSubtool != selectedSubTool);

        //Configuration
        if (selectedTool == 0 && selectedSubTool == 2) {
            // Configuration sub-tool on a static prefab: "Attach GameUnit" adds a generic game
            // unit through GameUnitAutoInit and links it back to the prefab. Its logic is paused
            // unless the scene is playing. It gets a free ID, used as its label too, and the
            // object is reselected so the gizmo, inspector and logic editor are rebuilt for the
            // new component.
            if (selectedObject != null && selectedObject.GetComponent<GamePrefab>() != null && !overlay) {
                GUILayout.BeginArea(new Rect(Screen.width / 2 - 60, 40, 120, 100));

                GUILayout.Label("Static object: ");
                if (GUILayout.Button("Attach GameUnit")) {
                    var guai = selectedObject.AddComponent<GameUnitAutoInit>();
                    guai.GameUnitID = "GenericGU";
                    guai.init();

                    GameUnitConnector gu = selectedObject.GetComponent<GameUnitConnector>();
                    selectedObject.GetComponent<GamePrefab>().gameUnit = gu.gameUnit;

                    if (gu.logicGraph != null && !playMode()) {
                        gu.logicGraph.pause();
                    }

                    gu.gameUnit.gameUnitLogicID = SceneManager.Self.getFreeRpgunitId(gu.name);
                    setGameUnitLabel(gu.gameUnit, gu.gameUnit.gameUnitLogicID);
                    selectGameObject(selectedObject);

                }
                GUILayout.EndArea();
            }


            if (selectedObject != null) {
                if (modeChanged) {
                    // Components get OnEditorGUIStart once when configuration mode is entered,
                    // OnEditorGUI on every pass while it stays open, and OnEditorGUIStop once when
                    // the sub-tool changes away from 2.
                    selectedObject.gameObject.BroadcastMessage("OnEditorGUIStart", SendMessageOptions.DontRequireReceiver);
                }
                selectedObject.gameObject.BroadcastMessage("OnEditorGUI", SendMessageOptions.DontRequireReceiver);
            }
        } else {
            if (modeChanged && lastSubtool == 2) {
                if (selectedObject != null) {
                    selectedObject.BroadcastMessage("OnEditorGUIStop", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        if (selectedTool == 0 && selectedSubTool == 0) {
            // The placement selector exists only in the object sub-tool. Any other tool or
            // sub-tool removes the marker at once.
            if (gameObjectSelector != null)
                gameObjectSelector.OnGui();
        } else {
            destroyMarker();
        }


        // Catalog
        if (selectedTool == 1) {
            // The catalog reuses selectedSubTool as its tab index, 0 for catalog and 1 for global
            // variables. The value carries over when the user switches back to tool 0.
            GUILayout.BeginArea(new Rect(5, 40, 250, 30));
            selectedSubTool = GUILayout.SelectionGrid(selectedSubTool, new string[] { "catalog", "global variables"}, 2);
            GUILayout.EndArea();
            if (selectedSubTool == 0) {
                catalogInspector.OnGui();
            }
            if (selectedSubTool == 1) {
                globalVariablesInspector.OnGui();
            }
        }

        if (selectedTool == 2) {
            // Scene settings edit the loaded SceneData and write each value into RenderSettings in
            // the same pass, so the view always shows what will be saved.
            SceneData sd = SceneManager.Self.getLoadedSceneData();

            GUILayout.BeginArea(new Rect(10, 50, 300, Screen.height - 50));
            GUILayout.BeginHorizontal();
            GUILayout.Label("Ambient light");
            if (GUILayout.Button("...")) {
                // The ambient colour is created on first use, so scenes saved without one can
                // still be edited.
                if (sd.ambientLightColor == null) {
                    sd.ambientLightColor = new SerializableColor();
                }
                ColorPicker.Open(sd.ambientLightColor.ToColor(), delegate(Color color) {
                    sd.ambientLightColor.Set(color);
                    // While editorLight is on, the new colour is only stored. The Light button
                    // applies it when the white preview is switched off.
                    if (!editorLight) 
                        RenderSettings.ambientLight = color;
                });
            }
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Fog");
            sd.fog = GUILayout.Toggle(sd.fog, "");
            // Assigned on every pass, not only on change, which keeps RenderSettings matching the
            // scene data.
            RenderSettings.fog = sd.fog;
            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            if (sd.fog) {

                GUILayout.BeginHorizontal();
                GUILayout.Label("Fog color");
                if (GUILayout.Button("...")) {
                    ColorPicker.Open(sd.fogColor.ToColor(), delegate(Color color) {
                        sd.fogColor.Set(color);
                        RenderSettings.fogColor = color;
                    });
                }
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Fog mode");
                GUI.backgroundColor = Color.white;
                // The button for the current fog mode is tinted blue. The background colour is
                // reset to white before each button and after the last one.
                if (sd.fogMode == FogMode.Linear) GUI.backgroundColor = Color.blue;
                if (GUILayout.Button("Linear")) sd.fogMode = FogMode.Linear;

                GUI.backgroundColor = Color.white;
                if (sd.fogMode == FogMode.Exponential) GUI.backgroundColor = Color.blue;
                if (GUILayout.Button("Exponential")) sd.fogMode = FogMode.Exponential;

                GUI.backgroundColor = Color.white;
                if (sd.fogMode == FogMode.ExponentialSquared) GUI.backgroundColor = Color.blue;
                if (GUILayout.Button("Exponential squared")) sd.fogMode = FogMode.ExponentialSquared;

                GUI.backgroundColor = Color.white;
                RenderSettings.fogMode = sd.fogMode;

                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                sd.fogDensity = LEGUIHelper.floatField("Fog density", sd.fogDensity);
                RenderSettings.fogDensity = sd.fogDensity;
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                sd.linearFogStart = LEGUIHelper.floatField("Linear fog start", sd.linearFogStart);
                RenderSettings.fogStartDistance = sd.linearFogStart;
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                sd.linearFogEnd = LEGUIHelper.floatField("Linear fog end", sd.linearFogEnd);
                RenderSettings.fogEndDistance = sd.linearFogEnd;
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
            
            }
            GUILayout.EndArea();
        }

        if (selectedTool == 0 && selectedSubTool == 0) {

            // Each marker gets the shared MarkerGuiInfo, so it can draw its own window and
            // register that window's rectangle for validMousePosition.
            if (scenePrefabMarker != null) {
                scenePrefabMarker.SendMessage("OnMarkerGUI", markerGuiInfo, SendMessageOptions.DontRequireReceiver);
            }

            if (gameUnitMarker != null) {
                gameUnitMarker.SendMessage("OnMarkerGUI", markerGuiInfo, SendMessageOptions.DontRequireReceiver);
            }

            if (gamePrefabMarker != null) {
                gamePrefabMarker.SendMessage("OnMarkerGUI", markerGuiInfo, SendMessageOptions.DontRequireReceiver);
            }
        }
        // Drawn last so its dialogs sit on top of the other windows. It is given the current logic
        // editor, which may be null.
        logicGraphSaver.OnGui();
        logicGraphSaver.Update(aiEditor);
        lastTool = selectedTool;
        lastSubtool = selectedSubTool;
    }

    /// <summary>
    /// Draws the bottom bar with one toggle button per editor extension, and records its rectangle
    /// for mouse filtering. The width leaves fixed margins on both sides: for example, on a
    /// 1920-pixel-wide screen it is 1920 - 805 - 378 = 737 pixels, starting at x 378.
    /// </summary>
    void DrawWindowsBar() {
        Rect rect = new Rect();
        rect.x = 378;
        rect.width = Screen.width - 400-260-145 - rect.x;
        rect.height = 25;
        rect.y = Screen.height - rect.height;
        windowBarRect = rect;
        GUI.Box(rect, string.Empty, GUI.skin.GetStyle("TopBar"));
        GUILayout.BeginArea(rect);
        GUILayout.BeginHorizontal();
        foreach (var ee in editorExtensions) {
            string toolbarName = ee.GetToolbarName();
            // An extension whose toolbar name is null gets no button, but its window rectangles
            // still count in validMousePosition.
            if (toolbarName == null)
                continue;
            if (GUILayout.Button(toolbarName, GUILayout.Width(100))) {
                ee.ToggleWindow();
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Same steps as the load callback in openLoadSceneGui, without the dialog and without the
    /// chance to save logic graphs first.
    /// </summary>
    public void quickLoadScene(Mode mode, string file) {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("EDITORGUI -> QuickLoadScene: " + file);
        resetEditor();
        editorMode = mode;
        filename = Path.GetFileName(file);
        SceneManager.Self.LoadImmediate(savePath + "/" + filename, null, null, delegate (SceneManager.OnLoadProgress onLoadProgress) {
            initEditor();
        });
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("EDITORGUI -> QuickLoadScene (end)");
    }

    /// <summary>
    /// The marker is removed first, because a scene-prefab marker is registered with SceneManager
    /// like a placed object. The level tiles are saved under the name without ".scene", for example
    /// "level1.scene" gives "level1".
    /// </summary>
    public void quickSaveScene() {
        destroyMarker();
        LevelTilesPoolManager.saveLevelTilesToFile(filename.Replace(".scene",string.Empty));
        SceneManager.Self.Save(savePath + "/" + filename, false);
        SceneManager.Self.Save(savePath + "/" + filename, true);
    }

    /// <summary>
    /// Draws the 35-pixel top bar. Its tool strip writes selectedTool directly, and the file, play,
    /// export, view and camera controls act at once when clicked.
    /// </summary>
    void DrawTopBar() {
        GUI.Box(new Rect(0, 0, Screen.width - 5, 35), string.Empty, GUI.skin.GetStyle("TopBar"));
        GUILayout.BeginArea(new Rect(1, 5, Screen.width-10, 32));
        GUILayout.BeginHorizontal();
        selectedTool = GUILayout.Toolbar(selectedTool, tools);

        //Filesystem Buttons
        if (!sceneStarted) {

            // File buttons appear only while editing. During a TRY session the else branch shows
            // only STOP.
            GUILayout.Space(20);
            if (GUILayout.Button("Save")) {
                // Does nothing until the scene has a file name, which happens once it has been
                // created or loaded.
                if (filename != string.Empty) {
                    destroyMarker();
                    LevelTilesPoolManager.saveLevelTilesToFile(filename.Replace(".scene", string.Empty));
                    SceneManager.Self.Save(savePath + "/" + filename, false);
                    SceneManager.Self.Save(savePath + "/" + filename, true);
                    logicGraphSaver.open(null); //without delegate!!
                }
            }
            if (GUILayout.Button("Save as")) {
                // The marker is removed before the file dialog opens, so it cannot end up in the
                // saved scene.
                destroyMarker();
                EvilFileBrowser.Open(
                    Application.streamingAssetsPath + "/" + savePath + "/", EvilFileBrowserMode.newFile, 
                    delegate(string file) {
                        if (GameOptions.Self.debugFileSystem)
                            Debug.Log("EDITORGUI -> DrawTopBar (delegate start)");
                        // Save as: the new name always gets the .scene extension, for example
                        // "level2" becomes "level2.scene". The old scene's logic files are copied
                        // into the new scene's logic folder, and each LogicEngineDummy's graph
                        // path is pointed at that folder. The scene is saved under the new name,
                        // and the logic editor cache is cleared once the logic saver finishes.
                        string oldFilename = filename;
                        filename = Path.GetFileName(file);
                        if (Path.GetExtension(filename) != ".scene")
                            filename += ".scene";

                        string sourcePath = sceneLogicsPath + "/" + Path.GetFileNameWithoutExtension(oldFilename);
                        string destPath = sceneLogicsPath + "/" + Path.GetFileNameWithoutExtension(filename);

                        if (!Directory.Exists(destPath)) {
                            Directory.CreateDirectory(destPath);
                        }

                        if (Directory.Exists(sourcePath)) {
                            // Copies only the top level of the old folder and overwrites existing
                            // files. Each destination is the source path with the old folder
                            // replaced by the new one.
                            foreach (string newPath in Directory.GetFiles(sourcePath, "*.*", SearchOption.TopDirectoryOnly))
                                File.Copy(newPath, newPath.Replace(sourcePath, destPath), true);
                        }

                        foreach (var gu in SceneManager.Self.gameUnits) {
                            if (gu.gameObject.name == "LogicEngineDummy") {
                                // Swaps only the "SceneLogics/level1" part of the path for
                                // "SceneLogics/level2", so the file name inside it is kept.
                                // aiFileName is then kept equal to the graph's path.
                                gu.connector.logicGraph.filename =
                                    gu.connector.logicGraph.filename.Replace(
                                        sceneLogicsDirectory +  "/" + Path.GetFileNameWithoutExtension(oldFilename),
                                        sceneLogicsDirectory + "/" + Path.GetFileNameWithoutExtension(filename)
                                    );
                                gu.connector.aiFileName = gu.connector.logicGraph.filename;
                            }
                        }
                        SceneManager.Self.Save(savePath + "/" + filename, false);
                        SceneManager.Self.Save(savePath + "/" + filename, true);
                        logicGraphSaver.open(delegate() {
                            aiEditors.Clear();
                        });
                        if (GameOptions.Self.debugFileSystem)
                            Debug.Log("EDITORGUI -> DrawTopBar (delegate end)");
                    }, ".scene", "Save scene"
                );
            }

            GUILayout.Space(20);

            //Load scene
            if (GUILayout.Button("Load")) {
                openLoadSceneGui();
            }
            GUILayout.Space(50);
            GUILayout.Label(filename);
            GUILayout.Space(20);

            //Play mode
            if (GameOptions.Self.showTryButton && GUILayout.Button("TRY")) {
                // TRY saves a snapshot to .tryScene.scene, lets the user save logic graphs, resets
                // the editor state, and reloads the snapshot to play it. STOP reloads the same
                // snapshot, so changes made while playing are thrown away.
                destroyMarker();
                SceneManager.Self.Save(".tryScene.scene", false);
                logicGraphSaver.open(delegate() {
                    editorLight = false;
                    selectedTool = 0;
                    freeCamera(false);
                    deselectGameObject();
                    sceneHierarchy.reset();
                    externalGameUnits.Clear();

                    EasingManager.removeAllEasings();

                    if (previewSaver != null) {
                        Destroy(previewSaver.gameObject);
                    }
                    previewSaver = null;

                    // sceneStarted is set before initEditor, so the top bar switches to STOP at
                    // once.
                    SceneManager.Self.LoadImmediate(".tryScene.scene", null, null, delegate (SceneManager.OnLoadProgress onLoadProgress) {
                        sceneStarted = true;
                        gameCamera = null;
                        initEditor();

                        // Two nested waits give the reloaded scene two frames to register its
                        // GameCamera. Then play switches to that camera and closes the editor.
                        // Logic resumes one frame later still.
                        Easing.easeNextFrame("editorGui", delegate(Easing es) {
                            Easing.easeNextFrame("editorGui", delegate(Easing _es) {

                                Transform t = CameraManager.Self.getCamera("GameCamera");
                                if (t != null) {
                                    gameCamera = t.GetComponent<Camera>();
                                }
                                freeCamera(false);

                                Easing.easeNextFrame("editorGui", delegate(Easing __es) {
                                    SceneManager.Self.resumeLogic();
                                });

                                closeEditor();
                                sceneStarted = true;
                            });
                        });
                    });
                });
            }
        }
        //Editor Buttons
        else{
            if (GUILayout.Button("STOP")) {
                // Stops play by reloading the snapshot. initEditor then picks the editor camera
                // again and shows the editor.
                deselectGameObject();
                externalGameUnits.Clear();
                sceneHierarchy.reset();
                SceneManager.Self.LoadImmediate(".tryScene.scene", null, null, delegate (SceneManager.OnLoadProgress onLoadProgress) {
                    sceneStarted = false;
                    gameCamera = null;
                    initEditor();
                });
            }
        }

        // Export buttons are hidden in simplified builds. Both exports write Assets/Object.obj,
        // replacing any earlier file.
        if (!GameOptions.Self.simplifiedEditorBuild) {

            if (GUILayout.Button("Export Selected Objects")) {
                if (GameOptions.Self.debugFileSystem)
                    Debug.Log("EDITORGUI -> DrawTopBar (export objects start)");
                string filepath = "Assets/Object.obj";
                if (File.Exists(filepath)) {
                    File.Delete(filepath);
                }

                FileStream file = new FileStream(filepath, FileMode.Create);
                // The gizmo's handles are removed during the export so they are not written as
                // geometry, then added back.
                if (gizmo != null) {
                    gizmo.removeGizmo();
                }
                // ExportGameObject returns a running offset that the next call continues from, so
                // every object shares one OBJ file's numbering.
                int offset = 0;
                foreach (GameObject obj in selectedObjects) {
                    offset = OBJLoader.ExportGameObject(obj, file, offset);
                }
                if (gizmo != null) {
                    gizmo.addGizmo();
                }
                file.Close();
                if (GameOptions.Self.debugFileSystem)
                    Debug.Log("EDITORGUI -> DrawTopBar (export objects end)");
            }

            if (GUILayout.Button("Export scene")) {
                if (GameOptions.Self.debugFileSystem)
                    Debug.Log("EDITORGUI -> DrawTopBar (export scene start)");
                string filepath = "Assets/Object.obj";
                if (File.Exists(filepath)) {
                    File.Delete(filepath);
                }

                FileStream file = new FileStream(filepath, FileMode.Create);
                if (gizmo != null) {
                    gizmo.removeGizmo();
                }
                int offset = 0;
                foreach (var gu in SceneManager.Self.gameUnits) {
                    offset = OBJLoader.ExportGameObject(gu.connector.gameObject, file, offset);
                }
                foreach (var gp in SceneManager.Self.gamePrefabs) {
                    offset = OBJLoader.ExportGameObject(gp.gameObject, file, offset);
                }
                if (gizmo != null) {
                    gizmo.addGizmo();
                }
                file.Close();
                if (GameOptions.Self.debugFileSystem)
                    Debug.Log("EDITORGUI -> DrawTopBar (export scene end)");
            }
        }

        // Some toggle-ables for showing and hiding the navmesh
        if (NavmeshBehaviour.activeNavmeshGenerators.Count<1) {
            GUILayout.Label("MISSING NAVMESH");
        } else {
            // Show/Hide toggles the shared static flag and shows or hides every active navmesh
            // generator's mesh. The fog collider toggle sits in the same branch, so it appears
            // only when at least one navmesh generator exists.
            if (NavmeshBehaviour.showingNavmesh) {
                if (GUILayout.Button("Hide Navmesh")) {
                    NavmeshBehaviour.showingNavmesh = false;
                    foreach (NavmeshBehaviour nmb in NavmeshBehaviour.activeNavmeshGenerators) {
                        nmb.hideMesh();
                    }
                }
            } else {
                if (GUILayout.Button("Show Navmesh")) {
                    NavmeshBehaviour.showingNavmesh = true;
                    foreach (NavmeshBehaviour nmb in NavmeshBehaviour.activeNavmeshGenerators) {
                        nmb.showMesh();
                    }
                }
            }
            if (MistColliderManager.showingColliders) {
                if (GUILayout.Button("Hide Fog Coll.")) {
                    MistColliderManager.showingColliders = false;
                    foreach (Collider c in MistColliderManager.activeColliders) {
                        c.enabled = false;
                    }
                }
            } else {
                if (GUILayout.Button("Show Fog Coll.")) {
                    MistColliderManager.showingColliders = true;
                    foreach (Collider c in MistColliderManager.activeColliders) {
                        c.enabled = true;
                    }
                }
            }
        }

        GUILayout.FlexibleSpace();
        //Mode
        GUILayout.Label("Mode");
        // Same toggle as F1: switches between orthographic 2D editing on the z plane and
        // perspective 3D editing.
        if (GUILayout.Button(twoDmode ? "2D" : "3D")) {
            set2Dmode(!twoDmode);
        }

        GUILayout.Space(50);

        //Show gizmo
        GUILayout.Label("Gizmos");
        // Same toggle as F2: adds or removes the trigger and spline layers from both cameras.
        if (GUILayout.Button(showGizmos.ToString())) {
            showGizmos = !showGizmos;
            showGizmo(showGizmos);
        }

        GUILayout.Space(50);

        //Camera
        if (gameCamera != null) {
            // Shown only when a game camera exists. The label names the current camera, "Free" for
            // the editor camera and "Player" for the game camera, and clicking switches to the
            // other.
            GUILayout.Label("camera");
            string camLabel = "Player";
            if (detachCamera)
                camLabel = "Free";
            if (GUILayout.Button(camLabel)) {
                freeCamera(!detachCamera);
            }
            GUILayout.Space(50);
        }

        //Light
        GUILayout.Label("Light");
        // Toggles a white ambient preview. Switching it off restores the scene's stored ambient
        // colour, which must exist by then.
        if (GUILayout.Button(editorLight.ToString())) {
            editorLight = !editorLight;
            if(editorLight)
                RenderSettings.ambientLight = Color.white;
            else
                RenderSettings.ambientLight = SceneManager.Self.getLoadedSceneData().ambientLightColor.ToColor();
        }

        GUILayout.Space(50);

        // "^" collapses the editor to the overlay label, and "X" closes it completely.
        if (GUILayout.Button("^")) {
            overlayEditor();
        }

        if (GUILayout.Button("X")) {
            closeEditor();
        }

        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    public void setGameUnitLabel(GameUnit gu, string label) {
        gu.gameUnitLabel = label;
    }

    public string getGameUnitLabel(GameUnit gu) {
        return gu.gameUnitLabel;
    }

    /// <summary>
    /// Adds or removes the trigger and spline layers in both cameras' culling masks. For example, a
    /// triggers layer of 9 gives the bit 1 &lt;&lt; 9 = 512, which |= sets and &amp;= ~ clears. The
    /// editor camera must already exist, because it is read without a null check, while the game
    /// camera is optional.
    /// </summary>
    public void showGizmo(bool show) {
        this.showGizmos = show;
        int triggerLogicBaseLayer = (1 << GameOptions.triggersLayer);
        int splinesBaseLayer = (1 << GameOptions.splinesLayer);
        if (showGizmos) {
            if (gameCamera != null) {
                gameCamera.cullingMask |= triggerLogicBaseLayer;
                gameCamera.cullingMask |= splinesBaseLayer;
            }

            editorCamera.GetComponent<Camera>().cullingMask |= triggerLogicBaseLayer;
            editorCamera.GetComponent<Camera>().cullingMask |= splinesBaseLayer;
        } else {
            if (gameCamera != null) {
                gameCamera.cullingMask &= ~triggerLogicBaseLayer;
                gameCamera.cullingMask &= ~splinesBaseLayer;
            }

            editorCamera.GetComponent<Camera>().cullingMask &= ~triggerLogicBaseLayer;
            editorCamera.GetComponent<Camera>().cullingMask &= ~splinesBaseLayer;
        }
    }

    /// <summary>
    /// Tells whether the mouse is over the 3D view rather than the GUI. mPos - Input.mousePosition
    /// works out to (x, Screen.height - y, z), which turns screen coordinates into GUI coordinates.
    /// For example, with a height of 600, the screen point (200, 580) becomes the GUI point (200,
    /// 20). That point is also above the cutoff of 600 - 35 = 565, so it counts as the top bar and
    /// the result is false.
    /// </summary>
    public bool validMousePosition() {
        Vector3 mPos = new Vector3(
            Input.mousePosition.x * 2, 
            Screen.height, 
            Input.mousePosition.z * 2
        );
        bool validWindow = false;
        // Marker windows, extension windows and the bottom bar all count as GUI. The break only
        // leaves the inner loop, which is enough because the flag stays set.
        foreach (Rect r in markerGuiInfo.windows) {
            if (r.Contains(mPos - Input.mousePosition)) {
                validWindow = true;
                break;
            }
        }
        foreach(var ee in editorExtensions) {
            var rects = ee.GetWindowRects();
            if (rects == null)
                continue;
            foreach (var r in rects) {
                if (r.Contains(mPos - Input.mousePosition)) {
                    validWindow = true;
                    break;
                }
            }
        }
        if (windowBarRect.Contains(mPos - Input.mousePosition)) {
            validWindow = true;
        }
        return (
        Input.mousePosition.y < Screen.height - 35
        && !gameObjectSelector.MouseHover()
        && !subtoolRect.Contains(mPos - Input.mousePosition)
        && (objectInspector == null || !objectInspector.windowRect.Contains(mPos - Input.mousePosition))
        && (objectInspector == null || !objectInspector.inputWindow || !objectInspector.inputWindowRect.Contains(mPos - Input.mousePosition))
        && !editorGrid.mouseHover()
        && (sceneHierarchy == null || !sceneHierarchy.MouseHover())
        && !editorToolbar.MouseHover() && !layerHelper.MouseHover()
        && (logicGraphSaver == null || !logicGraphSaver.MouseHover())
        && !validWindow
        );
    }

    /// <summary>
    /// Tracks the left Control key from its down and up events. Update's shortcuts read this flag,
    /// and some places also query the key directly.
    /// </summary>
    private bool leftControl = false;
    /// <summary>
    /// Handles keyboard shortcuts, camera lookup and scroll zoom on every frame, but returns early
    /// when the editor is closed. The rest handles marker placement, selection, deletion, the
    /// gizmo, free-camera flight and grid size keys.
    /// </summary>
    void Update() {

        if (Input.GetKeyDown(KeyCode.LeftControl)) {
            leftControl = true;
        }

        if (Input.GetKeyUp(KeyCode.LeftControl)) {
            leftControl = false;
        }

        if (Input.GetKeyDown(KeyCode.Z) && leftControl) {
            undoQueue.undo();
        }

        gizmoGui.UpdateRotation();

        if (Input.GetKeyDown(KeyCode.Tab)) {
            // Tab cycles the sub-tool 0, 1, 2 and back to 0, whatever tool is active.
            selectedSubTool++;
            selectedSubTool = selectedSubTool % 3;
        }

        if (Input.GetKey(KeyCode.LeftAlt)) {
            // Enum.Parse turns "Alpha" plus the digit into the key code, for example "Alpha3"
            // becomes KeyCode.Alpha3. With Alt held, the pressed digit's slot gets a copy of the
            // selection.
            for (int i = 0; i <= 9; i++) {
                if (Input.GetKeyDown(
                        (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + i.ToString())
                    )
                ) {
                    fastSelectionGroups[i] = selectedObjects.ToArray();
                }
            }
        } else if (validMousePosition()) {
            // Without Alt, and only over the scene view, a digit replaces the selection with the
            // stored group. Objects destroyed since then compare equal to null in Unity and are
            // skipped.
            for (int i = 0; i <= 9; i++) {
                if (Input.GetKeyDown(
                        (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + i.ToString())
                    )
                ) {
                    if (fastSelectionGroups[i] != null) {
                        deselectGameObject();
                        foreach (var go in fastSelectionGroups[i]) {
                            if (go != null) {
                                selectGameObject(go, false);
                            }
                        }
                    }
                }
            }
        }

        if (selectedTool == 2) {
            if (previewSaver == null) {
                previewSaver = GUIPreviewSaver.open();
            }
        } else {
            if (previewSaver != null) {
                Destroy(previewSaver.gameObject);
                previewSaver = null;
            }
        }

        // Looks up the game camera again on every frame until one is registered, for example when
        // the editor was opened from a scene loaded without one.
        if (gameCamera == null) //opened from wrong scene!!
        {
            Transform t = CameraManager.Self.getCamera("GameCamera");
            if (t != null) {
                gameCamera = t.GetComponent<Camera>();
            }
        }

        if (Input.GetKeyDown(KeyCode.G)) {
            editorGrid.toggle();
        }

        if (selectedObject != null) {
            if (Input.GetKeyDown(KeyCode.F)) {
                FocusCameraOnGameObject(selectedObject);
            }
        }

        // F1 toggles 2D mode and F2 toggles gizmo layers. They work even while the editor is
        // closed, because they come before the drawEditor check.
        if (Input.GetKeyDown(KeyCode.F1)) {
            set2Dmode(!twoDmode);
        } if (Input.GetKeyDown(KeyCode.F2)) {
            showGizmo(!showGizmos);
        }

        if (Input.GetKeyDown(KeyCode.F3)) {
            // F3 switches between the editor camera and the game camera. Switching to the game
            // camera closes the editor inside freeCamera, so switching back reopens it.
            freeCamera(!detachCamera);
            if (detachCamera) {
                openEditor();
            }
        }

        if (selectedTool == 0 && selectedSubTool == 0) {
            // Alt+D clones the selection and selects the clones. Free-camera flight ignores WASD
            // while Alt is held, so D does not also strafe.
            if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.D) && selectedObjects.Count > 0) {
                cloneSelection();
            }
        }

        if (selectedTool == 0 && selectedSubTool != 1) {
            if (validMousePosition()) {
                // In 2D, each scroll step scales the zoom by 10%, which is not symmetric: 1
                // becomes 1.1 on scroll down, and 1.1 becomes 0.99 on scroll up. In 3D the camera
                // moves 1 unit along its view, or 4 with Left Shift.
                if (twoDmode) {
                    if (Input.GetAxis("Mouse ScrollWheel") < 0) {
                        twoDzoom += twoDzoom * 0.1f;
                        editorCamera.GetComponent<CameraSwitcher>().setZoom(twoDzoom);
                    }
                    if (Input.GetAxis("Mouse ScrollWheel") > 0) {
                        twoDzoom -= twoDzoom * 0.1f;
                        editorCamera.GetComponent<CameraSwitcher>().setZoom(twoDzoom);
                    }
                } else {
                    float sizeFactor = 1f;
                    if (Input.GetKey(KeyCode.LeftShift)) {
                        sizeFactor = 4f;
                    }
                    if (Input.GetAxis("Mouse ScrollWheel") < 0) {
                        editorCamera.Translate(0, 0, -1*sizeFactor);
                    }
                    if (Input.GetAxis("Mouse ScrollWheel") > 0) {
                        editorCamera.Translate(0, 0, 1*sizeFactor);
                    }
                }
            }
        }

        // Ctrl+E opens the editor when it is closed or collapsed, and collapses it to overlay when
        // it is fully open.
        if (!drawEditor || overlay) { //Just top bar
            if (Input.GetKeyDown(KeyCode.E) && leftControl) {
                openEditor();
            }
        } else {
            if (Input.GetKeyDown(KeyCode.E) && leftControl) {
                overlayEditor();
            }
        }

        if (!drawEditor) {
            return;
        }

        if (selectedTool != 0 || selectedSubTool != 0) {
            destroyMarker();
        }

        // With a marker, R turns it by the toolbar's rotation step. A click places a copy only
        // when the mouse is over the scene, the last raycast hit something, and the grid, if on,
        // reports a valid cell. A CustomObjectPlacer component on the marker replaces the click
        // with its own placement logic.
        if (getMarker() != null && selectedSubTool == 0) {
            if (Input.GetKeyDown(KeyCode.R) && getMarker() != null) {
                getMarker().transform.rotation *= editorToolbar.getRotationAngle();
            }

            // RaycastPoint returns Vector3.one * float.MinValue on a miss. The marker's position
            // is updated further down, so this test uses last frame's ray result.
            if (validMousePosition() && getMarker().transform.position != Vector3.one * float.MinValue) {
                if (!editorGrid.enabled() || (editorGrid.enabled() && editorGrid.validPosition)) {
                    var pickup = getMarker().GetComponent<CustomObjectPlacer>();
                    if (pickup != null) {
                        pickup.updateEditor();
                    } else {
                        if (Input.GetMouseButtonDown(0)) {
                            placeMarker();
                        }
                    }
                }
            }
            if (getMarker() != null) {
                // With the grid on, the marker snaps to the grid point. Otherwise it follows the
                // cursor ray, and in Bottom mode it is lifted by the distance from its pivot down
                // to its lowest bound. For example, a pivot at y 5 with bounds starting at y 4
                // raises it by 1, so its base rests on the surface.
                Vector3 raycastPoint = RaycastPoint();
                if (editorGrid.enabled()) {
                    getMarker().transform.position = editorGrid.refreshPoint(EditorCamera.Self.transform.position);
                    editorGrid.setVisible(true);
                } else {
                    Bounds markerBounds = getMarker().CalculateBounds(true);
                    if (placeMode == PlaceMode.Bottom) {
                        raycastPoint += Vector3.up * (getMarker().transform.position - markerBounds.min).y;
                    }
                    getMarker().transform.position = raycastPoint;
                    editorGrid.setVisible(false);
                }
                getMarker().SendMessage("OnMarkerUpdate", SendMessageOptions.DontRequireReceiver);
            }

            // Escape clears both the selector's choice and the marker, so the next Update does not
            // make a new one.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                if (getMarker() != null) {
                    gameObjectSelector.clearSelection();
                    destroyMarker();
                }
            }
        }

        // The configuration sub-tool shows and updates the grid for components that use it, but
        // places nothing.
        if (selectedSubTool == 2) {
            if (editorGrid.enabled()) {
                editorGrid.refreshPoint(EditorCamera.Self.transform.position);
                editorGrid.setVisible(true);
            } else {
                editorGrid.setVisible(false);
            }
        }


        // Selection editing runs only with no marker in the object sub-tool: R rotates a single
        // selected object, Delete removes the whole selection, and clicks select objects or grab
        // gizmo handles.
        if (getMarker() == null && selectedTool == 0 && selectedSubTool == 0) {
            if (Input.GetKeyDown(KeyCode.R) && selectedObject != null) {
                selectedObject.transform.rotation *= editorToolbar.getRotationAngle();
            }

            if (Input.GetKeyDown(KeyCode.Delete)) {
                // The array is copied first because deselectGameObject empties the list. Objects
                // with a GamePrefab go through removeGamePrefab, and every other object is
                // expected to carry a GameUnitConnector.
                GameObject[] selectedObjectsCopy = selectedObjects.ToArray();
                deselectGameObject();
                foreach (var o in selectedObjectsCopy) {
                    var prefab = o.GetComponent<GamePrefab>();
                    if (prefab != null) {
                        SceneManager.Self.removeGamePrefab(prefab, true);
                    } else {
                        SceneManager.Self.removeGameUnit(o.GetComponent<GameUnitConnector>().gameUnit, false);
                    }
                }
            }

            // The grid is applied to the gizmo for snapping while something is selected. In 2D
            // this happens only when cells are wider than 0.1, otherwise the gizmo moves freely
            // and the grid is hidden.
            if (editorGrid.enabled() && (!twoDmode || editorGrid.cellWidth > 0.1f)) {
                if (selectedObjects.Count > 0) {
                    editorGrid.refreshPoint(EditorCamera.Self.transform.position);
                    gizmo.setGrid(editorGrid);
                } else {
                    if (EditorCamera.singletonExists)
                        editorGrid.refreshPoint(EditorCamera.Self.transform.position);
                }
                editorGrid.setVisible(true);
            } else {
                if (gizmo != null) gizmo.setGrid(null);
                editorGrid.setVisible(false);
            }

            // A click first tries the gizmo layer, so handles win over the objects behind them. If
            // no handle is hit, Multi mode starts a drag rectangle and Normal mode selects by ray.
            if (validMousePosition() && Input.GetMouseButtonDown(0)) {
                GameObject go = RaycastGizmo();
                if (go == null) {
                    if (selectMode == SelectMode.Multi) {
                        selectionStartPoint = Input.mousePosition;
                    } else {
                        RaycastSelection();
                    }
                } else {
                    var giz = go.GetComponent<GizmoHandle>();
                    if (giz != null) {
                        giz.OnMouseDown();
                    }
                }
            }

            if (selectMode == SelectMode.Multi) {
                // On release, the drag rectangle is built in screen coordinates, y pointing up, to
                // match WorldToScreenPoint. Anything under 5 by 5 pixels counts as a plain click.
                // Otherwise the selection is replaced, or extended while Left Shift is held, with
                // every prefab and unit whose pivot falls inside the rectangle and whose layer is
                // pickable. Tile maps, navmesh generators and logic dummies are left out.
                if (selectionStartPoint != null && Input.GetMouseButtonUp(0)) {
                    var point1 = new Vector2(
                        Mathf.Min(selectionStartPoint.Value.x, Input.mousePosition.x),
                        Mathf.Min(selectionStartPoint.Value.y, Input.mousePosition.y)
                    );
                    var point2 = new Vector2(
                        Mathf.Max(selectionStartPoint.Value.x, Input.mousePosition.x),
                        Mathf.Max(selectionStartPoint.Value.y, Input.mousePosition.y)
                    );
                    var selectionRect = Rect.MinMaxRect(
                        point1.x, point1.y,
                        point2.x, point2.y
                    );
                    if (selectionRect.width < 5 && selectionRect.height < 5) {
                        RaycastSelection();
                    } else {
                        var camera = editorCamera.GetComponent<Camera>();
                        if (!Input.GetKey(KeyCode.LeftShift))
                            deselectGameObject();

                        // The same layer set as RaycastGameUnit: the default layer, plus triggers
                        // and splines while gizmos are shown, plus the configured editor raycast
                        // mask.
                        var defaultBaseLayer = (1 << GameOptions.defaultLayer);
                        var triggerLogicBaseLayer = (1 << GameOptions.triggersLayer);
                        var splinesBaseLayer = (1 << GameOptions.splinesLayer);

                        int layers = defaultBaseLayer;
                        if (showGizmos) {
                            layers |= triggerLogicBaseLayer | splinesBaseLayer;
                        }

                        foreach (var gp in SceneManager.Self.gamePrefabs) {
                            if (((layers | (int)GameOptions.Self.editorRaycastMask) & (1 << gp.gameObject.layer)) != 0
                                && gp.GetComponent<TileMap3dManager>() == null
                                && gp.GetComponent<NavmeshBehaviour>() == null
                                && selectionRect.Contains(camera.WorldToScreenPoint(gp.transform.position))
                                && gp.gameObject.GetComponent<LogicEngineDummyBehaviour>() == null
                            ) {
                                selectGameObject(gp.gameObject, false);
                            }
                        }
                        foreach (var gu in SceneManager.Self.gameUnits) {
                            if (((layers | (int)GameOptions.Self.editorRaycastMask) & (1 << gu.gameObject.layer)) != 0
                                && gu.gameObject.GetComponent<TileMap3dManager>() == null
                                && gu.gameObject.GetComponent<NavmeshBehaviour>() == null
                                && selectionRect.Contains(camera.WorldToScreenPoint(gu.connector.transform.position))
                                && gu.gameObject.GetComponent<LogicEngineDummyBehaviour>() == null
                            ) {
                                selectGameObject(gu.gameObject, false);
                            }
                        }
                    }
                    selectionStartPoint = null;
                }
            }
        }

        // The gizmo's handles are shown only in the object sub-tool and are removed in every other
        // mode.
        if (gizmo != null && selectedTool == 0 && selectedSubTool == 0) {
            gizmo.addGizmo();
        } else if (gizmo != null) {
            gizmo.removeGizmo();
        }

        if (detachCamera) {
            // Free-camera flight moves 15 units per second, or 80 with Left Shift. Space rises and
            // C sinks, with C ignored under Ctrl or Alt. WASD moves unless Alt or Control is held,
            // so shortcuts such as Ctrl+Z and Alt+D do not also move the camera.
            float cameraInc = 15f * Time.deltaTime;
            if (Input.GetKey(KeyCode.LeftShift)) {
                cameraInc = 80f * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.Space)) {
                editorCamera.Translate(0, 1f * cameraInc, 0);
            }
            if (Input.GetKey(KeyCode.C) && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.LeftAlt)) {
                editorCamera.Translate(0, -1f * cameraInc, 0);
            }

            if (!Input.GetKey(KeyCode.LeftAlt) && !leftControl) {
                if (Input.GetKey(KeyCode.W)) {
                    editorCamera.Translate(0, 0, 1f * cameraInc);
                }
                if (Input.GetKey(KeyCode.S)) {
                    editorCamera.Translate(0, 0, -1f * cameraInc);
                }
                if (Input.GetKey(KeyCode.A)) {
                    editorCamera.Translate(-1f * cameraInc, 0, 0);
                }
                if (Input.GetKey(KeyCode.D)) {
                    editorCamera.Translate(1f * cameraInc, 0, 0);
                }
            }

            // Holding the middle button pans and suspends mouse look. Releasing it turns mouse
            // look back on only in overlay mode.
            if (Input.GetMouseButtonDown(2)) {
                panEnabled = true;
                editorCamera.GetComponent<MouseLook>().active = false;
            }

            if (!Input.GetMouseButton(2)) {
                panEnabled = false;
                if (overlay) {
                    editorCamera.GetComponent<MouseLook>().active = true;
                }
            }
            if (panEnabled) {
                // The pan speed is 100, or 40 times the zoom in 2D. For example, at zoom 0.5 it is
                // 20, so panning slows as the view zooms in.
                float panSpeed = 100f;
                if (twoDmode)
                    panSpeed = 40*twoDzoom;
                editorCamera.transform.Translate(new Vector3(-Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"), 0) * Time.deltaTime * panSpeed);
            }

            // In full 3D editing, the right button turns on mouse look while it is held, except in
            // the logic editor, where a new right-button press does not start it.
            if (!overlay && !twoDmode) {
                if (selectedTool != 0 || selectedSubTool != 1) { //not in the logic editor
                    if (Input.GetMouseButtonDown(1)) {

                        editorCamera.GetComponent<MouseLook>().active = true;
                    }
                }
                if (!Input.GetMouseButton(1)) {
                    editorCamera.GetComponent<MouseLook>().active = false;
                }
            }
        }
        // Keypad plus and minus move the grid's fixed coordinate by one cell.
        if (Input.GetKeyDown(KeyCode.KeypadPlus)) {
            editorGrid.fixedCoordinate += editorGrid.cellWidth;
        }

        if (Input.GetKeyDown(KeyCode.KeypadMinus)) {
            editorGrid.fixedCoordinate -= editorGrid.cellWidth;
        }

        // A keypad digit sets the grid cell width: 0 gives 1, and any other digit n gives n/10,
        // for example 5 gives 0.5. If several digits go down in the same frame, the highest one
        // wins.
        float? keypadPressed = null;

        for (int i = 0;i <= 9;i++) {
            if (Input.GetKeyDown(
                    (KeyCode)Enum.Parse(typeof(KeyCode), "Keypad" + i.ToString())
                )
            ) {
                keypadPressed = i;
            }
        }
        if (keypadPressed != null) {
            if (keypadPressed == 0) {
                keypadPressed = 1f;
            } else {
                keypadPressed = keypadPressed.Value / 10;
            }
            editorGrid.defaultWidth = keypadPressed.Value;
            editorGrid.cellWidth = keypadPressed.Value;
        }
    }

    /// <summary>
    /// A game unit hit takes priority over a prefab hit. When nothing is hit, the selection is
    /// cleared and every extension gets OnMouseDown.
    /// </summary>
    void RaycastSelection() {
        GameUnitConnector gu = RaycastGameUnit();
        GamePrefab gp = RaycastGamePrefab();

        if (gu != null) {
            selectGameObject(gu.gameObject);
        } else {
            if (gp != null) {
                selectGameObject(gp.gameObject);
            } else {
                deselectGameObject();
                foreach (var ee in editorExtensions) {
                    ee.OnMouseDown();
                }
            }
        }
    }

    /// <summary>
    /// Creates a real scene object at the marker's position and rotation from the item chosen in
    /// the selector. It zeroes its velocity, notifies the marker with OnMarkerPlace, and registers
    /// the placement for undo. The marker itself stays, so repeated clicks place more copies.
    /// </summary>
    public void placeMarker() {
        GameObject marker = null;

        if (gameUnitMarker != null) {
            marker = gameUnitMarker;
            var newGameUnit = SceneManager.Self.addGameUnit(gameObjectSelector.selectedGameUnitName, marker.transform.position, marker.transform.rotation);
            setGameUnitLabel(newGameUnit, newGameUnit.gameUnitLogicID);

            layerHelper.apply(newGameUnit.gameObject);

            // Velocity is zeroed only on a non-kinematic body. Placed prefabs instead get all
            // child bodies made kinematic below.
            if (newGameUnit.gameObject.GetComponent<Rigidbody>() != null
                && !newGameUnit.gameObject.GetComponent<Rigidbody>().isKinematic
            )
                newGameUnit.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;

            gameUnitMarker.SendMessage("OnMarkerPlace", newGameUnit.gameObject, SendMessageOptions.DontRequireReceiver);
            undoQueue.registerPlaceGameUnit(newGameUnit.gameObject);

        } else {
            if (gamePrefabMarker != null) {
                marker = gamePrefabMarker;
                var newGamePrefab = SceneManager.Self.addGamePrefab(gameObjectSelector.selectedGamePrefab, marker.transform.position, marker.transform.rotation);

                layerHelper.apply(newGamePrefab.gameObject);

                if (newGamePrefab.GetComponent<Rigidbody>() != null)
                    newGamePrefab.GetComponent<Rigidbody>().velocity = Vector3.zero;

                foreach (Rigidbody rb in newGamePrefab.GetComponentsInChildren<Rigidbody>())
                {
                    rb.isKinematic = true;
                }

                gamePrefabMarker.SendMessage("OnMarkerPlace", newGamePrefab.gameObject, SendMessageOptions.DontRequireReceiver);
                undoQueue.registerPlaceGamePrefab(newGamePrefab.gameObject);

            } else {
                if (scenePrefabMarker != null) {
                    marker = scenePrefabMarker;
                    var newScenePrefab = SceneManager.Self.AddScenePrefab(gameObjectSelector.selectedScenePrefab, marker.transform.position, marker.transform.rotation).gameObject;
                    var newScenePrefabGameUnit = newScenePrefab.GetComponent<GameUnitConnector>().gameUnit;
                    setGameUnitLabel(newScenePrefabGameUnit, newScenePrefabGameUnit.gameUnitLogicID);

                    layerHelper.apply(newScenePrefab);

                    if (newScenePrefab.GetComponent<Rigidbody>() != null)
                        newScenePrefab.GetComponent<Rigidbody>().velocity = Vector3.zero;

                    foreach (Rigidbody rb in newScenePrefab.GetComponentsInChildren<Rigidbody>())
                    {
                        rb.isKinematic = true;
                    }

                    scenePrefabMarker.SendMessage("OnMarkerPlace", newScenePrefab);
                    undoQueue.registerPlaceGameUnit(newScenePrefab);
                }
            }
        }
    }

    /// <summary>
    /// Switches rendering between the editor camera (true) and the game camera (false). Without a
    /// game camera, true is forced. Switching to the game camera also closes the editor and moves
    /// the player to the editor camera's position. In both directions the editor camera then copies
    /// the game camera's pose, so it starts where the game view was.
    /// </summary>
    public void freeCamera(bool enabled) {
        if (gameCamera == null)
            enabled = true;
        detachCamera = enabled;
        if (enabled) {
            if (editorCamera.GetComponent<Light>() != null) {
                editorCamera.GetComponent<Light>().enabled = true;
            }
            editorCamera.GetComponent<Camera>().enabled = true;
            if (gameCamera != null) {
                gameCamera.enabled = false;
                // The game camera's AudioListener is switched together with the camera. The game
                // camera is expected to carry one, because it is read without a null check.
                gameCamera.gameObject.GetComponent<AudioListener>().enabled = false;
            }
            CameraManager.Self.setMainCamera("EditorCamera");
        } else {
            editorCamera.GetComponent<Camera>().enabled = false;
            if (editorCamera.GetComponent<Light>() != null) {
                editorCamera.GetComponent<Light>().enabled = false;
            }
            gameCamera.enabled = true;
            gameCamera.gameObject.GetComponent<AudioListener>().enabled = true;
            CameraManager.Self.setMainCamera("GameCamera");

            closeEditor();

            if (PlayerManager.Self != null) {
                PlayerManager.Self.transform.position = editorCamera.transform.position;
            }
        }

        if (gameCamera != null) {
            editorCamera.transform.position = gameCamera.transform.position;
            editorCamera.transform.rotation = gameCamera.transform.rotation;
        }
    }

    /// <summary>
    /// Shows the full editor. It disables the player controller, shows the system cursor, reopens
    /// the logic option window, and stops mouse look so the mouse works on the GUI.
    /// </summary>
    public void openEditor() {
        drawEditor = true;

        if (PlayerManager.Self != null) {
            PlayerManager.Self.disableController(true);
        }
        MouseManager.Self.customPointer = false;
        MouseManager.Self.ShowCursor();

        if (aiEditor != null) {
            aiEditor.showOptionWindow = true;
        }

        if (detachCamera) {
            editorCamera.GetComponent<MouseLook>().active = false;
        }
        overlay = false;
    }

    /// <summary>
    /// Hides the editor and hands input back. The player controller is re-enabled only when the
    /// game camera is active, and in free-camera mode mouse look takes over. The marker is
    /// destroyed only on a full close, not when collapsing to overlay.
    /// </summary>
    public void closeEditor() {
        if (gizmo != null) {
            gizmo.removeGizmo();
        }

        editorGrid.setVisible(false);

        drawEditor = false;

        if (PlayerManager.Self != null && !detachCamera) {
            PlayerManager.Self.disableController(false);
        }
        MouseManager.Self.customPointer = true;
        MouseManager.Self.HideCursor();

        if (!overlay)
            destroyMarker();

        if (aiEditor != null && overlay) {
            aiEditor.showOptionWindow = false;
        }
        if (detachCamera) {
            editorCamera.GetComponent<MouseLook>().active = true;
        }
    }

    public void overlayEditor() {
        // overlay is set before closeEditor so the marker survives. drawEditor is then set again
        // so the "Editor: Ctrl+E" label keeps drawing. FocusControl with an empty name drops
        // keyboard focus from any text field.
        overlay = true;
        closeEditor();
        drawEditor = true;

        if (aiEditor != null) {
            aiEditor.showOptionWindow = false;
        }

        if (detachCamera) {
            editorCamera.GetComponent<MouseLook>().active = true;
        }

        GUI.FocusControl(string.Empty);
    }

    /// <summary>
    /// Casts from the cursor through the editor camera up to 10000 units, ignoring trigger, gizmo
    /// and spline layers, and returns the hit point. A miss returns the float.MinValue vector that
    /// Update checks for.
    /// </summary>
    public Vector3 RaycastPoint() {
        Ray ray = EditorCamera.SelfCam.ScreenPointToRay(Input.mousePosition);

        var triggerLogicBaseLayer = (1 << GameOptions.triggersLayer);
        var gizmoLayerBaseLayer = (1 << GameOptions.gizmoLayer);
        var splinesBaseLayer = (1 << GameOptions.splinesLayer);
        int layers = triggerLogicBaseLayer | gizmoLayerBaseLayer | splinesBaseLayer;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 10000f, ~layers))
        {
            return hit.point;
        }
        return Vector3.one * float.MinValue;
    }

    /// <summary>
    /// Returns the hit position relative to point. RaycastGrid adds the grid position back to get
    /// world space.
    /// </summary>
    public Vector3 RaycastPlane(Vector3 point, Vector3 direction) {
        return RaycastPlane(EditorCamera.SelfCam.ScreenPointToRay(Input.mousePosition), point, direction) - point;
    }

    /// <summary>
    /// Returns the world point where the ray meets the plane through point with normal direction,
    /// or -Vector3.one when the ray is parallel or points away from it.
    /// </summary>
    public Vector3 RaycastPlane(Ray ray, Vector3 point, Vector3 direction) {
        Plane plane = new Plane(direction, point);
        float dist;
        if (plane.Raycast(ray, out dist)) {
            Vector3 pos = ray.GetPoint(dist);
            return pos;
        }
        return -Vector3.one;
    }

    /// <summary>
    /// Returns the GameUnitConnector on the root of the object under the cursor. It returns null
    /// when that root is a GamePrefab, so RaycastGamePrefab handles prefabs. When no 3D collider is
    /// hit, a 2D collider at the cursor's world point is tried.
    /// </summary>
    public GameUnitConnector RaycastGameUnit() {
        Ray ray = EditorCamera.SelfCam.ScreenPointToRay(Input.mousePosition);

        var defaultBaseLayer = (1 << GameOptions.defaultLayer);
        var triggerLogicBaseLayer = (1 << GameOptions.triggersLayer);
        var splinesBaseLayer = (1 << GameOptions.splinesLayer);
        int layers = defaultBaseLayer;
        if (showGizmos) {
            layers |= triggerLogicBaseLayer | splinesBaseLayer;
        }
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 10000f, layers | (int) GameOptions.Self.editorRaycastMask)) {
            var guRoot = SceneManager.GetRootGameObject(hit.collider.transform);
            if (guRoot == null || guRoot.GetComponent<GamePrefab>() != null)
                return null;
            return guRoot.GetComponent<GameUnitConnector>();
        } else {//try 2d physics
            Collider2D col = Physics2D.OverlapPoint(EditorCamera.SelfCam.ScreenToWorldPoint(Input.mousePosition));
            if (col != null) {
                var guRoot = SceneManager.GetRootGameObject(col.transform);
                if (guRoot == null || guRoot.GetComponent<GamePrefab>() != null)
                    return null;
                return guRoot.GetComponent<GameUnitConnector>();
            }
        }
        return null;
    }

    /// <summary>
    /// Same cast as RaycastGameUnit, but returns the root's GamePrefab. It is null for game units
    /// without one.
    /// </summary>
    public GamePrefab RaycastGamePrefab() {
        Ray ray = EditorCamera.SelfCam.ScreenPointToRay(Input.mousePosition);

        var defaultBaseLayer = (1 << GameOptions.defaultLayer);
        var triggerLogicBaseLayer = (1 << GameOptions.triggersLayer);
        var splinesBaseLayer = (1 << GameOptions.splinesLayer);
        int layers = defaultBaseLayer;
        if (showGizmos){
            layers |= triggerLogicBaseLayer | splinesBaseLayer;
        }
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 10000f, layers | (int)GameOptions.Self.editorRaycastMask)) {
            var guRoot = SceneManager.GetRootGameObject(hit.collider.transform);
            if (guRoot == null)
                return null;
            return guRoot.GetComponent<GamePrefab>();
        } else {//try 2d physics
            Collider2D col = Physics2D.OverlapPoint(EditorCamera.SelfCam.ScreenToWorldPoint(Input.mousePosition));
            if (col != null) {
                var guRoot = SceneManager.GetRootGameObject(col.transform);
                if (guRoot == null)
                    return null;
                return guRoot.GetComponent<GamePrefab>();
            }
        }
        return null;
    }

    /// <summary>
    /// Casts against the gizmo layer only, so gizmo handles are found even when scene objects stand
    /// in front of them.
    /// </summary>
    public GameObject RaycastGizmo() {
        Ray ray = EditorCamera.SelfCam.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 10000f, (1 << GameOptions.gizmoLayer))) {
            var guRoot = SceneManager.GetRootGameObject(hit.collider.transform);
            if (guRoot == null)
                return null;
            return guRoot.gameObject;
        }
        return null;
    }

    public Vector3 RaycastGrid() {
        return RaycastPlane(editorGrid.position, editorGrid.direction) + editorGrid.position;
    }

    /// <summary>
    /// Each marker kind is released the way it was created: game units back to their factory,
    /// prefabs destroyed at once, and scene prefabs removed through SceneManager.
    /// </summary>
    public void destroyMarker() {
        if (gameUnitMarker != null) {
            GameUnitFactory.freeGameUnit(gameUnitMarker.GetComponent<GameUnitConnector>().gameUnit, false);
            gameUnitMarker = null;
        }
        if (gamePrefabMarker != null) {
            DestroyImmediate(gamePrefabMarker);
            gamePrefabMarker = null;
        }
        if (scenePrefabMarker != null) {
            SceneManager.Self.removeGameUnit(scenePrefabMarker.GetComponent<GameUnitConnector>().gameUnit);
            scenePrefabMarker = null;
        }
    }

    /// <summary>
    /// Adds obj to the selection. The list is cleared first unless Left Control is held or
    /// clearList is false. Clicking any part of a scene prefab selects the scene prefab's root,
    /// except for a LogicEngineDummy part. With Control held, clicking an already selected object
    /// deselects it.
    /// </summary>
    public void selectGameObject(GameObject obj, bool clearList = true) {
        // Even with the list kept, this destroys the gizmo and drops the inspector and logic
        // editor. activeGizmo then rebuilds the gizmo for the updated list.
        deselectGameObject(!Input.GetKey(KeyCode.LeftControl) && clearList);

        //checking if it's a sceneprefab
        var gu = obj.GetComponent<GameUnitConnector>();
        // Redirects a click on a child to its scene prefab root, so whole scene prefabs move and
        // get deleted as one object.
        var sp = SceneManager.Self.GetRootScenePrefab(obj.transform);
        if (sp != null) {
            if (gu == null || gu.gameUnit.gameUnitName != "LogicEngineDummy")
                obj = sp.gameObject; //if a part of logicdummy is selected - dont change!
        }

        //deselect on same object
        if (Input.GetKey(KeyCode.LeftControl) && selectedObjects.Contains(obj)) {
            // Control-clicking a selected object removes it, strips its highlight overlay, and
            // rebuilds the gizmo for the remaining objects.
            obj.SendMessage("OnEditorDeselection", SendMessageOptions.DontRequireReceiver);
            Destroy(obj.GetComponent<ObjectOverlay>());
            selectedObjects.Remove(obj);
            activeGizmo();
            return;
        }

        // Selecting an object twice does not add it again. Only the gizmo is rebuilt.
        if (selectedObjects.Contains(obj)) {
            activeGizmo();
            return;
        }

        obj.SendMessage("OnEditorSelection", SendMessageOptions.DontRequireReceiver);
        selectedObjects.Add(obj);
        obj.AddComponent<ObjectOverlay>();
        // The inspector exists only for a single selection. Adding a second object leaves it null.
        if (selectedObject != null) {
            objectInspector = new GUIGameObjectInspector(selectedObject);
        } else {
            objectInspector = null;
        }

        activeGizmo();

        //Refreshing logic engine
        GameUnitConnector guc = null;
        // With one object that has a logic graph, its cached LogicEngineEditor is reused or made
        // and cached. LogicEngineDummy editors cannot use Save as.
        if (selectedObject != null) {
            guc = selectedObject.GetComponent<GameUnitConnector>();
        }
        if (selectedObject != null && guc != null) {
            if (guc.logicGraph != null) {
                // We're creating a LogicEngineEditor
                if (aiEditors.ContainsKey(guc)) {
                    aiEditor = aiEditors[guc];
                } else {
                    aiEditor = new LogicEngineEditor(guc.logicGraph, guc);
                    aiEditors.Add(guc, aiEditor);
                }
                aiEditor.debug = true;
                aiEditor.optionsWindow.optionsWinRect.y = 35;
                if (obj.name == "LogicEngineDummy") {
                    aiEditor.disableSaveAs = true;
                }
            } else {
                aiEditor = null;
            }
        } else {
            aiEditor = null;
        }
        sceneHierarchy.onSelection();
    }

    /// <summary>
    /// The gizmo is always destroyed, and the inspector and logic editor are dropped. With
    /// clearList, every selected object also gets OnEditorDeselection and loses its highlight
    /// overlay before the list is emptied.
    /// </summary>
    public void deselectGameObject(bool clearList = true) {		
        disableGizmo();
        objectInspector = null;
        aiEditor = null;
        if (clearList) {
            foreach (GameObject go in selectedObjects) {
                go.SendMessage("OnEditorDeselection", SendMessageOptions.DontRequireReceiver);
                Destroy(go.GetComponent<ObjectOverlay>());

            }
            selectedObjects.Clear();
        }
        sceneHierarchy.onSelection();
    }

    /// <summary>
    /// The object's colliders are moved to the ignore-raycast layer during the cast, then restored
    /// to its original layer. The downward ray starts at the pivot and only hits the default layer,
    /// up to 10000 units below.
    /// </summary>
    public void snapSelectionToFloor() {
        if (selectedObject != null) {
            int layer = selectedObject.layer;
            selectedObject.DisableColliders(GameOptions.ignoreRaycastLayer);

            Ray ray = new Ray(selectedObject.transform.position, Vector3.down);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 10000f, (1 << GameOptions.defaultLayer))) {
                selectedObject.transform.position = hit.point;
            }

            selectedObject.EnableColliders(layer);
        }
    }

    /// <summary>
    /// Clones are collected first, then the originals are deselected and each clone is added
    /// without clearing, so the clones end up as the new selection.
    /// </summary>
    public void cloneSelection() {
        List<GameObject> newSelection = new List<GameObject>();
        foreach (GameObject obj in selectedObjects) {
            newSelection.Add(SceneManager.Self.cloneObject(obj));
        }
        deselectGameObject();
        foreach (GameObject obj in newSelection) {
            selectGameObject(obj, false);
        }
    }

    /// <summary>
    /// The gizmo goes on the first selected object, and every further object is added as a target.
    /// Nothing happens when a gizmo already exists, which is why deselectGameObject destroys it
    /// before any change.
    /// </summary>
    private void activeGizmo() {
        if (selectedObjects.Count >= 1 && gizmo == null) {
            gizmo = selectedObjects[0].AddComponent<Gizmo>();
            gizmo.setType(gizmoType);
            gizmo.localSpace = localSpace;

            for (int i = 1; i < selectedObjects.Count; i++) { //to automatically Start
                gizmo.addTarget(selectedObjects[i].transform);
            }
        }
    }

    /// <summary>
    /// Only acts when the selection is not empty. Callers destroy the gizmo before they clear the
    /// list.
    /// </summary>
    private void disableGizmo() {
        if (selectedObjects.Count >= 1 && gizmo != null) {
            gizmo.removeGizmo();
            DestroyImmediate(gizmo);
            gizmo = null;
        }
    }

    public bool playMode() {
        return sceneStarted;
    }

    /// <summary>
    /// 2D mode switches the grid to axis 2 (z) with snapping and cells 1 wide. The camera goes
    /// orthographic and is eased over one second to z = -20, facing straight along +z with no
    /// rotation. 3D mode puts the grid back on axis 0 without snapping and switches to perspective.
    /// </summary>
    public void set2Dmode(bool enabled) {
        twoDmode = enabled;
        if (twoDmode) {
            editorGrid.currentMode = 2;
            editorGrid.snapOnGrid = true;
            editorGrid.set2Dmode(true);
            editorGrid.cellWidth = 1f;
            editorCamera.GetComponent<CameraSwitcher>().toOrtho(.8f); //initial zoom
            Easing.easeToPosition(editorCamera, editorCamera.position, new Vector3(editorCamera.position.x, editorCamera.position.y, -20), 1f, EasingType.Linear, Space.World);
            Easing.easeToRotation(editorCamera, editorCamera.rotation, Quaternion.Euler(0, 0, 0), 1f, EasingType.Linear, Space.World);
        } else {
            editorGrid.cellWidth = 1f;
            editorGrid.currentMode = 0;
            editorGrid.snapOnGrid = false;
            editorGrid.set2Dmode(false);
            editorCamera.GetComponent<CameraSwitcher>().toPerspective(.8f);
        }
    }

    public void registerExternalGameUnit(GameUnit gu) {
        externalGameUnits.Add(gu);
    }

    public void FocusCameraOnGameObject(GameObject go) {
        Camera camera = editorCamera.GetComponent<Camera>();
        //remove gizmos for calculating boundings
        gizmo.removeGizmo();
        // Frames the object's bounds from the +z side. The distance makes a sphere around the
        // bounds fit the narrower of the two fields of view. For example, bounds of size (2, 2, 1)
        // give a radius of 1.5, and with a 60° vertical field of view on a 16:9 screen (about 91°
        // horizontal) the distance is 1.5 / sin 30° = 3.
        Bounds bounds = go.CalculateBounds(true);

        // Get the radius of a sphere circumscribing the bounds
        Vector3 boundsSize = bounds.size;
        float radius = boundsSize.magnitude / 2f;

        // Get the horizontal FOV, since it may be the limiting of the two FOVs to properly encapsulate the objects
        float horizontalFOV = 2f * Mathf.Atan(Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2f) * camera.aspect) * Mathf.Rad2Deg;
        // On wide screens the vertical field of view is the narrower one. On a tall screen the
        // horizontal one is used instead.
        float fov = Mathf.Min(camera.fieldOfView, horizontalFOV);

        // Use the smaller FOV to properly encapsulate the object within the view
        float dist = radius / (Mathf.Sin(fov * Mathf.Deg2Rad / 2f));

        // Frame the object hierarchy
        Vector3 targetPosition = new Vector3(bounds.center.x, bounds.center.y, bounds.center.z + dist);
        // The camera eases over 0.4 seconds to a point dist units along +z from the center, while
        // a parallel ease turns it to look back at the center. An orthographic camera gets its
        // size set to the same distance at once.
        Easing.easeToPosition(camera.transform, camera.transform.position, targetPosition, 0.4f);
        if (camera.orthographic) {
            camera.orthographicSize = dist;
        }

        // Adjust the FOV to encapsulate
        Easing.easeToRotation(camera.transform, camera.transform.rotation, Quaternion.LookRotation(bounds.center - targetPosition), 0.4f);
    }
}

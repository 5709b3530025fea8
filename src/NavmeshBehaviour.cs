/*
 * Edits, saves and restores a navmesh held by a child Navmesh component, together with a list of
 * cube, capsule and sphere occluder volumes. While the level editor GUI runs, each occluder record
 * becomes a primitive object under this transform. An OccluderConnector links each object to its
 * record and writes the object's transform back into it. A draggable window sets cell dimensions,
 * triggers generation, switches gizmo modes, edits scale and adds occluders, and clicks in the
 * scene pick an occluder. Saving writes cell settings, bounds and BinaryFormatter blobs of cells,
 * tags, portals and occluders to scene properties; loading restores settings, bounds and
 * occluders, and OnSceneLoaded finishes the bake.
 */
using BelnoTec;
using BelnoTec.Pathfind;
using BelnoTec.Pathfind.NavMesh;
using BelnoTec.Utils;
using Rewired;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;


/// <summary>
/// Controller for a Navmesh instance. Provides an editor window to generate the navmesh and to place occluders, and stores both in the scene savedata.
/// </summary>
public class NavmeshBehaviour : MonoBehaviour {

    /// <summary>
    /// Holds every currently enabled instance: OnEnable adds it and OnDisable removes it, so a
    /// disabled component is never listed here.
    /// </summary>
    public static List<NavmeshBehaviour> activeNavmeshGenerators = new List<NavmeshBehaviour>();

    public static bool showingNavmesh = true;

    private Navmesh navmesh;

    /// <summary>
    /// Reassigned from GUI.Window on every OnEditorGUI pass, which is how a drag of the window
    /// persists; clicks inside this rect are also excluded from scene picking.
    /// </summary>
    private Rect windowRect = new Rect(100, 100, 440, 150);


    [Serializable]
    public enum OccluderType  {  Cube, Capsule, Sphere  }

    /// <summary>
    /// Stores a primitive's type, position, Euler rotation in degrees and scale as plain floats;
    /// the same instance is shared with its OccluderConnector, which overwrites these fields every
    /// frame, so this record is what OnSaveScene serializes.
    /// </summary>
    [Serializable]
    public class Occluder  {
        public OccluderType type;
        public float x, y, z, rx, ry, rz, sx, sy, sz;

        public Occluder(OccluderType _type, Vector3 pos, Quaternion rot, Vector3 size) {
            type = _type;
            x = pos.x; y = pos.y; z = pos.z;
            rx = rot.eulerAngles.x; ry = rot.eulerAngles.y; rz = rot.eulerAngles.z;
            sx = size.x; sy = size.y; sz = size.z;
        }

        public OccluderConnector instantiate()  {
            // The prefab path comes from the enum name, e.g. OccluderType.Capsule loads
            // "Primitives/Capsule"; the rotation is rebuilt from the stored Euler angles.
            GameObject go = Instantiate(Resources.Load("Primitives/" + type.ToString()),
                    new Vector3(x, y, z), Quaternion.Euler(rx, ry, rz)) as GameObject;
            go.transform.localScale = new Vector3(sx, sy, sz);
            return go.AddComponent<OccluderConnector>();
        }
    }

    /// <summary>
    /// occluders is the persistent data that is saved and loaded; instancedOccluders are the scene
    /// objects built from it, existing only from OnEditorGUIStart to OnEditorGUIStop, and rebuilt
    /// on every add or delete.
    /// </summary>
    private List<Occluder> occluders = new List<Occluder>();
    private List<OccluderConnector> instancedOccluders = new List<OccluderConnector>();
    private GameObject selectedOccluder;
    private Gizmo gizmo = null;

    /// <summary>
    /// Editable copies of the navmesh cell dimensions shown in the window; Start overwrites both
    /// from the child Navmesh, and they reach the navmesh only when generate is pressed.
    /// </summary>
    private float cellSize, cellHeight = 0.01f;


    void instantiateOccluders() {
		foreach (Occluder o in occluders) {
			OccluderConnector oc = o.instantiate();
			oc.transform.parent = transform;
			// Linking the connector to the very record it was built from is what lets moves,
			// rotations and scale edits in the scene flow back into occluders.
			oc.occluder = o;
			oc.GetComponent<Renderer>().material = (Material)Resources.Load("occludersMaterial");
			instancedOccluders.Add(oc);
		}
    }

    void destroyOccluders()  {
        foreach (OccluderConnector go in instancedOccluders)
            Destroy(go.gameObject);
        instancedOccluders.Clear();
        // The selected object is among those destroyed, so the selection is cleared with them.
        selectedOccluder = null;
    }

    // Use this for initialization
    public void Start () {
        // Requires a Navmesh on this object or a child; the window's text fields start from its
        // current cell values.
        navmesh = GetComponentInChildren<Navmesh>();
        cellSize = navmesh.cellSize;
        cellHeight = navmesh.cellHeight;
    }

    void OnEnable()  {
        activeNavmeshGenerators.Add(this);
    }

    void OnDisable()  {
        activeNavmeshGenerators.Remove(this);
    }

    public void OnEditorGUIStart()  {
        instantiateOccluders();
    }

    public void OnEditorGUIStop()  {
        destroyOccluders();
    }

    public void showGizmo()  {
        // Precondition: selectedOccluder must be set; the gizmo is a component on the selected
        // object and always starts in position mode.
        gizmo = selectedOccluder.AddComponent<Gizmo>();
        gizmo.setType(GizmoMode.Position);
        gizmo.addGizmo();
        // Calls Start directly so the scaling component's setup runs in this pass rather than when
        // Unity would first call it.
        gizmo.gizmoObj.GetComponent<ScaleToCameraDistance>().Start();
    }

    public void removeGizmo()  {
        // Does nothing when no gizmo exists, so callers may invoke it before every reselection.
        if (gizmo != null)  {
            gizmo.removeGizmo();
            DestroyImmediate(gizmo);
            gizmo = null;
        }
    }

    public void OnEditorGUI()  {
        windowRect = UnityEngine.GUI.Window(675, windowRect, window, "Navmesh");

        // Check to see if user wants to delete the selected occluder
        if (selectedOccluder != null && Input.GetKeyDown(KeyCode.Delete))  {
            // The record is removed by reference before the rebuild, so the deleted occluder is
            // not recreated; destroyOccluders also clears the selection.
            occluders.Remove(selectedOccluder.GetComponent<OccluderConnector>().occluder);
            removeGizmo();
            destroyOccluders();
            instantiateOccluders();
        }

        // Check to see if user is not selecting a new object
        Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        // Input.mousePosition counts y from the bottom while GUI rects count from the top, hence
        // the flip: on a 1080-pixel screen a mouse y of 1000 becomes GUI y 80; clicks inside the
        // window are left to its buttons.
        if   (Input.GetMouseButtonDown(0) && !windowRect.Contains(mouse))  {

        // When the click lands on a gizmo handle, the selection stays as it is so the handle can
        // be dragged.
        GameObject gizmoRayHit = EditorGui.Self.RaycastGizmo();
		// Check to see if user has selected gizmo Object
		if (gizmoRayHit == null) {

			// Cast a ray from the screen to select an occluder
			Ray ray = EditorCamera.SelfCam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// The ray reaches 1000 units and tests only the default game layer; hitting an object
			// without an OccluderConnector, or hitting nothing, deselects.
			if (Physics.Raycast(ray, out hit, 1000, 1<<GameOptions.defaultLayer)) {
				if (hit.collider.gameObject.GetComponent<OccluderConnector>() != null)  {
					removeGizmo();
					selectedOccluder = hit.collider.gameObject;
					showGizmo();
				}  else   {
					selectedOccluder = null;
					removeGizmo();
				}
			}  else   {
					selectedOccluder = null;
					removeGizmo();
			}
		}

        }
    }

    void window(int id)  {
        // The draggable strip is the top 20 pixels; the 10000 width just covers any window width.
        UnityEngine.GUI.DragWindow(new Rect(0, 0, 10000, 20));

        // Cell Mode
        GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
                GUILayout.BeginHorizontal(GUILayout.Width(100));
                GUILayout.Label("Cell size");
                try  {
                // The field is rebuilt from the stored value every pass with the "0.0#" format,
                // e.g. 1 shows as "1.0"; text that fails to parse throws and keeps the previous
                // value, and a value with more decimals than shown is replaced by its rounded
                // display on the next pass.
                cellSize = float.Parse(GUILayout.TextField(cellSize.ToString("0.0#")), CultureInfo.InvariantCulture);
                }  catch  {  }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                GUILayout.Label("Cell height");
                try  {
                cellHeight = float.Parse(GUILayout.TextField(cellHeight.ToString("0.0#")), CultureInfo.InvariantCulture);
                }  catch  {  }
                GUILayout.EndHorizontal();

                if (GUILayout.Button("generate"))  {
                	// Only here do the edited cell values reach the navmesh; OnSaveScene reads the
                	// navmesh, not these fields.
                	navmesh.cellSize = cellSize;
                	navmesh.cellHeight = cellHeight;
                    navmesh.generate();
                }
                if (GUILayout.Button("refresh render"))  {
                     navmesh.meshRenderer.enable();
                }
            GUILayout.EndVertical();
            GUILayout.Space(20);


            // Occluders
            GUILayout.BeginVertical();
                GUILayout.Label("Selected occluder");
                GUILayout.BeginHorizontal();
                // The mode buttons act only when a gizmo exists, that is, while an occluder is
                // selected.
                if (GUILayout.Button("move"))  {
                    if (gizmo != null)
                        gizmo.setType(GizmoMode.Position);
                }
                if (GUILayout.Button("rotate"))  {
                    if (gizmo != null)
                        gizmo.setType(GizmoMode.Rotation);
                }
                GUILayout.EndHorizontal();
                
                // Scale
                if (selectedOccluder != null)  {
                    GUILayout.Label("size:");
                    GUILayout.BeginHorizontal();
                    // Starts from the current scale so any axis whose text fails to parse keeps
                    // its value; "0.00##" shows two to four decimals, e.g. 1.5 as "1.50".
                    Vector3 scale = selectedOccluder.transform.localScale;
                    string s = "";
                    GUILayout.Label("X", GUILayout.Width(10));  s = GUILayout.TextField(selectedOccluder.transform.localScale.x.ToString("0.00##", CultureInfo.InvariantCulture), GUILayout.Width(40));
                        try  {
                        scale.x = float.Parse(s, CultureInfo.InvariantCulture);
                        }  catch  {  }
                        GUILayout.Label("Y", GUILayout.Width(10));  s = GUILayout.TextField(selectedOccluder.transform.localScale.y.ToString("0.00##", CultureInfo.InvariantCulture), GUILayout.Width(40));
                        try  {
                        scale.y = float.Parse(s, CultureInfo.InvariantCulture);
                        }  catch  {  }
                        GUILayout.Label("Z", GUILayout.Width(10));  s = GUILayout.TextField(selectedOccluder.transform.localScale.z.ToString("0.00##", CultureInfo.InvariantCulture), GUILayout.Width(40));
                        try  {
                        scale.z = float.Parse(s, CultureInfo.InvariantCulture);
                        }  catch  {  }
                    // Only a real change touches the transform; the gizmo is rebuilt to follow the
                    // new scale, and OccluderConnector copies the scale into the record on its
                    // next Update.
                    if (selectedOccluder.transform.localScale != scale)  {
                        selectedOccluder.transform.localScale = scale;
                        removeGizmo();
                        showGizmo();
                    }
                    GUILayout.EndHorizontal();
                }


            GUILayout.EndVertical();


            // Occluders

            GUILayout.BeginVertical();
                GUILayout.Label("Create occluder");
                // There is one button per enum member, and Enum.Parse turns the button's name back
                // into the member.
                foreach(string name in Enum.GetNames(typeof(OccluderType)))  {
                    if (GUILayout.Button(name, GUILayout.Width(100)))  {
                        OccluderType type = (OccluderType)Enum.Parse(typeof(OccluderType), name);
                        // New occluders start at this object's position and rotation with unit
                        // scale; all instances are rebuilt so the new one appears with its
                        // connector.
                        occluders.Add(new Occluder(type, transform.position, transform.rotation, Vector3.one));
                        destroyOccluders();
                        instantiateOccluders();
                    }
                }
            GUILayout.EndVertical();


        GUILayout.EndHorizontal();
    }

    public void OnSaveScene(SavedataProperties properties)  {
        // The navmesh's own save hook runs only when the editor GUI exists.
        if (EditorGui.singletonExists)
            navmesh.onSave();

        properties.setInt("Navmesh.id", navmesh.id.Value);
        properties.setFloat("Navmesh.cellSize", navmesh.cellSize);
        properties.setFloat("Navmesh.cellHeight", navmesh.cellHeight);

        // store cells
        MemoryStream mem = new MemoryStream();
        // Each collection goes into its own blob under its own key, through a fresh
        // BinaryFormatter with the same binder.
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Binder = new VersionDeserializationBinder();
        formatter.Serialize(mem, navmesh.cells);
        properties.setByteData("Navmesh.cells", mem.ToArray());

        // store cell tags
        mem = new MemoryStream();
        formatter = new BinaryFormatter();
        formatter.Binder = new VersionDeserializationBinder();
        formatter.Serialize(mem, navmesh.cellTags);
        properties.setByteData("Navmesh.cellTags", mem.ToArray());

        // store portals
        mem = new MemoryStream();
        formatter = new BinaryFormatter();
        formatter.Binder = new VersionDeserializationBinder();
        formatter.Serialize(mem, navmesh.portals);
        properties.setByteData("Navmesh.portals", mem.ToArray());

        // store occluders
        mem = new MemoryStream();
        formatter = new BinaryFormatter();
        formatter.Binder = new VersionDeserializationBinder();
        // Occluders come from the record list, which the connectors keep current, so scene edits
        // are captured without reading the objects.
        formatter.Serialize(mem, occluders);
        properties.setByteData("NavmeshBehaviour.occluders", mem.ToArray());

        // store the boundaries
        properties.setInt("Navmesh.minX", navmesh.minX);
        properties.setInt("Navmesh.minZ", navmesh.minZ);
        properties.setInt("Navmesh.maxX", navmesh.maxX);
        properties.setInt("Navmesh.maxZ", navmesh.maxZ);
    }

    /// <summary>
    /// Accepts either form of stored blob: a string entry is treated as Base64 and decoded, null or
    /// empty text gives null, and any other entry is returned as raw bytes.
    /// </summary>
    private void getBytesFromProperties(SavedataProperties properties, string key, out byte[] bytes) {
        bytes = null;

        if (properties.getType(key) == SavedataPropertyType.String) {
            string data = properties.getString(key);

            if (data.IsNullOrEmpty() == false) {
                bytes = System.Convert.FromBase64String(data);
            }
        }
        else {
            bytes = properties.getByteData(key);
        }
    }

    public void OnLoadScene(SavedataProperties properties)  {
        if (GameOptions.Self.debugFileSystem)
            Debug.Log("NAVMESHBEHAVIOUR -> OnLoadScene (start)");

        navmesh = GetComponentInChildren<Navmesh>();
        navmesh.id = (byte)properties.getInt("Navmesh.id", 0);

        // create navmesh
        float cellS = properties.getFloat("Navmesh.cellSize", 0);
        float cellH = properties.getFloat("Navmesh.cellHeight", 0);
        // A cell size of 0, which is also the default for a missing key, means no navmesh was
        // saved: the method returns before init, leaving the bounds and occluders as they were.
        if (cellS == 0) return;
        
        // The navmesh is initialised from the saved cell sizes and keeps a reference to the whole
        // property set.
        navmesh.init(cellS, cellH);
        navmesh.loadedSavedata = properties;

        // set the boundaries
        navmesh.minX = properties.getInt("Navmesh.minX", 0);
        navmesh.minZ = properties.getInt("Navmesh.minZ", 0);
        navmesh.maxX = properties.getInt("Navmesh.maxX", 0);
        navmesh.maxZ = properties.getInt("Navmesh.maxZ", 0);

        // extract tilemap data
        if (EditorGui.singletonExists)
            (navmesh as Tilemap3dNavmesh).DeserializeFromSavegame();

        // load occluders
        BinaryFormatter formatter = new BinaryFormatter();
        MemoryStream mem = null;
        byte[] data;

        // A missing or empty entry yields an empty list rather than keeping the previous one.
        getBytesFromProperties(properties, "NavmeshBehaviour.occluders", out data);
        if (data != null) {
            mem = new MemoryStream(data);
            formatter = new BinaryFormatter();
            formatter.Binder = new VersionDeserializationBinder();
            occluders = (List<NavmeshBehaviour.Occluder>)formatter.Deserialize(mem);
        }
        else {
            occluders = new List<Occluder>();
        }

        if (GameOptions.Self.debugFileSystem)
            Debug.Log("NAVMESHBEHAVIOUR -> OnLoadScene (end)");
    }


    public void hideMesh()  {
        // Passing true includes inactive children, which showMesh needs in order to find lines
        // that hideMesh switched off.
        var transforms = GetComponentsInChildren<Transform>(true);
        foreach (Transform t in transforms)  {
            if (t.name == "line")
                t.gameObject.SetActive(false);
        }
    }

    public void showMesh()  {
        var transforms = GetComponentsInChildren<Transform>(true);
        foreach (Transform t in transforms)  {
            if (t.name == "line")
                t.gameObject.SetActive(true);
        }
    }

    public void OnSceneLoaded()  {
        // The bake is timed under a fixed label; OnLoadComplete is skipped whenever a
        // LevelGeneratorBehaviour singleton exists.
        CodeTimer.Start("LOAD: Bake Navmesh");
        if (!LevelGeneratorBehaviour.singletonExits)
            navmesh.OnLoadComplete();
        CodeTimer.Stop("LOAD: Bake Navmesh");
    }
}

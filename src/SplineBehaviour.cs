/*
 * Lets the level editor shape a path: a click picks a node, and window buttons insert or delete
 * nodes around the selection. Three byte fields set the path colour, shown as a swatch, and a
 * resource selector attaches or removes a mesh prefab. Saving writes the mesh name, colour and
 * node local positions under indexed keys. Loading clears the path, recreates nodes from a prefab
 * under the Nodes child, then reattaches the mesh and reapplies the colour. The object registers
 * with the scene manager as a spline on start and deregisters on destroy.
 */
using BelnoTec;
using BelnoTec.Pathfind;
using BelnoTec.Utils;
using Rewired;
using System;
using UnityEngine;






/// <summary>
/// Spline functionality to place objects in the level editor.
/// </summary>
public class SplineBehaviour : MonoBehaviour {
	
	private Rect windowRect = new Rect(100,100,120,150);
	/// <summary>
	/// Alpha is set to 255 in Awake but forced to 50 on every window pass.
	/// </summary>
	private Color32 color;
	/// <summary>
	/// A 1x1 swatch texture, created on first use in applyColor.
	/// </summary>
	private Texture2D t;
	
	private GameObject selectedNode;
	private Gizmo gizmo;
    private PathScript path;

    private GameUnitConnector connector;

    /// <summary>
    /// Non-null while the mesh picker is open: it suppresses node picking, is drawn on each
    /// OnEditorGUI pass and is cleared by attachMesh.
    /// </summary>
    private GUIResourceSelector selector;

	// Use this for initialization
	public void Awake () {
		color = Color.white;
		color.a = 255;
        path = GetComponent<PathScript>();
	}

    public void Start()  {
        connector = GetComponent<GameUnitConnector>();
        SceneManager.Self.registerGameUnit(connector, "spline");
    }

    public void OnDestroy()  {
        if (SceneManager.Self != null)
            SceneManager.Self.deregisterGameUnit(connector, "spline");
    }

    /// <summary>
    /// Shows a position Gizmo on the selected node.
    /// </summary>
    public void showGizmo()  {
        gizmo = selectedNode.AddComponent<Gizmo>();
        gizmo.setType(GizmoMode.Position);
        gizmo.addGizmo();
    }

    /// <summary>
    /// Removes the gizmo, if it exists.
    /// </summary>
    public void removeGizmo()  {
        if (gizmo != null)  {
            gizmo.removeGizmo();
            DestroyImmediate(gizmo);
            gizmo = null;
        }
    }

    public void OnEditorGUI()  {
        windowRect = UnityEngine.GUI.Window(675, windowRect, window, "Spline");

        // Check to see if user is not selecting a new object
        Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        // The y flip turns bottom-origin mouse coordinates into top-origin GUI ones, so clicks
        // inside the window are not treated as scene picks.
        if   (Input.GetMouseButtonDown(0) && !windowRect.Contains(mouse))  {


        // While the mesh picker is open, clicks never change the node selection.
        if (selector == null)  {
        GameObject gizmoRayHit = EditorGui.Self.RaycastGizmo();
		// Check to see if user has selected gizmo Object
		if (gizmoRayHit == null) {
			// Cast a ray from the screen to select a spline node
			Ray ray = EditorCamera.SelfCam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000, 1<<GameOptions.splinesLayer)) {
                removeGizmo();
                // The collider hit belongs to a child of a node, so its parent becomes the
                // selected node.
                selectedNode = hit.collider.transform.parent.gameObject;
                showGizmo();
            }  else   {
                selectedNode = null;
                removeGizmo();
            }
            
        }
        }
        }
        

        if (selector != null)  {
            selector.OnGui();
        }
    }

    void window(int id)  {
        UnityEngine.GUI.DragWindow(new Rect(0, 0, 10000, 20));
        GUILayout.BeginVertical();

        if (GUILayout.Button("Attach mesh"))  {
            // attachMesh is the picker's callback; the picker opens level with this window, just
            // to its right.
            selector = new GUIResourceSelector("MeshSplineTiles/", attachMesh);
            selector.windowRect.y = windowRect.y;
            selector.windowRect.x = windowRect.x + windowRect.width;
        }


        // A fixed alpha of 50 makes both the swatch and the path colour semi-transparent.
        color.a = 50;
        GUILayout.BeginHorizontal();
        try {
        // One try covers all three fields: if red fails to parse, green and blue are not read this
        // pass, and byte.Parse rejects values outside 0 to 255, e.g. "300" leaves red unchanged.
        color.r = byte.Parse(GUILayout.TextField(color.r.ToString()));
        color.g = byte.Parse(GUILayout.TextField(color.g.ToString()));
        color.b = byte.Parse(GUILayout.TextField(color.b.ToString()));
        }  catch  {  }
        GUILayout.EndHorizontal();

        applyColor();

        // The swatch sits 25 pixels below the last layout element and is 50 pixels tall; the node
        // buttons go 5 pixels below it.
        Rect r = GUILayoutUtility.GetLastRect();
        r.y += 25;
        r.height = 50;
        UnityEngine.GUI.DrawTexture(r, t);

        r.y += r.height + 5;

        // check when a node gizmo is selected
        if (selectedNode != null)  {

            // Insert a node before the selected node
            if (GUI.Button(new Rect(5, r.y, 20, 20), "<"))  {
                removeGizmo();
                // The selection moves to the node the path inserts, and the gizmo follows it.
                selectedNode = path.addBefore(selectedNode.transform);
                showGizmo();
            }

            // Insert a node after the selected node
            if (GUI.Button(new Rect(30, r.y, 20, 20), ">"))  {
                removeGizmo();
                selectedNode = path.addAfter(selectedNode.transform);
                showGizmo();
            }

            // Remove the selected node
            if (GUI.Button(new Rect(55, r.y, 20, 20), "X"))  {
                // A gizmo is present here because selecting a node always calls showGizmo.
                gizmo.removeGizmo();
                DestroyImmediate(gizmo);
                path.removeNode(selectedNode.transform);
                selectedNode = null;
            }
        }

        
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Applies the selected color to a texture and applies it to the spline editor.
    /// </summary>
    private void applyColor()  {
        if (t == null)
            t = new Texture2D(1, 1);
        t.SetPixel(0, 0, color);
        t.Apply();

        // The colour is pushed to PathScript on every call, so each window pass keeps the path
        // colour current.
        GetComponent<PathScript>().pathColor = color;
    }

    /// <summary>
    /// Attaches a mesh to the spline.
    /// </summary>
    /// <param name="prefab">Prefab name.</param>
    private void attachMesh(string prefab)  {
        // Any existing PathMesh is removed first; a non-empty name adds a fresh one flagged for
        // refresh, and an empty name also strips the renderer and filter.
        PathMesh m = gameObject.GetComponent<PathMesh>();
        if (m != null)
            DestroyImmediate(m);

        if (prefab != string.Empty)  {
            m = gameObject.AddComponent<PathMesh>();
            m.refresh = true;
            m.prefabName = prefab;
        }  else   {
            MeshRenderer rend = gameObject.GetComponent<MeshRenderer>();
            if (rend != null)  Destroy(rend);
            MeshFilter filter = gameObject.GetComponent<MeshFilter>();
            if (filter != null) Destroy(filter);
        }

        // Clearing the selector closes the picker and re-enables node picking.
        this.selector = null;

    }


    /// <summary>
    /// Save parameters to an archive (used in level editor).
    /// </summary>
    /// <param name="properties">Archive to store data.</param>
    public void OnSaveScene(SavedataProperties properties)  {
        // The mesh name is written only when a PathMesh is attached.
        PathMesh mesh = GetComponent<PathMesh>();
        if (mesh != null)
            properties.setString("SplineMesh.name", mesh.prefabName);


        properties.setInt("SplineColor.r", color.r);
        properties.setInt("SplineColor.g", color.g);
        properties.setInt("SplineColor.b", color.b);

        // The count comes first, then one key per node: with 3 nodes the keys are SplineNode0,
        // SplineNode1 and SplineNode2, holding local positions.
        properties.setInt("SplineNodesNumber", path.path.Count);
        int i = 0;
        foreach(Transform t in path.path)  {
            properties.setVector3("SplineNode" + i, t.localPosition);
            i++;
        }
    }

    /// <summary>
    /// Load parameters from an archive (used in level editor).
    /// </summary>
    /// <param name="properties">Archive to load data from.</param>
    public void OnLoadScene(SavedataProperties properties)  {

        // clear spline
        while (path.path.Count>0)  {
            // Always removes the first node; the loop ends only because removeNode takes the node
            // out of path.path.
            path.removeNode(path.path[0]);
        }

        // load colors
        color.r = (byte)properties.getInt("SplineColor.r", 0);
        color.g = (byte)properties.getInt("SplineColor.g", 0);
        color.b = (byte)properties.getInt("SplineColor.b", 0);

        // load nodes
         int i, n = properties.getInt("SplineNodesNumber", 0);
         Debug.Log(n);
         for (i=0; i<n; i++)  {
            Vector3 pos = properties.getVector3("SplineNode" + i);
            GameObject node = Instantiate(Resources.Load("Objects/SplineNode")) as GameObject;
            // Parenting comes before the position is set, so the saved local positions are
            // reproduced relative to the Nodes child.
            node.transform.parent = transform.Find("Nodes");
            node.transform.localPosition = pos;
            // Nodes are appended in saved order directly to path.path, rebuilding the path's
            // original sequence.
            path.path.Add(node.transform);
         }


         // load mesh
         string s = properties.getString("SplineMesh.name");
         if (s != string.Empty)  {
            attachMesh(s);
         }

         // Applying the colour last makes the loaded colour reach PathScript and the swatch at
         // once.
         applyColor();
    }
}

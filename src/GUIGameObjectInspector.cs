/*
 * Shows a draggable window for one selected GameObject with editable local position and rotation
 * fields. When the object has a GameUnitConnector, the window also shows its unit's logic ID and
 * label, plus a button that selects its prefab or unit in the object selector. Field values are
 * read from the transform on each GUI pass and written back only when they change. Editing the ID
 * opens a modal window whose Ok applies only an ID that is non-empty and not used by another unit.
 */
using UnityEngine;
using System;

public class GUIGameObjectInspector {

    GameObject target = null;
    GameUnitConnector targetConnector = null;

    public Rect windowRect;
    public Rect inputWindowRect;
    public bool inputWindow = false;

    int width = 250;
    int height = 200;

    string mouseOver = null;

    string newIdValue = String.Empty;

    public GUIGameObjectInspector(GameObject _target) {
        target = _target;
        // The connector is looked up once here, so adding or removing one later is not seen by
        // this inspector.
        targetConnector = _target.GetComponent<GameUnitConnector>();

        if(windowRect.width == 0f) {
            // Placed 260 pixels in from the right edge; e.g. a 1920-pixel camera gives x = 1920 -
            // 250 - 260 = 1410.
            windowRect = new Rect(EditorCamera.SelfCam.pixelWidth - width - 260, 35, width, height);
        }

        // The 200-wide ID window is centred horizontally: 1920 / 2 - 100 = 860.
        inputWindowRect = new Rect(EditorCamera.SelfCam.pixelWidth / 2f - 100f, 100, 200, 75);
    }

    public string MouseHover() {
        return mouseOver;
    }

    public void OnGui() {
        windowRect = GUI.Window(
            0,
            windowRect,
            new GUI.WindowFunction(DoWindow),
            new GUIContent("Selected object", "Object"));

        if (inputWindow) {
            // Modal, so other windows ignore input while the ID is being edited.
            inputWindowRect = GUI.ModalWindow(3922, inputWindowRect, new GUI.WindowFunction(DoInputWindow),
                new GUIContent("New ID" , string.Empty));
        }
    }

    void DoWindow(int windowID) {
        string tmpValue = string.Empty;

        #region GENERAL INFORMATION

        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUILayout.Label("Position");

        GUILayout.BeginHorizontal();
        // Each axis starts at its current value, so a field that fails to parse (e.g. while typing
        // "-") keeps it.
        Vector3 pos = target.transform.localPosition;
        GUILayout.Label("X", GUILayout.Width(10));
        tmpValue = GUILayout.TextField(target.transform.localPosition.x.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture), GUILayout.Width(60));
        
        try {
            pos.x = float.Parse(tmpValue, System.Globalization.CultureInfo.InvariantCulture);
        } catch { }

        GUILayout.Label("Y", GUILayout.Width(10));
        tmpValue = GUILayout.TextField(target.transform.localPosition.y.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture), GUILayout.Width(60));
        
        try {
            pos.y = float.Parse(tmpValue, System.Globalization.CultureInfo.InvariantCulture);
        } catch { }


        GUILayout.Label("Z", GUILayout.Width(10));
        tmpValue = GUILayout.TextField(target.transform.localPosition.z.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture), GUILayout.Width(60));
        try {
            pos.z = float.Parse(tmpValue, System.Globalization.CultureInfo.InvariantCulture);
        } catch { }
        
        // Writing back only on change leaves the transform untouched when the fields were merely
        // redrawn.
        if (target.transform.localPosition != pos) {
            target.transform.localPosition = pos;
        }

        GUILayout.EndHorizontal();
        GUILayout.Label("Rotation");

        GUILayout.BeginHorizontal();

        // Rotation is shown as Euler angles read back from the quaternion, so a typed value may
        // reappear in an equivalent form, e.g. -90 as 270.
        Vector3 rot = target.transform.localRotation.eulerAngles;
        GUILayout.Label("X", GUILayout.Width(10));
        tmpValue = GUILayout.TextField(target.transform.localRotation.eulerAngles.x.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture), GUILayout.Width(60));
        try {
            rot.x = float.Parse(tmpValue, System.Globalization.CultureInfo.InvariantCulture);
        } catch { }

        GUILayout.Label("Y", GUILayout.Width(10));
        tmpValue = GUILayout.TextField(target.transform.localRotation.eulerAngles.y.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture), GUILayout.Width(60));
        try {
            rot.y = float.Parse(tmpValue, System.Globalization.CultureInfo.InvariantCulture);
        } catch { }

        GUILayout.Label("Z", GUILayout.Width(10));
        tmpValue = GUILayout.TextField(target.transform.localRotation.eulerAngles.z.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture), GUILayout.Width(60));
        try {
            rot.z = float.Parse(tmpValue, System.Globalization.CultureInfo.InvariantCulture);
        } catch { }
        
        if (target.transform.localRotation != Quaternion.Euler(rot)) {
            target.transform.localRotation = Quaternion.Euler(rot);
        }

        GUILayout.EndHorizontal();
		#endregion

        #region HAS A RPGUNIT COMPONENT
        if (targetConnector != null)
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Object ID:");
            
            #region HAS A VARIABLE OBJECTID
            // The ID is editable only when the connector has no logic graph; otherwise it is shown
            // as plain text.
            if (targetConnector.logicGraph == null)
            {
                if (GUILayout.Button(targetConnector.gameUnit.gameUnitLogicID))
                {
                    inputWindow = true;
                    newIdValue = targetConnector.gameUnit.gameUnitLogicID;
                }
            }
            else
            {
                GUILayout.Label(targetConnector.gameUnit.gameUnitLogicID);
            }
            #endregion

            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Label: ", GUILayout.Width(100));
            
            #region HAS A VARIABLE LABELID
            string lbl = EditorGui.Self.getGameUnitLabel(targetConnector.gameUnit);
            // A missing label is shown as empty; setGameUnitLabel runs only when the typed text
            // differs.
            if (lbl == null)
                lbl = string.Empty;

            string tmp = GUILayout.TextField(lbl);
            if(lbl != tmp)
                EditorGui.Self.setGameUnitLabel(targetConnector.gameUnit,tmp);
            #endregion

            GUILayout.EndHorizontal();
        }
        # endregion

        #region SELECT PREFAB
        if (GUILayout.Button("SELECT PREFAB")) {
			SceneObject sceneObject = target.GetComponent<SceneObject> ();
			// Without a SceneObject the window function returns early, which skips the tooltip and
			// hover update for that pass.
			if(sceneObject == null)
				return;

            // The two type tests choose the selector call: the unit path passes the unit's name,
            // the prefab path the component's object name.
            if (sceneObject is GameUnitConnector) {
                EditorGui.Self.gameObjectSelector.SelectGameUnit(((GameUnitConnector)sceneObject).gameUnit.gameUnitName);
			}

            if (sceneObject is GamePrefab) {
                EditorGui.Self.gameObjectSelector.SelectGamePrefab(((GamePrefab)sceneObject).name);
			}

		}
        #endregion
        
        if (Event.current.type == EventType.Repaint) mouseOver = GUI.tooltip;

        Vector2 vec = new Vector2(
                Input.mousePosition.x,
                Screen.height - Input.mousePosition.y);

        if (windowRect.Contains(vec)) {
            // The tooltip is read on repaint and replaced by a fixed marker when the flipped mouse
            // position lies inside the main window.
            mouseOver = "statsInspector";
        }
    }

    private void DoInputWindow(int windowId) {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUILayout.BeginVertical();

        newIdValue = GUILayout.TextField(newIdValue);

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Cancel")) {
            inputWindow = false;
        }

        // The ID is looked up on every pass so validity follows the text as it is typed.
        GameUnit tmpR = SceneManager.Self.getRpgUnit(newIdValue);

        bool invalid = false;
        // The ID is invalid when empty or already owned by a different unit; the target's own
        // current ID counts as valid. The red tint also colours the Ok button.
        if (newIdValue == String.Empty || (tmpR != null && tmpR != targetConnector.gameUnit)) {
            GUI.color = Color.red;
            invalid = true;
        }

        // The button is drawn before the check, so it always appears but does nothing while the ID
        // is invalid.
        if (GUILayout.Button("Ok") && !invalid) {
            targetConnector.gameUnit.gameUnitLogicID = newIdValue;
            inputWindow = false;
        }

        GUI.color = Color.white;

        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
    }
}

/*
 * Lets the editor choose one GUI prefab from the MonitorGuis resources to place under guiRoot, and
 * stores that choice by name in scene save data.
 */
using System;
using UnityEngine;

public class monitorBehaviour : MonoBehaviour
{
    /// <summary>
    /// Static, so the resource list is loaded once by the first instance and shared by all later
    /// ones.
    /// </summary>
    static UnityEngine.Object[] guiBlueprints = null;
    public Transform guiRoot;

    string monitorGui;
    GameObject guiPrefab;

    Rect windowRect = new Rect(100, 100, 200, 300);

    Vector2 scrollPos = Vector2.zero;

    void Start()
    {
        if (guiBlueprints == null)
        {
            guiBlueprints = Resources.LoadAll("MonitorGuis/", typeof(GameObject));
        }
    }

    public void OnEditorGUI()
    {
        windowRect = GUI.Window(675, windowRect, window, "Spline");
    }

    private void window(int id)
    {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        scrollPos =  GUILayout.BeginScrollView(scrollPos);

        foreach (UnityEngine.Object go in guiBlueprints)
        {
            if (GUILayout.Button(go.name))
            {
                setGui(go);
            }
        }

        GUILayout.EndScrollView();
    }

    private void setGui(UnityEngine.Object gui)
    {
        monitorGui = gui.name;
        // Destroys the previous GUI instance before adding a new one, so only one stays under
        // guiRoot.
        if (guiPrefab != null)
        {
            UnityEngine.Object.Destroy(guiPrefab);
        }

        guiPrefab = NGUITools.AddChild(guiRoot.gameObject, (GameObject)gui);
    }

    public void OnSaveScene(SavedataProperties properties)
    {
        properties.setString("Monitor.gui", monitorGui);
    }

    public void OnLoadScene(SavedataProperties properties)
    {
        monitorGui = properties.getString("Monitor.gui", null);

        // A missing or empty saved name leaves the monitor without a GUI.
        if (monitorGui != null && monitorGui != string.Empty)
        {
            setGui(Resources.Load("MonitorGuis/" + monitorGui));
        }
    }
}

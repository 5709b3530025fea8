/*
 * Editor trigger area whose child objects are alternative primitive shapes, with exactly one
 * active at a time. An editor window lets the user pick the shape and type the scale and RGB
 * color, with alpha fixed at 150. The shape, color and scale are written to scene save data and
 * read back from it. A sphere is kept uniformly scaled from its x value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AreaBehaviour : MonoBehaviour
{
    Rect windowRect = new Rect(100,100,250,450);

    List<Transform> primitives = new List<Transform>();
    List<string> primitiveNames = new List<string>();

    Color32 color;
    private Texture2D t;
    Transform currentPrimitive;
    int currentI;

    public void Awake()
    {
        color = Color.blue;
        // Alpha 150 of 255 keeps the area see-through; the window forces this value again on every
        // pass.
        color.a = 150;
        foreach (Transform child in transform)
        {
            primitives.Add(child);
            primitiveNames.Add(child.name);

            // Reading material gives the renderer its own copy; assigning it back as
            // sharedMaterial means later color changes affect only this child.
            child.GetComponent<Renderer>().sharedMaterial = child.GetComponent<Renderer>().material;
        }

        // Starts with the first child shape, so at least one child must exist.
        selectPrimitive(primitiveNames[0]);
    }

    public void Start()
    {
        GameUnitConnector gsl = GetComponent<GameUnitConnector>();

        SceneManager.Self.registerGameUnit(gsl, "SpawnArea");
    }

    public void Update()
    {
        if(currentPrimitive.name == "Sphere")
        {
            // A sphere copies x into y and z whenever they differ, so a scale of (2, 3, 1) becomes
            // (2, 2, 2).
            if(transform.localScale.x != transform.localScale.y || transform.localScale.x != transform.localScale.z || transform.localScale.y != transform.localScale.z)
            {
                transform.localScale = Vector3.one * transform.localScale.x;
            }
        }
    }

    private void selectPrimitive(string name)
    {
        // An empty name leaves the selection as it is. A null name matches no child, so every
        // primitive is deactivated while currentPrimitive keeps its previous value.
        if (name == string.Empty) { return; }

        int index = 0;
        foreach (Transform child in primitives)
        {
            if (child.name == name)
            {
                child.gameObject.SetActive(true);
                currentPrimitive = child;
                currentI = index;
            }
            else
            {
                child.gameObject.SetActive(false);
            }
            index++;
        }
        // Recolors the newly active primitive, since each child has its own material.
        applyColor();
    }

    public void OnEditorGUI()
    {
        // Grows the window by 30 pixels per shape; with 3 shapes the height is 170 + 90 = 260.
        windowRect.height = 170 + (primitives.Count * 30);
        windowRect = GUI.Window(674, windowRect, window, "Trigger");
    }

    private void window(int id)
    {
        GUI.DragWindow(new Rect(0, 0, 10000, 20));

        GUILayout.BeginVertical();
        // One-column list of shape names; the returned index is the clicked row, or the current
        // one if nothing was clicked.
        int i = GUILayout.SelectionGrid(currentI, primitiveNames.ToArray(), 1);
        if (i != currentI)
        {
            selectPrimitive(primitiveNames[i]);
        }

        GUILayout.Label("Scale");

        GUILayout.BeginHorizontal();

        Vector3 scale = transform.localScale;
        GUILayout.Label("X", GUILayout.Width(10));
        // Text is shown and parsed with the invariant culture so the decimal point does not depend
        // on locale. Text that fails to parse leaves the previous value in place.
        string vString = GUILayout.TextField(transform.localScale.x.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture), GUILayout.Width(60));
        try { scale.x = float.Parse(vString, System.Globalization.CultureInfo.InvariantCulture); }
        catch { }

        // A sphere shows only the X field and copies it to y and z.
        if (currentPrimitive.name == "Sphere")
        {
            scale.y = scale.x;
            scale.z = scale.x;
        }
        else
        {
            GUILayout.Label("Y", GUILayout.Width(10));
            vString = GUILayout.TextField(transform.localScale.y.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture), GUILayout.Width(60));
            try { scale.y = float.Parse(vString, System.Globalization.CultureInfo.InvariantCulture); }
            catch { }

            GUILayout.Label("Z", GUILayout.Width(10));
            vString = GUILayout.TextField(transform.localScale.z.ToString("0.00##", System.Globalization.CultureInfo.InvariantCulture), GUILayout.Width(60));
            try { scale.z = float.Parse(vString, System.Globalization.CultureInfo.InvariantCulture); }
            catch { }
        }
        // Applied on every window pass, even when nothing was edited.
        applyScale(scale);    
        
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();



        GUILayout.Label("Color");
        color.a = 150;
        GUILayout.BeginHorizontal();
        try
        {
            // byte.Parse throws on text that is not a whole number from 0 to 255, which leaves
            // that channel and any after it unchanged for this pass.
            color.r = byte.Parse(GUILayout.TextField(color.r.ToString()));
            color.g = byte.Parse(GUILayout.TextField(color.g.ToString()));
            color.b = byte.Parse(GUILayout.TextField(color.b.ToString()));
        }
        catch
        {
        }
        GUILayout.EndHorizontal();
        applyColor();

        // Places the color preview just below the last laid-out control.
        Rect r = GUILayoutUtility.GetLastRect();

        r.y += 25.0f;
        r.height = 50;

        GUI.DrawTexture(r, t);        
    }

    /// <summary>
    /// Creates the 1x1 preview texture on first use, then paints it and the active primitive's
    /// material with the current color.
    /// </summary>
    private void applyColor()
    {
        if (t == null) 
        { 
            t = new Texture2D(1,1);
        }
        t.SetPixel(0, 0, color);
        t.Apply();

        currentPrimitive.GetComponent<Renderer>().material.color = color;
    }

    private void applyScale(Vector3 scale)
    {
        transform.localScale = scale;
    }

    public void OnSaveScene(SavedataProperties properties)
    {
        // Saves the shape by name, so it is looked up again by name on load.
        properties.setString("AreaPrimitive.name", primitiveNames[currentI]);

        properties.setInt("AreaColor.r", color.r);
        properties.setInt("AreaColor.g", color.g);
        properties.setInt("AreaColor.b", color.b);

        properties.setFloat("AreaSize.x", transform.localScale.x);
        properties.setFloat("AreaSize.y", transform.localScale.y);
        properties.setFloat("AreaSize.z", transform.localScale.z);
    }

    public void OnLoadScene(SavedataProperties properties)
    {
        // Selects the shape before applying the color so the saved color reaches the newly active
        // primitive's material. Missing color and size keys default to 0.
        selectPrimitive(properties.getString("AreaPrimitive.name", null));
        
        color.r = (byte)properties.getInt("AreaColor.r", 0);
        color.g = (byte)properties.getInt("AreaColor.g", 0);
        color.b = (byte)properties.getInt("AreaColor.b", 0);

        applyColor();

        Vector3 scale = new Vector3();
        scale.x = properties.getFloat("AreaSize.x", 0);
        scale.y = properties.getFloat("AreaSize.y", 0);
        scale.z = properties.getFloat("AreaSize.z", 0);

        applyScale(scale);

    }

}

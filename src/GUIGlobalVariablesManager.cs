/*
 * Draws a draggable window for browsing and editing the global variables held by
 * GlobalVariablesManager.Self, grouped by name. The left list picks a group, and the right list
 * shows that group's variables, filtered by name and each drawn through
 * LEGUIHelper.drawPropertyList. selectedGroup and selectedVariable are the shared state:
 * name-selector callbacks and row buttons set them, and delete buttons clear them. The second
 * constructor turns on selection mode, which hides the delete buttons and adds Ok/Cancel; Ok
 * passes the chosen pair to the callback, and either button closes the window for good.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIGlobalVariablesManager
{
    /// <summary>
    /// Holds the tooltip from the last repaint, or "globalVariablesInspector" while the cursor is
    /// over the window; MouseHover returns it.
    /// </summary>
    string mouseOver;
    public Rect windowRect;
	/// <summary>
	/// These are read from Screen once, when the instance is created, so a later resolution change
	/// does not resize the window.
	/// </summary>
	int width = Screen.width - 20;
	int height = Screen.height - 80;
	Vector2 scrollPos = Vector2.zero;
	Vector2 scrollPos2 = Vector2.zero;
	string selectedGroup = string.Empty;
	string selectedVariable = string.Empty;
	bool opened = true;
    string filter = string.Empty;

    private bool selectionMode;
    public delegate void OnSelection(string group, string name);
    private OnSelection callback;
	public GUIGlobalVariablesManager()
	{
		if (windowRect.width == 0)
        {
			windowRect = new Rect (10, 70, width, height);
		}
	}
    /// <summary>
    /// Opens in selection mode with the given group and variable already chosen, in a window 380
    /// pixels narrower than the default one.
    /// </summary>
    public GUIGlobalVariablesManager(string selectedGroup,string selectedVariable,OnSelection callback)
    {
        if (windowRect.width == 0)
        {
            windowRect = new Rect(80, 40, width -60 - 320, height);
        }
        
        this.selectedGroup = selectedGroup;
        this.selectedVariable = selectedVariable;
        selectionMode = true;
        this.callback = callback;
    }
    public string MouseHover()
    {
        return mouseOver;            
    }
	public void OnGui()
	{
		// After Ok or Cancel in selection mode, this instance draws nothing again.
		if(!opened)return;
        if(!selectionMode)LEGUIHelper.updateGUI();
		// GUI.Window returns the rect after any dragging, and assigning it back keeps the window's
		// position across frames.
		windowRect = GUI.Window(0,windowRect,DoWindow,new GUIContent("Global variables", string.Empty));
	}	
	void DoWindow(int windowID)
	{
		// Only the top 20-pixel strip acts as a drag handle; the large width covers any window
		// width.
		GUI.DragWindow (new Rect(0,0, 10000,20));
		GUIStyle style = new GUIStyle(GUI.skin.label);
		style.border = GUI.skin.button.border;
		style.padding = GUI.skin.button.padding;
		GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
		buttonStyle.wordWrap = true;
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("new group",GUILayout.Width(100)))
		{
			// The lambda runs later, when the name selector is confirmed, so the new group gets
			// selected only at that point.
			LEGUIHelper.openNameSelector("New group",(name,param) =>
			{
				GlobalVariablesManager.Self.addGroup(name);
				selectedGroup = name;
				
			}, null, null);
		}
		if(selectedGroup != string.Empty &&
			GUILayout.Button("new var",GUILayout.Width(100)))
		{
			LEGUIHelper.openNameSelector("New var",(name,param) =>
			{
				// Calling getProperty with the new name is the only step taken to add the
				// variable, and its return value is discarded.
				GlobalVariablesManager.Self.getProperty(selectedGroup,name);
				selectedVariable = name;
		
			}, null, null);
		}
		GUILayout.Space(50);
		if(selectedGroup != string.Empty)
		{
			if(!selectionMode && GUILayout.Button("delete group",GUILayout.Width(100)))
			{
				if(selectedGroup!= string.Empty)
				{
					GlobalVariablesManager.Self.deleteGroup(selectedGroup);
				}
				selectedGroup = string.Empty;
			}
			if(selectedVariable != string.Empty && !selectionMode &&
				GUILayout.Button("delete var",GUILayout.Width(100)))
			{
				if(selectedVariable!= string.Empty)
				{
					GlobalVariablesManager.Self.deleteProperty(selectedGroup,selectedVariable);
				}
				selectedVariable = string.Empty;
			}
		}
		GUILayout.Space(50);
		if(GUILayout.Button("save",GUILayout.Width(50)))
		{
            EvilFileBrowser.Open(Application.streamingAssetsPath, EvilFileBrowserMode.newFile, (path) =>
            {
                GlobalVariablesManager.Self.save(path);
			},".gvars");

		}
		if(GUILayout.Button("load",GUILayout.Width(50)))
		{
            EvilFileBrowser.Open(Application.streamingAssetsPath, EvilFileBrowserMode.openFile, (path) =>
            {
                GlobalVariablesManager.Self.load(path);
			}, ".gvars");
		}
		GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Filter", GUILayout.Width(50));
        filter = GUILayout.TextField(filter, GUILayout.Width(100));
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        scrollPos = GUILayout.BeginScrollView(scrollPos,GUILayout.Width(200));
		foreach(string group in GlobalVariablesManager.Self.getGroups())
		{
			GUILayout.BeginHorizontal();
			Rect rect = GUILayoutUtility.GetRect(new GUIContent(group,group),style,GUILayout.Width(190));
			if(selectedGroup == group)GUI.color = Color.green;
			if(GUI.Button(rect,group,buttonStyle))
			{
				// Picking a different group clears the variable selection so that no name from the
				// old group is kept, while clicking the current group keeps it.
				if(selectedGroup != group)selectedVariable = string.Empty;
				selectedGroup = group;
			}
            GUI.color = Color.white;
            GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();

        scrollPos2 = GUILayout.BeginScrollView(scrollPos2);
        GUILayout.BeginVertical();
        foreach (string name in GlobalVariablesManager.Self.getVariables(selectedGroup))
        {
            // The filter is a case-insensitive substring match, so "hp" matches "PlayerHP"; an
            // empty filter shows every variable.
            if(filter != string.Empty && !name.ToLower().Contains(filter.ToLower()))continue;

            LEBProperty p = GlobalVariablesManager.Self.getProperty(selectedGroup,name);
            // One reused single-item list lets drawPropertyList draw one property per row, with
            // its own selector button beside it.
            tmp.Clear();
            tmp.Add(p);
            GUILayout.BeginHorizontal();
            if (selectedVariable == name) GUI.color = Color.green;
            if(GUILayout.Button("->", GUILayout.Width(30)))
            {
                selectedVariable = name;
            }
            GUI.color = Color.white;
            LEGUIHelper.drawPropertyList(tmp, null, null, false, null);
            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();
        GUILayout.EndScrollView();
        GUILayout.EndHorizontal();

        
		if(selectionMode)
		{
			GUILayout.BeginHorizontal ();
			// Ok stays disabled until both a group and a variable are chosen; GUI.enabled is
			// restored first so Cancel always works.
			if(selectedGroup == string.Empty || selectedVariable == string.Empty)
			{
				GUI.enabled = false;
			}
			if(GUILayout.Button("Ok", GUILayout.Width(70)))
			{
                callback(selectedGroup, selectedVariable);
				opened = false;
			}
			GUI.enabled = true;
			if(GUILayout.Button("Cancel", GUILayout.Width (70)))
			{
				opened = false;
			}
			GUILayout.EndHorizontal();
		}

        // GUI.tooltip is only reliable during the repaint event.
        if (Event.current.type == EventType.Repaint)
        {
            mouseOver = GUI.tooltip;
        }
        // Input.mousePosition counts y from the bottom and GUI rects count it from the top, so y
        // is flipped: at a screen height of 1080, mouse y 1000 becomes 80.
        Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        if (windowRect.Contains(point))
        {
            mouseOver = "globalVariablesInspector";
        }
	}
    List<LEBProperty> tmp = new List<LEBProperty>();
}

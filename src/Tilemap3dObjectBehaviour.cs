/*
 * Tags a placed level-editor object with the tile map it belongs to and registers it with
 * TileMap3dManager on Start. As a marker it draws the manager's editor window and keeps the window
 * rects in info.windows. The map name is saved and loaded under "TileMap3dObject.map".
 */
using System;
using UnityEngine;

public class Tilemap3dObjectBehaviour : MonoBehaviour
{
	[HideInInspector]
	public string map;

	private Rect windowRect;

	private bool isMarker;

	private void Start()
	{
		Vector3 position = transform.position;
		transform.position = position;
		TileMap3dManager.Self.RegisterObject(this);	
	}

	private void OnMarkerGUI(EditorGui.MarkerGuiInfo info)
	{
		LEGUIHelper.updateGUI();
		GUI.Window(11023, windowRect, DoWindow, string.Empty);
		// Slot 0 always holds the main window and slot 1 the name selector; both are updated in
		// place on later frames.
		if (info.windows.Count < 1)
		{
			info.windows.Add(windowRect);
		}
		else
		{
			info.windows[0] = windowRect;
		}
		if (LEGUIHelper.nameSelectorOpened)
		{
			if (info.windows.Count < 2)
			{
				info.windows.Add(LEGUIHelper.nameSelectorRect);
			}
			else
			{
				info.windows[1] = LEGUIHelper.nameSelectorRect;
			}
		}
	}

	private void OnMarkerPlace(GameObject placed)
	{
		Tilemap3dObjectBehaviour component = placed.GetComponent<Tilemap3dObjectBehaviour>();
		// The placed copy takes the manager's current map, not this marker's value.
		component.map = TileMap3dManager.Self.currentMap;
	}

	private void OnMarker()
	{
		isMarker = true;
		windowRect = new Rect(Screen.width - 440 - 260, 40f, 440f, 480f);
	}

	public void OnSaveScene(SavedataProperties properties)
	{
		properties.setString("TileMap3dObject.map", map);
	}

	public void OnLoadScene(SavedataProperties properties)
	{
		try
		{
			// Any exception while reading leaves map unchanged.
			map = properties.getString("TileMap3dObject.map", null);
		}
		catch
		{
		}
	}

	private void DoWindow(int id)
	{
		TileMap3dManager.Self.DrawEditorGui();
	}
}

/*
 * Floating editor window that lists each tile type found in the current tile selection and lets
 * the user toggle types on or off. On confirmation it asks the tile map manager to delete tiles of
 * the chosen types from the selection, either on every layer or only at the editor grid's current
 * height. Closing with Cancel keeps the chosen types for the next opening.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeleteTilesWindow :EditorGui.EditorExtension
{
	public bool isOpen;
	bool allLayers;

	Rect windowRect = new Rect(0,0,200, 400);
	Vector2 scrollPos = Vector2.zero;

	HashSet<string> selectedTypes = new HashSet<string>();

	public DeleteTilesWindow()
	{
		// Centres horizontally using the screen width at construction time; later screen resizes
		// do not move it.
		windowRect.x = Screen.width / 2f - windowRect.width / 2;
		windowRect.y = 100;
	}

	public void OnMouseDown()
	{}

	public Rect[] GetWindowRects()
	{
		// A closed window reports null rather than an empty array.
		if (!isOpen)
			return null;
		return new[]{windowRect};
	}

	public void onGui()
	{
		if (!isOpen)
			return;
		windowRect = GUI.Window(88205, windowRect, onWindow, "Tiles");
	}

	void onWindow(int id)
	{
		// Only a 15-pixel strip along the top drags the window.
		GUI.DragWindow(new Rect(0,0,10000, 15));
		GUILayout.BeginVertical();
		// Rebuilt on every GUI event from the live selection, so the list follows selection
		// changes; a type chosen earlier stays in selectedTypes even if it no longer appears here.
		HashSet<string> allTypes = new HashSet<string>();
		foreach (var coord in TileMap3dManager.Self.selectedTiles)
		{
			var tiles = TileMap3dManager.Self.GetTiles(coord.x, coord.y, null);

			if (tiles == null)
				continue;
			foreach (var tile in tiles)
			{
				if (!allTypes.Contains(tile.type))
					allTypes.Add(tile.type);
			}
		}

		GUILayout.Label("Select types:");


		scrollPos = GUILayout.BeginScrollView(scrollPos);
		foreach (var type in allTypes)
		{
			var txt = type;
			// Tiles with an empty type get a visible label instead of a blank button.
			if (type == string.Empty)
				txt = "none";
			GUILayout.BeginHorizontal();
			GUILayout.Space(20);

			if (selectedTypes.Contains(type))
				GUI.color = Color.green;
			if (GUILayout.Button(txt))
			{
				if (!selectedTypes.Contains(type))
					selectedTypes.Add(type);
				else
					selectedTypes.Remove(type);
			}
			// Reset after each row so the green tint marks only chosen types.
			GUI.color = Color.white;
			GUILayout.EndHorizontal();
		}

		GUILayout.EndScrollView();
		allLayers = GUILayout.Toggle(allLayers, "All layers");

		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("DELETE TILES"))
		{
			isOpen = false;
			var list = new string[selectedTypes.Count];
			selectedTypes.CopyTo(list);
			// Null is passed when All layers is ticked; otherwise the editor grid's y position,
			// cast to short.
			if (allLayers)
				TileMap3dManager.Self.DeleteFromSelection(list, null);
			else
				TileMap3dManager.Self.DeleteFromSelection(list, (short)EditorGui.Self.editorGrid.position.y);
			// Both choices reset after a delete so the next opening starts empty.
			allLayers = false;
			selectedTypes.Clear();
		}

		if (GUILayout.Button("Cancel"))
		{
			isOpen = false;
		}
		GUILayout.EndHorizontal();


		GUILayout.EndVertical();
	}

	public string GetToolbarName() {
		return null;
	}

	public void ToggleWindow()
	{}
}

/*
 * Keeps a list of string tags on an interest point and registers the point with the RoomBehaviour
 * under its root scene prefab when the scene loads. Tags are saved as one comma-joined string and
 * rebuilt on load. While the editor GUI exists they are shown in a child TextMesh, and an IMGUI
 * window lets them be added and removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InterestPointBehaviour : MonoBehaviour
{
	private Texture2D blankTexture;

	private int tagType;

	private Rect windowRect = new Rect(100f, 100f, 400f, 600f);

	private Vector2 scrollPos = Vector2.zero;

	private string filter = string.Empty;

	[HideInInspector]
	public List<string> tags = new List<string>();

	/// <summary>
	/// Each tag is followed by a comma, so ["a","b"] gives "a,b,", and an empty list gives an empty
	/// string.
	/// </summary>
	public string getTagsString()
	{
		string text = string.Empty;
		foreach (string text2 in this.tags)
		{
			text = text + text2 + ",";
		}
		return text;
	}

	private void Start()
	{
		this.refresh();
	}

	private void OnSceneLoaded()
	{
		if (SceneManager.Self != null)
		{
			ScenePrefab scenePrefab = SceneManager.Self.GetRootScenePrefab(base.transform);
			if (scenePrefab != null)
			{
				RoomBehaviour roomBehaviour = scenePrefab.GetComponentInChildren<RoomBehaviour>();
				if (roomBehaviour != null)
				{
					roomBehaviour.registerInterestPoint(this);
				}
			}
		}
	}

	public void OnSaveScene(SavedataProperties properties)
	{
		string text = this.getTagsString();
		properties.setString("InterestPoint.tags", text);
	}

	public void OnLoadScene(SavedataProperties properties)
	{
		// A missing key leaves the current tags untouched; RemoveEmptyEntries drops the empty
		// piece left by the trailing comma.
		string @string = properties.getString("InterestPoint.tags", null);
		if (@string != null)
		{
			this.tags = new List<string>(@string.Split(new char[]
			{
				','
			}, StringSplitOptions.RemoveEmptyEntries));
		}
		this.refresh();
	}

	/// <summary>
	/// Runs only while the editor GUI exists, writing one tag per line into the first child
	/// TextMesh.
	/// </summary>
	private void refresh()
	{
		if (!EditorGui.singletonExists)
		{
			return;
		}
		string text = string.Empty;
		foreach (string text2 in this.tags)
		{
			text = text + text2 + "\n";
		}
		base.transform.GetComponentInChildren<TextMesh>().text = text;
	}

	public void OnEditorGUI()
	{
		this.windowRect = GUI.Window(674, this.windowRect, new GUI.WindowFunction(this.window), "InterestPoint");
	}

	private void window(int id)
	{
		GUI.DragWindow(new Rect(0f, 0f, 10000f, 20f));
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.Label("Add:", new GUILayoutOption[0]);
		this.filter = GUILayout.TextField(this.filter, new GUILayoutOption[]
		{
			GUILayout.ExpandWidth(true)
		});
		// Adds the typed text as it is, even when empty; empty tags are then skipped in the list
		// below.
		if (GUILayout.Button("add", new GUILayoutOption[0]))
		{
			this.tags.Add(this.filter);
			this.filter = string.Empty;
			this.refresh();
		}
		GUILayout.EndHorizontal();
		this.scrollPos = GUILayout.BeginScrollView(this.scrollPos, new GUILayoutOption[0]);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.Label("Tags: ", new GUILayoutOption[0]);
		// A sorted copy is iterated, so removing from tags inside the loop does not disturb the
		// loop; Remove drops the first equal entry.
		string[] array = this.tags.ToArray();
		Array.Sort<string>(array, (string a, string b) => string.Compare(a, b));
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].Length != 0)
			{
				if (GUILayout.Button(array[i], new GUILayoutOption[0]))
				{
					this.tags.Remove(array[i]);
					this.refresh();
				}
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		this.refresh();
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
	}
}

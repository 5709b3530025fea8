/*
 * Manages the roof sprites under this object. show and hide fade every roof over transitionTime
 * and move the root to z -4 when shown or to z 400 once hidden in the editor. In editor mode a
 * window lists the prefabs in Resources/Roofs to place with a mouse-following marker, and clicks
 * select roofs to recolour, delete or re-depth. Roof names and local positions are saved and
 * reloaded through the scene properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoofBehaviour : MonoBehaviour
{
	private GameObject selectedRoof;

	private int depth;

	private GameObject marker;

	private bool isEditor;

	private float changeStart;

	private float startAlpha;

	private Rect windowRect = new Rect(100f, 100f, 250f, 450f);

	private List<SpriteRenderer> roofs = new List<SpriteRenderer>();

	private float transitionTime = 0.2f;

	private Vector2 scrollPos = Vector2.zero;

	/// <summary>
	/// Loaded once and shared by all instances.
	/// </summary>
	private static GameObject[] roofResources = null;

	/// <summary>
	/// Index into roofResources for the marker being placed; -1 means none.
	/// </summary>
	private int selectedResource = -1;

	/// <summary>
	/// True when roofs are shown; hide and show flip it and restart the fade.
	/// </summary>
	private bool status = true;

	private void Start()
	{
		if (RoofBehaviour.roofResources == null)
		{
			RoofBehaviour.roofResources = Resources.LoadAll<GameObject>("Roofs");
		}
	}

	private void Update()
	{
		// Fade progress: with transitionTime 0.2, changeStart 10 and time 10.1 this gives 0.5.
		float num = (Time.time - this.changeStart) / this.transitionTime;
		Vector3 localPosition = base.transform.position;
		if (this.status && localPosition.z != -4f)
		{
			if (this.status)
			{
				localPosition.z = -4f;
			}
			base.transform.position = localPosition;
		}
		else if (EditorGui.singletonExists && !this.status && num > 1.5f && localPosition.z != 400f)
		{
			localPosition.z = 400f;
			base.transform.position = localPosition;
		}
		// Colours keep being written until progress passes 1.5, so the clamped final value is
		// applied even if a frame lands past 1.
		if (num <= 1.5f)
		{
			foreach (SpriteRenderer spriteRenderer in this.roofs)
			{
				if (!this.status)
				{
					spriteRenderer.color = Color.Lerp(new Color(1f, 1f, 1f, this.startAlpha), new Color(1f, 1f, 1f, 0f), Mathf.Clamp01(num));
				}
				else
				{
					spriteRenderer.color = Color.Lerp(new Color(1f, 1f, 1f, this.startAlpha), new Color(1f, 1f, 1f, 1f), Mathf.Clamp01(num));
				}
			}
		}
		if (this.isEditor)
		{
			if (this.marker != null)
			{
				// The marker snaps to a 0.1 grid and takes z = -depth*0.1, so depth 3 places it at
				// -0.3.
				this.marker.transform.position = (Vector2)EditorCamera.SelfCam.ScreenToWorldPoint(Input.mousePosition);
				localPosition = this.marker.transform.localPosition;
				localPosition = localPosition.SnapToGrid(0.1f, default(Vector3), null);
				localPosition.z = -(float)this.depth * 0.1f;
				this.marker.transform.localPosition = localPosition;
				Vector3 mousePosition = Input.mousePosition;
				Vector3 vector = new Vector3(mousePosition.x * 2f, (float)Screen.height, Input.mousePosition.z * 2f);
				// Places a roof only when the click passes the windowRect check and EditorGui
				// accepts the mouse position.
				if (Input.GetMouseButtonDown(0) && !this.windowRect.Contains(vector - Input.mousePosition) && EditorGui.Self.validMousePosition())
				{
					this.addRoof(RoofBehaviour.roofResources[this.selectedResource].name, this.marker.transform.localPosition);
				}
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					UnityEngine.Object.Destroy(this.marker);
					this.marker = null;
					this.selectedResource = -1;
				}
			}
			else
			{
				if (Input.GetMouseButtonDown(0))
				{
					// Only sprites on the roof layer that belong to this object can be selected;
					// the depth is read back from z, so -0.2 gives 2.
					Collider2D collider2D = Physics2D.OverlapPoint(EditorCamera.SelfCam.ScreenToWorldPoint(Input.mousePosition), 1 << GameOptions.roofLayer);
					if (collider2D != null && this.roofs.Contains(collider2D.GetComponent<SpriteRenderer>()))
					{
						if (this.selectedRoof != null)
						{
							this.selectedRoof.GetComponent<SpriteRenderer>().color = Color.white;
						}
						this.selectedRoof = collider2D.gameObject;
						this.selectedRoof.GetComponent<SpriteRenderer>().color = Color.green;
						this.depth = -(int)(this.selectedRoof.transform.localPosition.z / 0.1f);
					}
				}
				if (this.selectedRoof != null)
				{
					if (Input.GetKeyDown(KeyCode.Escape))
					{
						this.selectedRoof.GetComponent<SpriteRenderer>().color = Color.white;
						this.selectedRoof = null;
					}
					if (Input.GetKeyDown(KeyCode.Delete))
					{
						this.roofs.Remove(this.selectedRoof.GetComponent<SpriteRenderer>());
						UnityEngine.Object.Destroy(this.selectedRoof);
						this.selectedRoof = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Converts the sprite's pixel rect to 0–1 texture coordinates: x 128 and width 64 on a
	/// 256-wide texture give 0.5 and 0.25.
	/// </summary>
	private Rect getUVs(Sprite sprite)
	{
		Rect textureRect = sprite.textureRect;
		textureRect.x /= (float)sprite.texture.width;
		textureRect.width /= (float)sprite.texture.width;
		textureRect.y /= (float)sprite.texture.height;
		textureRect.height /= (float)sprite.texture.height;
		return textureRect;
	}

	private void addRoof(string name, Vector3 position)
	{
		// The object is named after the resource so OnSaveScene stores a name that addRoof can
		// load again.
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Roofs/" + name));
		gameObject.transform.parent = base.transform;
		gameObject.transform.localPosition = position;
		gameObject.name = name;
		this.roofs.Add(gameObject.GetComponent<SpriteRenderer>());
	}

	public void OnEditorGUI()
	{
		this.windowRect = GUI.Window(674, this.windowRect, new GUI.WindowFunction(this.window), "Roof");
	}

	private void window(int id)
	{
		GUI.DragWindow(new Rect(0f, 0f, 10000f, 20f));
		this.scrollPos = GUILayout.BeginScrollView(this.scrollPos, new GUILayoutOption[0]);
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		// num tracks each button's index so the selected prefab is drawn green; the background
		// colour is restored after each button.
		int num = 0;
		foreach (GameObject gameObject in RoofBehaviour.roofResources)
		{
			if (num == this.selectedResource)
			{
				GUI.backgroundColor = Color.green;
			}
			if (GUILayout.Button(string.Empty, new GUILayoutOption[]
			{
				GUILayout.Width(100f),
				GUILayout.Height(100f)
			}))
			{
				this.selectedResource = num;
				if (this.marker != null)
				{
					UnityEngine.Object.Destroy(this.marker);
				}
				this.marker = UnityEngine.Object.Instantiate<GameObject>(gameObject);
				this.marker.transform.parent = base.transform;
			}
			GUI.DrawTextureWithTexCoords(GUILayoutUtility.GetLastRect(), gameObject.GetComponent<SpriteRenderer>().sprite.texture, this.getUVs(gameObject.GetComponent<SpriteRenderer>().sprite));
			GUI.backgroundColor = Color.white;
			num++;
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		// Five depth buttons, 0 to 4; choosing one also moves an already selected roof to that
		// depth.
		for (int j = 0; j < 5; j++)
		{
			if (j == this.depth)
			{
				GUI.backgroundColor = Color.green;
			}
			if (GUILayout.Button(j.ToString(), new GUILayoutOption[0]))
			{
				this.depth = j;
				if (this.selectedRoof != null)
				{
					Vector3 localPosition = this.selectedRoof.transform.localPosition;
					localPosition.z = -(float)this.depth * 0.1f;
					this.selectedRoof.transform.localPosition = localPosition;
				}
			}
			GUI.backgroundColor = Color.white;
		}
		GUILayout.EndHorizontal();
	}

	private void OnEditorGUIStart()
	{
		this.isEditor = true;
	}

	private void OnEditorGUIStop()
	{
		this.isEditor = false;
		if (this.selectedRoof != null)
		{
			this.selectedRoof.GetComponent<SpriteRenderer>().color = Color.white;
		}
		this.selectedRoof = null;
		if (this.marker != null)
		{
			UnityEngine.Object.Destroy(this.marker);
		}
	}

	public void OnSaveScene(SavedataProperties properties)
	{
		// Saves a count followed by keys suffixed 0, 1, 2…, which OnLoadScene reads back in the
		// same order.
		properties.setInt("RoofBehaviour.roofCount", this.roofs.Count);
		for (int i = 0; i < this.roofs.Count; i++)
		{
			properties.setString("RoofBehaviour.roofName" + i.ToString(), this.roofs[i].name);
			properties.setVector3("RoofBehaviour.roofPosition" + i.ToString(), this.roofs[i].transform.localPosition);
		}
	}

	/// <summary>
	/// Appends the loaded roofs to any already in the list.
	/// </summary>
	public void OnLoadScene(SavedataProperties properties)
	{
		int @int = properties.getInt("RoofBehaviour.roofCount", 0);
		for (int i = 0; i < @int; i++)
		{
			this.addRoof(properties.getString("RoofBehaviour.roofName" + i.ToString(), null), properties.getVector3("RoofBehaviour.roofPosition" + i.ToString(), default(Vector3)));
		}
	}

	/// <summary>
	/// Starts the fade from the first roof's current alpha, or from 0 when there are no roofs; a
	/// repeated call while shown does nothing.
	/// </summary>
	public void show()
	{
		if (this.status)
		{
			return;
		}
		this.status = true;
		this.changeStart = Time.time;
		if (this.roofs.Count > 0)
		{
			this.startAlpha = this.roofs[0].color.a;
		}
		else
		{
			this.startAlpha = 0f;
		}
	}

	/// <summary>
	/// Mirrors show, fading towards alpha 0 from the first roof's alpha, or from 1 when there are
	/// no roofs.
	/// </summary>
	public void hide()
	{
		if (!this.status)
		{
			return;
		}
		this.status = false;
		this.changeStart = Time.time;
		if (this.roofs.Count > 0)
		{
			this.startAlpha = this.roofs[0].color.a;
		}
		else
		{
			this.startAlpha = 1f;
		}
	}
}

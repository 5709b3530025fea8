/*
 * Builds and animates a flat strip mesh that runs from the object's origin along its local forward
 * axis. Awake makes a 12-vertex mesh split into three two-triangle submeshes (start cap, body, end
 * cap), all drawn with one material. RefreshMesh rewrites positions, UVs and bounds from the
 * length fields. Update turns the strip toward the camera, rebuilds it when length changes and, in
 * play mode, blends the material colours by fade.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LaserRenderer : MonoBehaviour
{
	private MeshFilter meshFilter;

	private MeshRenderer meshRenderer;

	private Mesh mesh;

	public float height = 1f;

	public float length = 3f;

	public float startLength;

	public float endLength;

	public Material material;

	public float bodyTextureScale = 1f;

	public bool fixedBodyTextureRepeat = true;

	/// <summary>
	/// Four vertices per segment: 0–3 start cap, 4–7 body, 8–11 end cap. Even indices lie on the +X
	/// edge and odd indices on the −X edge, and neighbouring segments repeat their shared edge so
	/// each submesh has its own UVs.
	/// </summary>
	private Vector3[] vertices = new Vector3[12];

	private Vector2[] uvs = new Vector2[12];

	private Color[] colors = new Color[12];

	[ColorUsage(showAlpha: true, hdr: true)]
	public Color fadeColor = Color.white;

	[ColorUsage(showAlpha: true, hdr: true)]
	public Color fadeAdditiveColor = Color.white;

	[HideInInspector]
	public float fade = 1f;

	public AnimationCurve fadeColorCurve;

	public AnimationCurve fadeAdditiveColorCurve;

	public AnimationCurve fadeHeightCurve;

	public float fadeHeight = 0.2f;

	private int additiveColorPropertyId;

	private int colorPropertyId;

	private Color startAdditiveColor;

	private Color startMulColor;

	private float startHeight;

	/// <summary>
	/// Starts at -1, so the first Update always sees a change and rebuilds the mesh.
	/// </summary>
	private float _length = -1f;

	private bool renderingDisabled;

	private void Awake()
	{
		meshFilter = GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = base.gameObject.AddComponent<MeshFilter>();
		}
		meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			meshRenderer = base.gameObject.AddComponent<MeshRenderer>();
		}
		mesh = new Mesh();
		mesh.MarkDynamic();
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = Color.white;
		}
		// Only the outer edges of the two caps (vertices 0,1 and 10,11) are transparent.
		// RefreshMesh never rewrites colours, so they are set only here.
		colors[0] = Color.clear;
		colors[1] = Color.clear;
		colors[colors.Length - 1] = Color.clear;
		colors[colors.Length - 2] = Color.clear;
		// Vertices must exist before mesh.colors and SetIndices, which are checked against the
		// vertex count of the new, empty Mesh.
		RefreshMesh();
		mesh.colors = colors;
		mesh.subMeshCount = 3;
		mesh.SetIndices(new int[6] { 0, 2, 1, 2, 3, 1 }, MeshTopology.Triangles, 0);
		mesh.SetIndices(new int[6] { 4, 6, 5, 6, 7, 5 }, MeshTopology.Triangles, 1);
		mesh.SetIndices(new int[6] { 8, 10, 9, 10, 11, 9 }, MeshTopology.Triangles, 2);
		colorPropertyId = GameOptions.shaderPropertyId_Color;
		additiveColorPropertyId = GameOptions.shaderPropertyId_AdditiveColor;
		// These starting colours are what Update blends toward as the fade curve reaches 1.
		startAdditiveColor = material.GetColor(additiveColorPropertyId);
		startMulColor = material.GetColor(colorPropertyId);
		startHeight = height;
		if (Application.isPlaying)
		{
			// Play mode draws with a per-instance copy, so Update's SetColor calls never reach the
			// shared asset; in edit mode the asset itself is assigned.
			material = new Material(material);
		}
		meshRenderer.sharedMaterials = new Material[3] { material, material, material };
		meshFilter.sharedMesh = mesh;
	}

	private void OnDestroy()
	{
		// The material copy exists only in play mode. Outside play mode Unity needs
		// DestroyImmediate, and the material is the shared asset, so only the mesh is released.
		if (Application.isPlaying)
		{
			Destroy(mesh);
			Destroy(material);
		}
		else
		{
			DestroyImmediate(mesh);
		}
	}

	private void OnValidate()
	{
		if (!Application.isPlaying)
		{
			// meshRenderer stays null until Awake has run.
			if (meshRenderer != null)
			{
				meshRenderer.sharedMaterials = new Material[3] { material, material, material };
			}
			RefreshMesh();
		}
	}

	private void RefreshMesh()
	{
		if (mesh == null)
		{
			return;
		}
		float num = startLength;
		float num2 = endLength;
		// Caps longer than the whole strip are scaled to share it and leave no body: start 2, end
		// 2 and length 3 give caps of 1.5 each.
		if (startLength + endLength > length)
		{
			num = startLength / (startLength + endLength) * length;
			num2 = endLength / (startLength + endLength) * length;
		}
		// Width blends from fadeHeight to startHeight, the height saved in Awake rather than the
		// live field, by fadeHeightCurve at fade.
		float num3 = Mathf.Lerp(fadeHeight, startHeight, fadeHeightCurve.Evaluate(fade));
		vertices[0] = new Vector3(num3 / 2f, 0f, 0f);
		vertices[1] = new Vector3((0f - num3) / 2f, 0f, 0f);
		vertices[2] = new Vector3(num3 / 2f, 0f, num);
		vertices[3] = new Vector3((0f - num3) / 2f, 0f, num);
		vertices[4] = new Vector3(num3 / 2f, 0f, num);
		vertices[5] = new Vector3((0f - num3) / 2f, 0f, num);
		vertices[6] = new Vector3(num3 / 2f, 0f, length - num2);
		vertices[7] = new Vector3((0f - num3) / 2f, 0f, length - num2);
		vertices[8] = new Vector3(num3 / 2f, 0f, length - num2);
		vertices[9] = new Vector3((0f - num3) / 2f, 0f, length - num2);
		vertices[10] = new Vector3(num3 / 2f, 0f, length);
		vertices[11] = new Vector3((0f - num3) / 2f, 0f, length);
		// U grows with distance times bodyTextureScale and V spans the width. Length 3 with 0.5
		// caps and scale 1 gives U = 0, 0.5, 2.5 and 3 at the segment edges.
		float num4 = num * bodyTextureScale;
		uvs[0] = new Vector2(0f, 1f);
		uvs[1] = new Vector2(0f, 0f);
		uvs[2] = new Vector2(num4, 1f);
		uvs[3] = new Vector2(num4, 0f);
		uvs[4] = new Vector2(num4, 1f);
		uvs[5] = new Vector2(num4, 0f);
		num4 += (length - num2 - num) * bodyTextureScale;
		uvs[6] = new Vector2(num4, 1f);
		uvs[7] = new Vector2(num4, 0f);
		uvs[8] = new Vector2(num4, 1f);
		uvs[9] = new Vector2(num4, 0f);
		num4 += num2 * bodyTextureScale;
		uvs[10] = new Vector2(num4, 1f);
		uvs[11] = new Vector2(num4, 0f);
		mesh.vertices = vertices;
		mesh.uv = uvs;
		// Bounds are set by hand: centred halfway along local Z, thin in Y because the strip is
		// flat.
		mesh.bounds = new Bounds(Vector3.forward * length / 2f, new Vector3(num3, 0.05f, length));
	}

	private void Update()
	{
		if (renderingDisabled)
		{
			return;
		}
		Vector3 forward = base.transform.forward;
		if (CameraController.singletonExists)
		{
			// Rolls about the unchanged forward axis so local Y, the strip's normal, points from
			// the camera to the strip.
			base.transform.rotation = Quaternion.LookRotation(forward, (base.transform.position - CameraController.Self.transform.position).normalized);
		}
		// Only length changes rebuild here; fade and width edits reach the mesh through OnValidate
		// or the next length change.
		if (length != _length)
		{
			RefreshMesh();
			_length = length;
		}
		if (Application.isPlaying)
		{
			Color color = fadeColor;
			// Zero alpha makes the multiply colour fade out fully: a curve value of 0 gives the
			// fade colours and 1 gives the starting colours.
			color.a = 0f;
			material.SetColor(colorPropertyId, Color.Lerp(color, startMulColor, fadeColorCurve.Evaluate(fade)));
			material.SetColor(additiveColorPropertyId, Color.Lerp(fadeAdditiveColor, startAdditiveColor, fadeAdditiveColorCurve.Evaluate(fade)));
		}
	}

	public void disableRendering()
	{
		meshRenderer.enabled = false;
		renderingDisabled = true;
	}

	public void enableRendering()
	{
		meshRenderer.enabled = true;
		renderingDisabled = false;
	}

	/// <summary>
	/// The rectangle is spanned by the start and end of the beam's centre line on the XZ plane.
	/// Width is ignored, so a beam along world X gives a rectangle of zero height.
	/// </summary>
	public Rect GetRect()
	{
		Vector3 position = base.transform.position;
		Vector3 vector = base.transform.TransformPoint(Vector3.forward * length);
		Vector2 vector2 = new Vector2(Mathf.Min(position.x, vector.x), Mathf.Min(position.z, vector.z));
		Vector2 vector3 = new Vector2(Mathf.Max(position.x, vector.x), Mathf.Max(position.z, vector.z));
		return Rect.MinMaxRect(vector2.x, vector2.y, vector3.x, vector3.y);
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades every renderer under its object. baseAlpha is the alpha the object rests at; setAlpha
/// changes it at once or over fadeTime. While a nest holds the controller, the nest's forced alpha
/// wins, and destroying the nest hands the object back to its baseAlpha.
/// </summary>
public class AlphaTweenController : MonoBehaviour
{
	/// <summary>
	/// Seconds a non-immediate setAlpha takes to go from fully opaque to fully transparent.
	/// </summary>
	public float fadeTime = 0.25f;

	private float _baseAlpha = 1f;

	private float currentAlpha = 1f;

	private List<Renderer> renderers;

	private readonly Dictionary<string, AlphaTweenNest> nests = new Dictionary<string, AlphaTweenNest>();

	/// <summary>
	/// The nest that currently forces this controller's alpha, or null.
	/// </summary>
	public AlphaTweenNest controllingNest;

	/// <summary>
	/// Setting it fades to the new value, the same as setAlpha(value, false).
	/// </summary>
	public float baseAlpha
	{
		get
		{
			return _baseAlpha;
		}
		set
		{
			setAlpha(value, false);
		}
	}

	public void setAlpha(float alpha, bool immediate)
	{
		_baseAlpha = Mathf.Clamp01(alpha);
		if (immediate && controllingNest == null)
		{
			applyAlpha(_baseAlpha);
		}
	}

	/// <summary>
	/// Finds the nest of this name or makes a new one; returns true when it was made.
	/// </summary>
	public bool getOrCreateNest(string nestName, out AlphaTweenNest nest)
	{
		if (nests.TryGetValue(nestName, out nest))
		{
			return false;
		}
		nest = new AlphaTweenNest(nestName);
		nests.Add(nestName, nest);
		return true;
	}

	/// <summary>
	/// Releases every controller of the nest with that guid; each goes back to its own baseAlpha.
	/// </summary>
	public void destroyNest(string guid)
	{
		foreach (KeyValuePair<string, AlphaTweenNest> entry in nests)
		{
			if (entry.Value.guid == guid)
			{
				entry.Value.release();
				nests.Remove(entry.Key);
				return;
			}
		}
	}

	/// <summary>
	/// Sets the alpha of all renderers now, without touching baseAlpha.
	/// </summary>
	public void applyAlpha(float alpha)
	{
		currentAlpha = Mathf.Clamp01(alpha);
		if (renderers == null)
		{
			renderers = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
		}
		for (int i = 0; i < renderers.Count; i++)
		{
			if (renderers[i] == null)
			{
				continue;
			}
			Material[] materials = renderers[i].materials;
			for (int j = 0; j < materials.Length; j++)
			{
				Color color = materials[j].color;
				color.a = currentAlpha;
				materials[j].color = color;
			}
		}
	}

	private void Update()
	{
		if (controllingNest != null || currentAlpha == _baseAlpha)
		{
			return;
		}
		float step = (fadeTime > 0f) ? (EvilTimer.gameplayTimer.deltaTime / fadeTime) : 1f;
		applyAlpha(Mathf.MoveTowards(currentAlpha, _baseAlpha, step));
	}

	private void OnDestroy()
	{
		foreach (AlphaTweenNest nest in nests.Values)
		{
			nest.release();
		}
		nests.Clear();
	}
}

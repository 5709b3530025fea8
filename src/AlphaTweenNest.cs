using System;
using System.Collections.Generic;

/// <summary>
/// A named group of alpha controllers that one owner fades together (see
/// AlphaTweenController.getOrCreateNest). The guid tells the owner which nest to destroy.
/// </summary>
public class AlphaTweenNest
{
	public readonly string name;

	public readonly string guid = Guid.NewGuid().ToString();

	private readonly List<AlphaTweenController> controlled = new List<AlphaTweenController>();

	private float? forcedAlpha;

	public AlphaTweenNest(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Takes the controller over: from now on the nest's forced alpha, once set, is its alpha. Null
	/// or already added controllers are skipped.
	/// </summary>
	public void addControlledBehaviour(AlphaTweenController controller)
	{
		if (controller == null || controlled.Contains(controller))
		{
			return;
		}
		controlled.Add(controller);
		controller.controllingNest = this;
		if (forcedAlpha.HasValue)
		{
			controller.applyAlpha(forcedAlpha.Value);
		}
	}

	/// <summary>
	/// Sets the alpha of every controlled object at once; for example 0 hides them all.
	/// </summary>
	public void forceAlpha(float alpha)
	{
		forcedAlpha = alpha;
		for (int i = 0; i < controlled.Count; i++)
		{
			if (controlled[i] != null)
			{
				controlled[i].applyAlpha(alpha);
			}
		}
	}

	/// <summary>
	/// Hands every controller back to its own baseAlpha.
	/// </summary>
	public void release()
	{
		for (int i = 0; i < controlled.Count; i++)
		{
			AlphaTweenController controller = controlled[i];
			if (controller != null && controller.controllingNest == this)
			{
				controller.controllingNest = null;
				controller.applyAlpha(controller.baseAlpha);
			}
		}
		controlled.Clear();
	}
}

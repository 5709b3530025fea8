using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Finds the "NaraGhostAI" hero and hides it, body and fire points included, through one alpha
/// nest.
/// </summary>
public class OldManYimiyikebegoglewinkScript : PerkScript
{
	private AlphaTweenNest nest;

	private void Start()
	{
		HeroInteraction[] source = UnityEngine.Object.FindObjectsOfType<HeroInteraction>();
		HeroInteraction heroInteraction = source.FirstOrDefault((HeroInteraction hi) => hi.signatureTag == "NaraGhostAI");
		// If no hero has that tag, no nest is created.
		if (!(heroInteraction == null))
		{
			characterController.alphaTweenController.getOrCreateNest("oldManYimiyikebegoglewink", out nest);
			// The character's alpha controller fades every renderer under it, its body and fire
			// points included.
			nest.addControlledBehaviour(heroInteraction.characterController.alphaTweenController);
			// forceAlpha(0) makes everything in the nest fully transparent at once.
			nest.forceAlpha(0f);
		}
	}

	private void OnDestroy()
	{
		// Destroying the nest by its guid gives control of those alphas back.
		if (!StringExt.IsNullOrEmpty(nest.guid))
		{
			characterController.alphaTweenController.destroyNest(nest.guid);
		}
	}
}

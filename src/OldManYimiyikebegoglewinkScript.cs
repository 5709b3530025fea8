using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Finds the "NaraGhostAI" hero and hides it, its body and its first fire point through one alpha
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
			nest.addControlledBehaviour(heroInteraction.characterController.alphaTweenController);
			nest.addControlledBehaviour(heroInteraction.characterController.characterPrefab.coreBody.alphaTweenController);
			nest.addControlledBehaviour(heroInteraction.characterController.characterPrefab.bulletFirePoints[0].alphaTweenController);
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

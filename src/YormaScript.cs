/*
 * Start collects the HeroInteraction objects tagged "YormaPortal". Each retaliation moves the
 * first two of them to random spots 2 times an entry of PossibleYormaPositions away from the
 * character, if neither portal timer is running and a test spot is more than 1 from both portals.
 * On destroy, every HeroInteraction found returns to its YormaBrothersBase teleport spot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class YormaScript : RetaliationScript
{
	protected override void init()
	{
		var quality = QualitySettings.GetQualityLevel();
		// Chance and damage come from the quality level. For example, level 3 gives effectChance 3
		// and (3 - 1) × 50 = 100 damage per level.
		effectChance = (float)quality;
		perLevelDamage = (float)(quality - 1) * 50f;
	}

	private void Start()
	{
		heroInteractiveScript = UnityEngine.Object.FindObjectsOfType<HeroInteraction>();
		List<HeroInteraction> list = heroInteractiveScript.ToList();
		levelPortalObjects = (from e in list
			where e.signatureTag == "YormaPortal"
			select e).ToList();
	}

	protected override void fireEffect()
	{
		Vector3 position = characterController.myTransform.position + PossibleYormaPositions[UnityEngine.Random.Range(0, PossibleYormaPositions.Length - 1)] * 2f;
		if (!(levelPortalObjects[0].portalTimer > 0f) && !(levelPortalObjects[1].portalTimer > 0f) && (position - levelPortalObjects[0].transform.position).magnitude > 1f && (position - levelPortalObjects[1].transform.position).magnitude > 1f)
		{
			levelPortalObjects[0].gameObject.transform.position = characterController.myTransform.position + PossibleYormaPositions[UnityEngine.Random.Range(0, PossibleYormaPositions.Length - 1)] * 2f;
			levelPortalObjects[1].gameObject.transform.position = characterController.myTransform.position + PossibleYormaPositions[UnityEngine.Random.Range(0, PossibleYormaPositions.Length - 1)] * 2f;
		}
	}

	private void OnDestroy()
	{
		for (int i = 0; i < heroInteractiveScript.Length; i++)
		{
			heroInteractiveScript[i].gameObject.transform.position = heroInteractiveScript[i].GetComponent<YormaBrothersBase>().teleportSpot;
		}
	}
}

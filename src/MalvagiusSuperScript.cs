/*
 * While present, forces the character's CommunitySupportScript effectChance to 1 and restores the
 * value saved at Start on destroy. Without that script it does nothing.
 */
using UnityEngine;

public class MalvagiusSuperScript : PerkScript
{
	private CommunitySupportScript scriptToMod;

	private float oldValue;

	private void Start()
	{
		scriptToMod = characterController.GetComponent<CommunitySupportScript>();
		if (scriptToMod != null)
		{
			oldValue = scriptToMod.effectChance;
			scriptToMod.effectChance = 1f;
		}
	}

	private void OnDestroy()
	{
		if (scriptToMod != null)
		{
			scriptToMod.effectChance = oldValue;
		}
	}
}

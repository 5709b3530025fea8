/*
 * Shows the spiny boy model and keeps each max parry going by setting its by-ref flag. Both are
 * undone on destroy when a player controller exists.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SpinyBoySuperScript : PerkScript
{
	private void Start()
	{
		characterController.onMaxParry += alwaysSpinyBoy;
		if (!(playerController == null))
		{
			playerController.characterPrefab.spinyBoyModel.SetActive(true);
		}
	}

	private void OnDestroy()
	{
		if (!(playerController == null))
		{
			playerController.characterPrefab.spinyBoyModel.SetActive(false);
			characterController.onMaxParry -= alwaysSpinyBoy;
		}
	}

	private void alwaysSpinyBoy(int parries, ref bool keepGoing)
	{
		keepGoing = true;
	}
}

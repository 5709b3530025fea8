using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Raises max energy to 240 and sets it to 200 on removal, whatever it was before.
/// </summary>
public class TokiliScript : PerkScript
{
	private void Start()
	{
		characterController.controller.energyCore.maximumEnergyPoints = 240;
	}

	private void OnDestroy()
	{
		characterController.controller.energyCore.maximumEnergyPoints = 200;
	}
}

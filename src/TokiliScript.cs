using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Raises max mana (the energy of this game) to 240 and sets it to 200 on removal, whatever it was
/// before.
/// </summary>
public class TokiliScript : PerkScript
{
	private void Start()
	{
		characterController.s_maxMana.asInt = 240;
	}

	private void OnDestroy()
	{
		characterController.s_maxMana.asInt = 200;
	}
}

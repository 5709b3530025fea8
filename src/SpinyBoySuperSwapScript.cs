using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// SuperSwapScript setup swapping in "PlayerActionSpinyBoySuper" for character id "SpinyBoy".
/// </summary>
public class SpinyBoySuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionSpinyBoySuper";
		superCharacterId = "SpinyBoy";
	}
}

/*
 * SuperSwapScript setup swapping in "PlayerActionNippevichSuper" for character id "Nippevich".
 */
using System.Runtime.CompilerServices;

public class NippevichSuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionNippevichSuper";
		superCharacterId = "Nippevich";
	}
}

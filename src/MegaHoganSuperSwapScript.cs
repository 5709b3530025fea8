/*
 * SuperSwapScript setup swapping in "PlayerActionMegaHoganSuper" for character id "MegaHogan".
 */
using System.Runtime.CompilerServices;

public class MegaHoganSuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionMegaHoganSuper";
		superCharacterId = "MegaHogan";
	}
}

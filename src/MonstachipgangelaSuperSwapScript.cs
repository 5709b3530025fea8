/*
 * SuperSwapScript setup swapping in "PlayerActionMonstachipgangelaSuper" for character id
 * "Monstachipgangela".
 */
using System.Runtime.CompilerServices;

public class MonstachipgangelaSuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionMonstachipgangelaSuper";
		superCharacterId = "Monstachipgangela";
	}
}

using System.Runtime.CompilerServices;

/// <summary>
/// SuperSwapScript setup swapping in "PlayerActionTetanoSuper" for character id "Tetano".
/// </summary>
public class TetanoSuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionTetanoSuper";
		superCharacterId = "Tetano";
	}
}

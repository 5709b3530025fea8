using System.Runtime.CompilerServices;

/// <summary>
/// Second Tetano swap, to "PlayerActionTetanoSuper2", for the same character id "Tetano".
/// </summary>
public class TetanoSuperSwapScript2 : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionTetanoSuper2";
		superCharacterId = "Tetano";
	}
}

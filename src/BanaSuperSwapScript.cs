using UnityEngine;

/// <summary>
/// Swaps the super move for the Bana one.
/// </summary>
public class BanaSuperSwapScript : SuperSwapScript {

	public override void init(){
		newSuperName = "PlayerActionBanaSuper";
		superCharacterId = "Bana";
	}

}

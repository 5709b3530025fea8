/// <summary>
/// Swaps the player's super action to PlayerActionSioSuper, labelled Sio.
/// </summary>
public class SioSuperSwapScript : SuperSwapScript {

	public override void init() {
		newSuperName = "PlayerActionSioSuper";
		superCharacterId = "Sio";
	}
}

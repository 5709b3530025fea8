/// <summary>
/// Swaps the player's super action to PlayerActionPescemanSuper, labelled Pesceman.
/// </summary>
public class PescemanSuperSwapScript : SuperSwapScript {
    public override void init() {
        this.newSuperName = "PlayerActionPescemanSuper";
        this.superCharacterId = "Pesceman";
    }
}

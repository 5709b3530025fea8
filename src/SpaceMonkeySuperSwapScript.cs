/// <summary>
/// Swaps the player's super action to PlayerActionSpaceMonkeySuper, labelled SpaceMonkey.
/// </summary>
public class SpaceMonkeySuperSwapScript : SuperSwapScript {

    public override void init() {
        this.newSuperName = "PlayerActionSpaceMonkeySuper";
        this.superCharacterId = "SpaceMonkey";
    }
}

/// <summary>
/// Swaps the player's super action to PlayerActionNonnoLaserSuper, labelled NonnoLaser.
/// </summary>
public class NonnoLaserSuperSwapScript : SuperSwapScript {

    public override void init() {
        this.newSuperName = "PlayerActionNonnoLaserSuper";
        this.superCharacterId = "NonnoLaser";
    }
}

/// <summary>
/// Sets the super swap to PlayerActionEvilinoSuper for character id Evilino.
/// </summary>
public class EvilinoSuperSwapScript : SuperSwapScript
{

    public override void init() {
        newSuperName = "PlayerActionEvilinoSuper";
        superCharacterId = "Evilino";
    }
}

/// <summary>
/// Sets the super swap to PlayerActionCosaSuper for character id Cosa.
/// </summary>
public class CosaSuperSwapScript : SuperSwapScript
{
    public override void init() {
        newSuperName = "PlayerActionCosaSuper";
        superCharacterId ="Cosa";
    }
}

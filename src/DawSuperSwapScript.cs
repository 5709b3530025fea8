/// <summary>
/// Sets the super swap to PlayerActionDawSuper for character id Daw.
/// </summary>
public class DawSuperSwapScript : SuperSwapScript
{
    public override void init() {
        newSuperName = "PlayerActionDawSuper";
        superCharacterId ="Daw";
    }
}

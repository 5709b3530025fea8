/// <summary>
/// Sets the super swap to PlayerActionCosoSuper for character id Coso.
/// </summary>
public class CosoSuperSwapScript : SuperSwapScript
{
    public override void init() {
        newSuperName = "PlayerActionCosoSuper";
        superCharacterId ="Coso";
    }
}

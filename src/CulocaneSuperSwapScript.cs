/// <summary>
/// Sets the super swap to PlayerActionCulocaneSuper for character id Culocane.
/// </summary>
public class CulocaneSuperSwapScript : SuperSwapScript
{
    public override void init() {
        newSuperName = "PlayerActionCulocaneSuper";
        superCharacterId ="Culocane";
    }
}

/// <summary>
/// Sets the super swap to PlayerActionCookSuper for character id Cook.
/// </summary>
public class CookSuperSwapScript : SuperSwapScript
{
    public override void init() {
        newSuperName = "PlayerActionCookSuper";
        superCharacterId ="Cook";
    }
}

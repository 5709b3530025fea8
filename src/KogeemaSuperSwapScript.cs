/// <summary>
/// SuperSwapScript setup swapping in "PlayerActionKogeemaSuper" for character id "Kogeema".
/// </summary>
public class KogeemaSuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionKogeemaSuper";
		superCharacterId = "Kogeema";
	}
}

/// <summary>
/// SuperSwapScript setup swapping in "PlayerActionMariangiongiangelaSuper" for character id
/// "Mariangiongiangela".
/// </summary>
public class MariangiongiangelaSuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionMariangiongiangelaSuper";
		superCharacterId = "Mariangiongiangela";
	}
}

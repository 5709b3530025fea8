/// <summary>
/// SuperSwapScript setup swapping in "PlayerActionFlascioSuper" for character id "Flascio".
/// </summary>
public class FlascioSuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionFlascioSuper";
		superCharacterId = "Flascio";
	}
}

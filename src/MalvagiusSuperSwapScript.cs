/// <summary>
/// SuperSwapScript setup swapping in "PlayerActionMalvagiusSuper" for character id "Malvagius".
/// </summary>
public class MalvagiusSuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionMalvagiusSuper";
		superCharacterId = "Malvagius";
	}
}

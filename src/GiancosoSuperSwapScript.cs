/// <summary>
/// SuperSwapScript setup swapping in "PlayerActionGiancosoSuper" for character id "Giancoso".
/// </summary>
public class GiancosoSuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		newSuperName = "PlayerActionGiancosoSuper";
		superCharacterId = "Giancoso";
	}
}

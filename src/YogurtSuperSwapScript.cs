/// <summary>
/// Sets the super action name and character id used by the inherited super swap behaviour.
/// </summary>
public class YogurtSuperSwapScript : SuperSwapScript
{
	public override void init()
	{
		this.newSuperName = "PlayerActionYogurtSuper";
		this.superCharacterId = "Yogurt";
	}
}

public partial class TrouvaScript
{
	/// <summary>
	/// The reveal radius without buffs.
	/// </summary>
	private float baseRadius = 3f;

	/// <summary>
	/// Once the radius reaches this, Update stops adding the jump buff to it.
	/// </summary>
	private float checkDistance = 6f;
}

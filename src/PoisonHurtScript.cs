/*
 * GenericTickingScript using the default damage tick every 0.5 s.
 */
using System.Runtime.CompilerServices;

public class PoisonHurtScript : GenericTickingScript
{
	protected override void setupDot()
	{
		tickingTime = 0.5f;
	}
}

/*
 * Allows one more chain slam while present. On destroy it also resets the current chain slam count
 * to 0.
 */
using System.Runtime.CompilerServices;

public class MoreFugardGangstaScript : PerkScript
{
	private void Start()
	{
		characterController.maxChainSlamCount++;
	}

	private void OnDestroy()
	{
		characterController.chainSlamsCount = 0;
		characterController.maxChainSlamCount--;
	}
}

/*
 * Sets the character to alpha 0.65 while present and reapplies 0.65 each time backToBase fires. On
 * destroy, if the character still exists, restores alpha 1 and unsubscribes.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class StockholmScript : PerkScript
{
	private void Start()
	{
		characterController.alphaTweenController.setAlpha(0.65f, true);
		characterController.backToBase += returnToAlpha;
	}

	private void returnToAlpha(CharacterController target)
	{
		target.alphaTweenController.setAlpha(0.65f, true);
	}

	private void OnDestroy()
	{
		if (characterController != null)
		{
			characterController.alphaTweenController.setAlpha(1f, true);
			characterController.backToBase -= returnToAlpha;
		}
	}
}

/*
 * Every frame, flashes the character in the anger flash color for 0.3.
 */
using UnityEngine;

public class FlasherScript : PerkScript
{
	private void Update()
	{
		characterController.flashCharacter(0.3f, GameOptions.Self.angerFlashColor, "GraceFlashing", false);
	}
}

/*
 * Adds needAndGreedActive to the player's game unit while its super action is active or its
 * animation is busy, and removes it when both end.
 */
using UnityEngine;

public class NeedAndGreedScript : PerkScript {

	/// <summary>
	/// Makes the add and the remove run once per transition instead of every frame.
	/// </summary>
	private bool perkActive = false;
	
	private void Update () {
		if (playerController.superActionHandler.actionIsActive || playerController.superActionHandler.animStateBusy) {
			if (!perkActive) {
				perkActive = true;
				playerController.connector.gameUnit.addPerk("needAndGreedActive", playerController.connector.gameUnit);
			}
		} else {
			if (perkActive) {
				perkActive = false;
				playerController.connector.gameUnit.removePerk("needAndGreedActive", false);
			}
		}
	}
}

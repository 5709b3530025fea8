/*
 * Keeps a static list of the characters carrying this perk. Each character adds itself on Start
 * and removes itself on destroy.
 */
using System.Collections.Generic;

public class HealthLinkScript : PerkScript
{
	public static List<CharacterController> sharedHealthPlayers = new List<CharacterController>();

	private void Start()
	{
		sharedHealthPlayers.Add(characterController);
	}

	private void OnDestroy()
	{
		sharedHealthPlayers.Remove(characterController);
	}
}

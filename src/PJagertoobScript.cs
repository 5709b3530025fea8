using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// When hit by a dealer, this kills the "ChampJelly" that the dealer owns.
/// </summary>
public class PJagertoobScript : PerkScript
{
	private void Start()
	{
		characterController.damageReceiver.onDamageBlink += killChampJelly;
	}

	private void killChampJelly(int damage, CharacterController trueDealer)
	{
		// Only hits with a known dealer count.
		if (!(trueDealer == null))
		{
			CharacterController characterController = trueDealer.ownedNpcChildren.Where((CharacterPrefab cp) => cp != null && cp.characterController != null).Select((CharacterPrefab cp) => cp.characterController).FirstOrDefault((CharacterController cc) => cc.connector.gameUnit.gameUnitName == "ChampJelly");
			if (characterController != null)
			{
				// This character is credited with the kill.
				characterController.die(this.characterController);
			}
		}
	}

	private void OnDestroy()
	{
		characterController.damageReceiver.onDamageBlink -= killChampJelly;
	}
}

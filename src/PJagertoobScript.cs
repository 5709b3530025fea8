using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// When hit by a direct source with no dealer name, this force-kills the dealer's "ChampJelly".
/// </summary>
public class PJagertoobScript : PerkScript
{
	private void Start()
	{
		characterController.damageReceiver.onDamageDealt += killChampJelly;
	}

	private void killChampJelly(int damage, int stunnedTime, string element, int kind, string dealerName, CharacterController trueDealer)
	{
		// Named damage sources are skipped. Only unnamed hits with a known dealer count.
		if (!(trueDealer == null) && StringExt.IsNullOrEmpty(dealerName))
		{
			CharacterController characterController = trueDealer.controlledCharacters.FirstOrDefault((CharacterController cc) => cc.characterId == "ChampJelly");
			if (characterController != null)
			{
				// The kill is tagged with the source "PJagertoob" and this character as killer.
				characterController.damageReceiver.forceKill(kind, new string[2] { "Source", "PJagertoob" }, this.characterController, dealerName);
			}
		}
	}

	private void OnDestroy()
	{
		characterController.damageReceiver.onDamageDealt -= killChampJelly;
	}
}

/*
 * Each fire drops eight electric same-side meteors around the target, one for each of the first
 * eight PossibleMeteorPositions. Even indices scale the entry by 3 and odd ones by 2.5, so an
 * entry of length 1 lands 3 or 2.5 away.
 */
using System.Runtime.CompilerServices;

public partial class PlayerThunderSparkMeteorScript : MeteorScript
{
	protected override void fireBullet(CharacterController target)
	{
		for (int i = 0; i < 8; i++)
		{
			if (i % 2 == 0)
			{
				MeteorRainScript.fireOneAimedMeteor(target.myTransform.position + PossibleMeteorPositions[i] * 3f, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "SAME"), "PlayerElectricMeteorBullet", bulletDamage, 0, string.Empty, characterController, null);
			}
			else
			{
				MeteorRainScript.fireOneAimedMeteor(target.myTransform.position + PossibleMeteorPositions[i] * 2.5f, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "SAME"), "PlayerElectricMeteorBullet", bulletDamage, 0, string.Empty, characterController, null);
			}
		}
	}
}

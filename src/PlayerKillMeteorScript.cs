using System.Runtime.CompilerServices;

/// <summary>
/// The meteor falls on the dealer. It is tagged as same-side and uses the collab bullet.
/// </summary>
public class PlayerKillMeteorScript : MeteorScript
{
	protected override void fireEffect()
	{
		MeteorRainScript.fireOneAimedMeteor(trueDealer.myTransform.position, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "SAME"), "CollabMeteorBullet", bulletDamage, 0, string.Empty, characterController, null);
	}
}

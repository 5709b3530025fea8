using System.Runtime.CompilerServices;

/// <summary>
/// On the owner's damaging hits (see MeteorScript), the meteor falls on the perk's dealer, not on
/// the target. It is tagged as same-side and uses the collab bullet.
/// </summary>
public class PlayerKillMeteorScript : MeteorScript
{
	protected override void fireBullet(CharacterController target)
	{
		MeteorRainScript.fireOneAimedMeteor(trueDealer.myTransform.position, DamageDealer.friendOrFoeTagTranslator(characterController.connector.gameUnit, "SAME"), "CollabMeteorBullet", bulletDamage, 0, string.Empty, characterController, null);
	}
}

/// <summary>
/// A heavy fling attack that fires the item's bullet at an aimed angle under Ranged.
/// </summary>
public class CharacterActionFlingHeavy : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		bulletName = itemSpawnBullet;
		attackType = "flingHeavy";
		aimedBulletAngle = true;
		usageLocalizedArea = new LocalizedArea("Ranged");
	}
}

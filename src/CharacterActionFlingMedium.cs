/// <summary>
/// A medium fling attack that fires the item's bullet at an aimed angle under Ranged.
/// </summary>
public class CharacterActionFlingMedium : CharacterActionMeleeAttack
{
	protected override void _setupAttack()
	{
		bulletName = itemSpawnBullet;
		attackType = "flingMedium";
		aimedBulletAngle = true;
		usageLocalizedArea = new LocalizedArea("Ranged");
	}
}

/// <summary>
/// Sets the badge effect to "HealingBoostEffect" with the sound "blip".
/// </summary>
public class HealingBoostEffectScript : AnimatedBadgeEffectScript
{
	protected override void setupBadge()
	{
		effectName = "HealingBoostEffect";
		soundName = "blip";
	}
}

/// <summary>
/// Elements (DamageReceiver.GameElementTypes values) named by their colour in beliefs. Bomb,
/// Light and Fear have no element of their own: the bomb is fire, and light and fear are the
/// magic of the zones and explosions that use them.
/// </summary>
public static class ElementColour
{
	public const int Bomb = (int)DamageReceiver.GameElementTypes.Fire;
	public const int Light = (int)DamageReceiver.GameElementTypes.Magic;
	public const int Fear = (int)DamageReceiver.GameElementTypes.Magic;
	public const int Water = (int)DamageReceiver.GameElementTypes.Water;
}

/// <summary>
/// Eleven damage source kinds, numbered 0 to 10 from Throwable to Meteor.
/// </summary>
public enum DamageDealerTypes
{
    Throwable,
    Explosion,
    Bullet,
    Trap,
    Logic,
    Self,
    AreaEffect,
    FloorLiquid,
    Slam,
    TickingOverTime,
    Meteor
}

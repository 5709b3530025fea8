/// <summary>
/// Curse that deals 1 true-element damage per tick as an absolute amount. It plays no hit
/// animation, cannot be dodged or crit, sends no notifications and does not wake stunned targets.
/// </summary>
public class CursedScript : GenericTickingScript
{
    protected override void setupDot() {
        tickApplicationMode = TickApplicationMode.Absolute;
        damagePerTick = 1f;
        element = (int)DamageReceiver.GameElementTypes.True;

        damageApplyFlags = DamageDealer.HitFlags.NoHitAnimation
                           | DamageDealer.HitFlags.CannotBeDodged
                           | DamageDealer.HitFlags.CanDamageStunned
                           | DamageDealer.HitFlags.DontWakeStunned
                           | DamageDealer.HitFlags.CannotBeCritical
                           | DamageDealer.HitFlags.AvoidNotifications;
    }
}

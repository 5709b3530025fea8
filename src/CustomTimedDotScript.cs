/// <summary>
/// A script extension that applies a custom damage over time for a limited duration
/// </summary>
public class CustomTimedDotScript : GenericTickingScript {

    /// <summary>
    /// How many seconds the dot lasts from setup, 1 by default.
    /// </summary>
    private float duration = 1.0f;
    private float startTime;

    public void setDuration(float _duration) {
        this.duration = _duration;
    }

    protected override void setupDot() {
        startTime = EvilTimer.gameplayTimer.time;
    }

    /// <summary>
    /// Overrides damage, stun, tick interval, element and duration in one call. Damage is relative
    /// to max health unless another mode is given.
    /// </summary>
    public void setCustomDotValues(float damagePerTick, int element, float duration, TickApplicationMode tickApplicationMode = TickApplicationMode.RelativeToMaxHealth,
        float tickingTime = 1f, int stunPerTick = 0) {
        overrideDamage(damagePerTick);
        overrideStun(stunPerTick);
        overrideTickingTime(tickingTime);
        overrideElement(element);
        setDuration(duration);
        this.tickApplicationMode = tickApplicationMode;
    }

    protected override void _update()
    {
        // The script removes itself once the gameplay timer passes start plus duration. For
        // example, a start at 10 with duration 2.5 ends after 12.5.
        if (EvilTimer.gameplayTimer.time > startTime + duration) {
            characterController.removePerkScript(this);
        }
    }
}

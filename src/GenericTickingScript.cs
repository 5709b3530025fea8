/*
 * Base for damage-over-time perks. Start calls setupDot to get subclass values and turns
 * damagePerTick into a per-tick amount according to the mode. Update runs dotTick each time more
 * than tickingTime of gameplay time has passed, then calls _update. The default tick plays
 * appliedSfx, or "impattoGeneric" when appliedSfx is empty, and deals the amount to this
 * character's own damage receiver, credited to trueDealer.
 */
using UnityEngine;

public class GenericTickingScript : PerkScript
{
	public enum TickApplicationMode
	{
		RelativeToMaxHealth,
		RelativeToCurrentHealth,
		Absolute
	}

	protected TickApplicationMode tickApplicationMode;

	protected float damagePerTick;

	protected int stunPerTick;

	protected int element;

	protected string appliedSfx;

	private float finalDotDamage;

	private float lastTickTime;

	protected float tickingTime = 1f;

	protected DamageDealer.HitFlags damageApplyFlags = DamageDealer.HitFlags.NoHitAnimation | DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned | DamageDealer.HitFlags.DontWakeStunned | DamageDealer.HitFlags.CannotBeCritical;

	/// <summary>
	/// Takes effect only if called before Start, which copies damagePerTick into finalDotDamage
	/// once. Later calls do not change the tick amount.
	/// </summary>
	public void overrideDamage(float _damagePerTick)
	{
		damagePerTick = _damagePerTick;
	}

	public void overrideTickingTime(float _tickingTime)
	{
		tickingTime = _tickingTime;
	}

	public void overrideStun(int _stun)
	{
		stunPerTick = _stun;
	}

	public void overrideElement(int _element)
	{
		element = _element;
	}

	public void overrideSfx(string _appliedSfx)
	{
		appliedSfx = _appliedSfx;
	}

	protected virtual void setupDot()
	{
	}

	private void Start()
	{
		characterController = GetComponent<CharacterController>();
		setupDot();
		finalDotDamage = damagePerTick;
		// RelativeToMaxHealth with damagePerTick 0.05 and 200 max health gives 10 per tick. Health
		// is read only here, never again at each tick.
		switch (tickApplicationMode)
		{
		case TickApplicationMode.RelativeToMaxHealth:
			finalDotDamage *= characterController.maxHealthPoints;
			break;
		case TickApplicationMode.RelativeToCurrentHealth:
			finalDotDamage *= characterController.healthPoints;
			break;
		case TickApplicationMode.Absolute:
			break;
		}
		lastTickTime = EvilTimer.gameplayTimer.time;
	}

	private void Update()
	{
		// The comparison is strictly greater. With tickingTime 1 and a last tick at 5.0, a frame
		// at 6.0 waits, while a frame at 6.02 ticks and restarts the timer from 6.02.
		if (EvilTimer.gameplayTimer.time - lastTickTime > tickingTime)
		{
			dotTick();
			lastTickTime = EvilTimer.gameplayTimer.time;
		}
		_update();
	}

	protected virtual void _update()
	{
	}

	protected virtual void dotTick()
	{
		if (StringExt.IsNullOrEmpty(appliedSfx))
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "impattoGeneric", base.transform, EvilAudioManager.LoopType.NoLoop);
		}
		else
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", appliedSfx, base.transform, EvilAudioManager.LoopType.NoLoop);
		}
		if (finalDotDamage == 0f)
		{
			finalDotDamage = 1f;
		}
		DamageDealer.dealGenericDamage(characterController.damageReceiver, Mathf.RoundToInt(finalDotDamage), stunPerTick, string.Empty, element, trueDealer, trueDealerGameUnit, DamageDealerTypes.TickingOverTime, damageApplyFlags, 0f);
	}
}

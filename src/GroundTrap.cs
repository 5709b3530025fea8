/*
 * A pooled ground trap whose state machine (GettingReady, Ready, Triggered, Reloading, Exhausted)
 * is driven by the gameplay timer. Update advances most of the state changes. A Triggered-type
 * trap arms when a friend-tagged unit on the character or pickable layer stays in its collider,
 * then fires once activationTime has passed. A Timed trap fires whenever a shared step timer
 * reports this trap's phase. Firing plays effects, damages receivers in a radius, spends a charge,
 * and then either reloads or kills the trap. Pool activation resets charges, targets and the timer
 * subscription, and deactivation undoes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GroundTrap : GenericTrap
{
	public GroundTrapType myTrapType;

	public float timeToGetReady = 0.2f;

	public string activatedOnomatopeia;

	public string activatedSfx;

	public Animator trapAnimator;

	public int trapCharges;

	/// <summary>
	/// Charges left in the current activation, refilled from trapCharges in setupTrap; when
	/// trapCharges is 0 the trap never runs out and always reloads.
	/// </summary>
	private int currentTrapCharges;

	public bool killOnExhaustion;

	private TrapState state;

	/// <summary>
	/// Seconds of gameplay time after setup before Update kills the trap; 0 disables the limit.
	/// </summary>
	public float trapLifetime;

	private float trapStartTime;

	/// <summary>
	/// Gameplay-timer stamps marking when Triggered, Reloading and GettingReady began; Update
	/// compares each with activationTime, resetCooldown and timeToGetReady.
	/// </summary>
	private float triggerTime;

	private float cooldownTime;

	private float readyingTime;

	[HideInInspector]
	protected StealthObject _stealthObject;

	public bool notReadyAtStart;

	public float triggerRadius;

	/// <summary>
	/// True while activateTimedTrap is subscribed, so activation and deactivation add and remove
	/// the handler exactly once.
	/// </summary>
	private bool timedSetup;

	/// <summary>
	/// Reset on each pool activation so the first unpaused Update calls checkAndInitConnector once.
	/// </summary>
	private bool initialized;

	/// <summary>
	/// Receivers inside the trigger that passed the tag filter, maintained by OnTriggerEnter and
	/// OnTriggerExit.
	/// </summary>
	private List<DamageReceiver> targets = new List<DamageReceiver>();

	/// <summary>
	/// The onRemovedFromZone handler created for each target, kept so OnTriggerExit can unsubscribe
	/// that exact delegate instance.
	/// </summary>
	private Dictionary<DamageReceiver, ObjectController.OnEvent> securityDelegates = new Dictionary<DamageReceiver, ObjectController.OnEvent>();

	public TimerSystem.StepTimer.TimerTypes timedTrapTimer;

	/// <summary>
	/// Looks up the StealthObject on first use and caches it.
	/// </summary>
	public StealthObject stealthObject
	{
		get
		{
			if (this._stealthObject == null)
			{
				this._stealthObject = base.GetComponent<StealthObject>();
			}
			return this._stealthObject;
		}
	}

	/// <summary>
	/// A SphereCollider's radius overrides the inspector triggerRadius, so the damage area used in
	/// _activateTrap matches the trigger.
	/// </summary>
	private void Start()
	{
		PooledObjectControllerBehaviour pooledObjectControllerBehaviour = base.GetComponent<PooledObjectControllerBehaviour>();
		pooledObjectControllerBehaviour.onActivation += this.onObjectActivated;
		GamePlayManager.registerAnimator(this.trapAnimator);
		pooledObjectControllerBehaviour.onDeactivation += this.onObjectDeactivated;
		SphereCollider component = base.GetComponent<SphereCollider>();
		if (component != null)
		{
			this.triggerRadius = component.radius;
		}
	}

	private void OnDestroy()
	{
		GamePlayManager.unregisterAnimator(this.trapAnimator);
	}

	/// <summary>
	/// Connector and controller references are cleared so they are resolved again for the new use
	/// of this pooled object.
	/// </summary>
	private void onObjectActivated(PooledObjectControllerBehaviour myself)
	{
		this._connector = null;
		this._trapController = null;
		this.targets.Clear();
		this.securityDelegates.Clear();
		this.setupTrap();
		this.initialized = false;
		if (this.myTrapType == GroundTrapType.Timed && !this.timedSetup)
		{
			this.timedSetup = true;
			TimerSystem.Self.getTimer(this.timedTrapTimer).onStepEvent += this.activateTimedTrap;
		}
	}

	private void onObjectDeactivated(PooledObjectControllerBehaviour myself)
	{
		this._connector = null;
		this._trapController = null;
		if (this.myTrapType == GroundTrapType.Timed && this.timedSetup)
		{
			this.timedSetup = false;
			TimerSystem.Self.getTimer(this.timedTrapTimer).onStepEvent -= this.activateTimedTrap;
		}
		this.targets.Clear();
		this.securityDelegates.Clear();
	}

	/// <summary>
	/// A Triggered trap with timeToGetReady 0.2 starts in GettingReady at time t and becomes Ready
	/// in the first Update at or after t+0.2; other types start Ready unless notReadyAtStart is
	/// set.
	/// </summary>
	private void setupTrap()
	{
		if (this.trapAnimator == null)
		{
			this.trapAnimator = base.GetComponentInChildren<Animator>();
		}
		this.currentTrapCharges = this.trapCharges;
		this.trapStartTime = EvilTimer.gameplayTimer.time;
		if (this.stealthObject != null)
		{
			this.stealthObject.resetStealth();
		}
		if (this.notReadyAtStart || (this.timeToGetReady > 0f && this.myTrapType == GroundTrapType.Triggered))
		{
			this.resetTrap();
		}
		else
		{
			this.state = TrapState.Ready;
		}
		// Disabling the component stops Update, so a ManualLogic trap's timers are never advanced
		// here.
		if (this.myTrapType == GroundTrapType.ManualLogic)
		{
			base.enabled = false;
		}
	}

	/// <summary>
	/// Runs on every step of the shared timer and fires when the step's phase equals trapPhase,
	/// regardless of the current state.
	/// </summary>
	private void activateTimedTrap(int phase)
	{
		if (phase == this.trapPhase)
		{
			this.activateTrap();
		}
	}

	/// <summary>
	/// Loading, pause and exhaustion stop all processing, including the lifetime check at the end.
	/// </summary>
	private void Update()
	{
		if (GamePlayManager.loadingDelayed)
		{
			return;
		}
		if (GamePlayManager.gamePaused || this.state == TrapState.Exhausted)
		{
			return;
		}
		if (!this.initialized)
		{
			this.checkAndInitConnector();
			this.initialized = true;
		}
		switch (this.myTrapType)
		{
		case GroundTrapType.Timed:
			// After the cooldown, a Timed trap passes through GettingReady straight into Ready in
			// the same frame.
			if (this.state == TrapState.Reloading && EvilTimer.gameplayTimer.time - this.cooldownTime >= this.resetCooldown)
			{
				this.resetTrap();
				this.readyTrap();
			}
			break;
		case GroundTrapType.Triggered:
			switch (this.state)
			{
			// A Ready trap waits here for OnTriggerStay or externalTriggerTrap.
			case TrapState.Ready:
				break;
			case TrapState.Triggered:
				// With activationTime 0.5 and a trigger at 10.0, the trap fires in the first frame
				// at or after 10.5.
				if (EvilTimer.gameplayTimer.time - this.triggerTime >= this.activationTime)
				{
					this.activateTrap();
				}
				break;
			case TrapState.Reloading:
				if (EvilTimer.gameplayTimer.time - this.cooldownTime >= this.resetCooldown)
				{
					this.resetTrap();
				}
				break;
			case TrapState.GettingReady:
				if (EvilTimer.gameplayTimer.time - this.readyingTime >= this.timeToGetReady)
				{
					this.readyTrap();
				}
				break;
			}
			break;
		}
		// With trapLifetime 5 and a start at 20, the trap is killed immediately in the first frame
		// past 25.
		if (this.trapLifetime != 0f && EvilTimer.gameplayTimer.time > this.trapStartTime + this.trapLifetime)
		{
			this.killTrap(true);
		}
	}

	private void OnTriggerEnter(Collider coll)
	{
		// Accepts only the root object's DamageReceiver with a connected character, ignores
		// receivers already listed, and treats a null or empty hittableTags as matching
		// everything.
		DamageReceiver damageReceiver = SceneManager.GetRootGameObject(coll.gameObject.transform).GetComponent<DamageReceiver>();
		if (damageReceiver != null && damageReceiver.hasCharConnected && !this.targets.Contains(damageReceiver))
		{
			bool flag = false;
			if (this.hittableTags == null || this.hittableTags.Length == 0)
			{
				flag = true;
			}
			else
			{
				for (int i = 0; i < this.hittableTags.Length; i++)
				{
					if (damageReceiver.gameUnit.isTagged(this.hittableTags[i]))
					{
						flag = true;
						break;
					}
				}
			}
			if (flag)
			{
				this.targets.Add(damageReceiver);
				// The variable is declared before the lambda is assigned, so the lambda can
				// unsubscribe itself when the character is removed from its zone.
				ObjectController.OnEvent unregDelegate = null;
				unregDelegate = delegate()
				{
					this.targets.Remove(damageReceiver);
					damageReceiver.characterController.objectController.onRemovedFromZone -= unregDelegate;
					this.securityDelegates.Remove(damageReceiver);
				};
				damageReceiver.characterController.objectController.onRemovedFromZone += unregDelegate;
				this.securityDelegates.Add(damageReceiver, unregDelegate);
			}
		}
	}

	private void OnTriggerExit(Collider coll)
	{
		// Unsubscribes the stored delegate so a later zone removal does not touch this trap's
		// lists.
		DamageReceiver damageReceiver = SceneManager.GetRootGameObject(coll.gameObject.transform).GetComponent<DamageReceiver>();
		if (damageReceiver != null && damageReceiver.hasCharConnected && this.targets.Contains(damageReceiver))
		{
			this.targets.Remove(damageReceiver);
			if (this.securityDelegates.ContainsKey(damageReceiver))
			{
				damageReceiver.characterController.objectController.onRemovedFromZone -= this.securityDelegates[damageReceiver];
				this.securityDelegates.Remove(damageReceiver);
			}
		}
	}

	/// <summary>
	/// Only a Ready trap of the Triggered type is armed here, and only by a friend-tagged unit
	/// whose collider is on the character or pickable layer.
	/// </summary>
	private void OnTriggerStay(Collider coll)
	{
		if (this.myTrapType != GroundTrapType.Triggered)
		{
			return;
		}
		if (this.state != TrapState.Ready)
		{
			return;
		}
		LayerMask layerMask = (LayerMask)coll.gameObject.layer;
		if (layerMask != GameOptions.characterLayer && layerMask != GameOptions.pickableLayer)
		{
			return;
		}
		GameUnitConnector component = SceneManager.GetRootGameObject(coll.gameObject.transform).GetComponent<GameUnitConnector>();
		if (component != null && component.gameUnit.isTagged("friend"))
		{
			this.triggerTrap(component.GetComponent<CharacterController>());
		}
	}

	/// <summary>
	/// Stamps triggerTime for the Update countdown, shows the click indicator and calls
	/// removeStealth when a StealthObject is present.
	/// </summary>
	private void triggerTrap(CharacterController triggerer)
	{
		this.triggerTime = EvilTimer.gameplayTimer.time;
		this.state = TrapState.Triggered;
		FlyingNumbersGui.trapClick(base.transform, true, Vector3.up);
		if (this.stealthObject)
		{
			this.stealthObject.removeStealth();
		}
	}

	/// <summary>
	/// Default firing behaviour that subclasses may override: it damages friend- and foe-tagged
	/// receivers within triggerRadius+0.2 through inflictEffect, and plays the impact sound only if
	/// at least one was found.
	/// </summary>
	protected virtual void _activateTrap()
	{
		if (this.trapAnimator != null)
		{
			this.trapAnimator.SetBool("active", true);
		}
		if (DamageDealer.getDamageReceiversInArea(base.transform.position, this.triggerRadius + 0.2f, new string[]
		{
			"friend",
			"foe"
		}, new DamageDealer.InflictDamageAndEffects(this.inflictEffect)).Count > 0)
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "impattoGeneric", base.transform, EvilAudioManager.LoopType.NoLoop);
		}
	}

	/// <summary>
	/// With trapCharges 2, the first firing goes 2→1 and reloads, and the second goes 1→0 and kills
	/// the trap without the immediate flag.
	/// </summary>
	protected void activateTrap()
	{
		if (!this.activatedSfx.IsNullOrEmpty())
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", this.activatedSfx, base.transform, EvilAudioManager.LoopType.NoLoop);
		}
		if (!this.activatedOnomatopeia.IsNullOrEmpty())
		{
			FlyingNumbersGui.singleTrapOnomatopoeia(this.activatedOnomatopeia, base.transform.position + Vector3.up);
		}
		this._activateTrap();
		if (this.currentTrapCharges > 0)
		{
			this.currentTrapCharges--;
		}
		if (this.currentTrapCharges == 0 && this.trapCharges > 0)
		{
			this.killTrap(false);
		}
		else
		{
			this.cooldownTime = EvilTimer.gameplayTimer.time;
			this.state = TrapState.Reloading;
		}
	}

	/// <summary>
	/// Per-receiver callback from getDamageReceiversInArea, applying the inherited damage, stun,
	/// perks and element as trap damage that can hit stunned targets.
	/// </summary>
	private void inflictEffect(DamageReceiver dr)
	{
		DamageDealer.dealGenericDamage(dr, this.damage, this.stun, this.perksToApply, this.element, null, null, DamageDealerTypes.Trap, DamageDealer.HitFlags.CanDamageStunned, 0f);
	}

	private void killTrap(bool immediate = false)
	{
		// Setting Exhausted first makes Update return early from the next frame on.
		this.state = TrapState.Exhausted;
		this.trapController.suicideCharacter(immediate);
	}

	/// <summary>
	/// Overridable hook run by resetTrap; by default it clears the animator's "active" flag.
	/// </summary>
	protected virtual void _resetTrap()
	{
		if (this.trapAnimator != null)
		{
			this.trapAnimator.SetBool("active", false);
		}
	}

	protected virtual void _readyTrap()
	{
	}

	/// <summary>
	/// Always enters GettingReady; only a Triggered-type trap waits out timeToGetReady from
	/// readyingTime in Update.
	/// </summary>
	protected void resetTrap()
	{
		this._resetTrap();
		this.readyingTime = EvilTimer.gameplayTimer.time;
		this.state = TrapState.GettingReady;
	}

	protected void readyTrap()
	{
		this._readyTrap();
		this.state = TrapState.Ready;
	}

	/// <summary>
	/// Ignored unless the trap is Ready; Update only counts the resulting Triggered state down to
	/// firing for Triggered-type traps.
	/// </summary>
	public override void externalTriggerTrap(CharacterController trueDealer)
	{
		if (this.state == TrapState.Ready)
		{
			this.triggerTrap(trueDealer);
		}
	}
}

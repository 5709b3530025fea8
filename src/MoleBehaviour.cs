/*
 * Controls a burrowing mole for the logic engine. burrow and unburrow set an Animator bool and
 * start two timed easings as timers. The first toggles direct-damage avoidance partway through;
 * the second flips the burrowed flag and reports "ready" at the end. Both easings are kept in
 * fields so a new command, Reset or OnDestroy can remove unfinished ones. Update scrolls a texture
 * by how fast the character moves, and on the first frame after each pool activation it picks
 * particle materials from the object's name.
 */
using System;
using UnityEngine;

[LogicEngineClass]
public class MoleBehaviour : MonoBehaviour
{
	private Easing currentActivationEasing;

	private Easing currentTerminationEasing;

	public Renderer slidingUv;

	public float slideVelocity;

	public Animator anim;

	private CharacterController _characterController;

	private CharacterPrefab characterPrefab;

	public ParticleSystemRenderer[] particleCore;

	public ParticleSystemRenderer[] particleSmall;

	private bool setupped;

	private bool burrowed;

	/// <summary>
	/// Seconds into burrowing before avoidDirectDamage turns on; burrowAnimationTotalTime is when
	/// burrowing is reported done.
	/// </summary>
	private float burrowAnimationTime = 1.1f;

	private float burrowAnimationTotalTime = 2f;

	/// <summary>
	/// Seconds into surfacing before damage avoidance is lifted and "onSurfacing" is sent;
	/// unburrowAnimationTime is when "ready" follows.
	/// </summary>
	private float unburrowAnimationSurfacingTime = 0.4f;

	private float unburrowAnimationTime = 2f;

	/// <summary>
	/// Running texture offset, kept across frames so the scroll continues instead of jumping back
	/// to zero.
	/// </summary>
	private float oldSlideAmount;

	/// <summary>
	/// Looked up lazily and cached on first access; Update does nothing while it is still missing.
	/// </summary>
	private CharacterController characterController
	{
		get
		{
			if (this._characterController == null)
			{
				this._characterController = base.GetComponent<CharacterController>();
			}
			return this._characterController;
		}
	}

	private void Awake()
	{
		this.characterPrefab = base.GetComponent<CharacterPrefab>();
	}

	private void Start()
	{
		PooledObjectControllerBehaviour component = base.GetComponent<PooledObjectControllerBehaviour>();
		component.onActivation += this.onObjectActivated;
		GamePlayManager.registerAnimator(this.anim);
	}

	/// <summary>
	/// Runs on each activation from the pool, so the next Update picks the particle materials again
	/// from the current name.
	/// </summary>
	protected void onObjectActivated(PooledObjectControllerBehaviour myselfd)
	{
		this.setupped = false;
	}

	private void setupParticleEffects()
	{
		string path = string.Empty;
		string path2 = string.Empty;
		// Names are checked in order: "Fire" wins over "Poison", and any other name gets the dirt
		// materials.
		if (base.name.Contains("Fire"))
		{
			path = "lava_particle_mid";
			path2 = "lava_particle_small";
		}
		else if (base.name.Contains("Poison"))
		{
			path = "poison_particle_mid";
			path2 = "poison_particle_small";
		}
		else
		{
			path = "dirt_particle_mid";
			path2 = "dirt_particle_small";
		}
		for (int i = 0; i < this.particleCore.Length; i++)
		{
			this.particleCore[i].material = (Resources.Load(path) as Material);
		}
		for (int j = 0; j < this.particleSmall.Length; j++)
		{
			this.particleSmall[j].material = (Resources.Load(path2) as Material);
		}
	}

	private void Update()
	{
		if (this.characterController == null)
		{
			return;
		}
		if (!this.setupped)
		{
			this.setupped = true;
			this.setupParticleEffects();
		}
		float magnitude = this.characterController.currentFrameSpeed.magnitude;
		if (magnitude > 0f)
		{
			// The offset grows by speed times slideVelocity times the gameplay delta; e.g. speed
			// 2, slideVelocity 0.5 and delta 0.02 add 0.02 per frame. Writing to sharedMaterial
			// moves the texture on every renderer that shares that material.
			this.oldSlideAmount += magnitude * this.slideVelocity * EvilTimer.gameplayTimer.deltaTime;
			this.slidingUv.sharedMaterial.mainTextureOffset = new Vector2(this.oldSlideAmount, 0f);
		}
	}

	[LogicEngineMethod(null, new string[]
	{
		"ready"
	})]
	public void burrow(LEBCallMethod.MessageCallback callback)
	{
		// Already burrowed: answer at once so the graph is not left waiting.
		if (this.burrowed)
		{
			callback("ready", null);
			return;
		}
		this.anim.SetBool("burrow", true);
		// Any unfinished easing from an earlier burrow or unburrow is removed before its field is
		// overwritten, so only this command's timers are tracked.
		if (this.currentActivationEasing != null && !this.currentActivationEasing.completed)
		{
			EasingManager.removeEasingImmediate(this.currentActivationEasing, false);
		}
		this.currentActivationEasing = Easing.easeFloat(0f, 1f, this.burrowAnimationTime, EasingType.Linear, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingComplete(delegate(Easing es)
		{
			this.characterPrefab.avoidDirectDamage = true;
		});
		if (this.currentTerminationEasing != null && !this.currentTerminationEasing.completed)
		{
			EasingManager.removeEasingImmediate(this.currentTerminationEasing, false);
		}
		this.currentTerminationEasing = Easing.easeFloat(0f, 1f, this.burrowAnimationTotalTime, EasingType.Linear, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingComplete(delegate(Easing es)
		{
			// burrowed flips only here, after the full 2 seconds, so an unburrow issued earlier
			// still sees false and replies "ready" at once.
			this.burrowed = true;
			callback("ready", null);
		});
	}

	[LogicEngineMethod(null, new string[]
	{
		"ready",
		"onSurfacing"
	})]
	public void unburrow(LEBCallMethod.MessageCallback callback)
	{
		// Not burrowed, which includes the 2 seconds while a burrow is still running: reply
		// "ready" immediately.
		if (!this.burrowed)
		{
			callback("ready", null);
			return;
		}
		if (this.currentActivationEasing != null && !this.currentActivationEasing.completed)
		{
			EasingManager.removeEasingImmediate(this.currentActivationEasing, false);
		}
		this.anim.SetBool("burrow", false);
		// Two outputs fire in sequence: "onSurfacing" after 0.4 s, together with lifting damage
		// avoidance, then "ready" after 2 s.
		this.currentActivationEasing = Easing.easeFloat(0f, 1f, this.unburrowAnimationSurfacingTime, EasingType.Linear, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingComplete(delegate(Easing es)
		{
			this.characterPrefab.avoidDirectDamage = false;
			callback("onSurfacing", null);
		});
		if (this.currentTerminationEasing != null && !this.currentTerminationEasing.completed)
		{
			EasingManager.removeEasingImmediate(this.currentTerminationEasing, false);
		}
		this.currentTerminationEasing = Easing.easeFloat(0f, 1f, this.unburrowAnimationTime, EasingType.Linear, "NpcLogics_Pausable", RenderTimerType.UnityUpdate).setOnEasingComplete(delegate(Easing es)
		{
			this.burrowed = false;
			callback("ready", null);
		});
	}

	[LogicEngineMethod(null, new string[]
	{
		"done"
	})]
	public void playMoleHitMeAnimation(LEBCallMethod.MessageCallback callback)
	{
		this.anim.SetBool("hitMe", true);
		callback("done", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"done"
	})]
	public void stopMoleHitMeAnimation(LEBCallMethod.MessageCallback callback)
	{
		this.anim.SetBool("hitMe", false);
		callback("done", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"done"
	})]
	public void startMoleSpit(LEBCallMethod.MessageCallback callback)
	{
		this.anim.SetBool("spitting", true);
		callback("done", null);
	}

	[LogicEngineMethod(null, new string[]
	{
		"done"
	})]
	public void stopMoleSpit(LEBCallMethod.MessageCallback callback)
	{
		this.anim.SetBool("spitting", false);
		callback("done", null);
	}

	/// <summary>
	/// Undoes the animator registration made in Start and removes both easings.
	/// </summary>
	private void OnDestroy()
	{
		EasingManager.removeEasing(this.currentActivationEasing);
		EasingManager.removeEasing(this.currentTerminationEasing);
		GamePlayManager.unregisterAnimator(this.anim);
	}

	/// <summary>
	/// Sends no output; it removes pending easings and forces the surfaced, damageable state
	/// directly.
	/// </summary>
	[LogicEngineMethod(null, new string[0])]
	public void Reset(LEBCallMethod.MessageCallback callback)
	{
		if (this.currentActivationEasing != null && !this.currentActivationEasing.completed)
		{
			EasingManager.removeEasingImmediate(this.currentActivationEasing, false);
		}
		if (this.currentTerminationEasing != null && !this.currentTerminationEasing.completed)
		{
			EasingManager.removeEasingImmediate(this.currentTerminationEasing, false);
		}
		this.anim.SetBool("burrow", false);
		this.characterPrefab.avoidDirectDamage = false;
		this.burrowed = false;
	}
}

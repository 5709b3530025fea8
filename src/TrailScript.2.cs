/*
 * Base for perks that leave a bullet trail after a dodge. A dodge starts a timed trail with
 * probability effectChance, and Update then calls the subclass's fireBullet every bulletDropGap
 * seconds until trailDuration seconds pass. The defaults give about 15 bullets over 3 seconds.
 */
using System;
using UnityEngine;

public abstract class TrailScript : PerkScript
{
	protected int bulletDamage
	{
		get
		{
			return this._bulletDamage;
		}
	}

	protected abstract void fireBullet();

	protected abstract void init();

	private void Update()
	{
		if (this.trailEnabled)
		{
			if (EvilTimer.gameplayTimer.time > this.trailStartTime + (float)this.trailDuration)
			{
				this.trailEnabled = false;
				return;
			}
			if (EvilTimer.gameplayTimer.time > this.lastBulletDropTime + this.bulletDropGap)
			{
				this.lastBulletDropTime = EvilTimer.gameplayTimer.time;
				this.fireBullet();
			}
		}
	}

	private void Start()
	{
		this.characterController.onDodge += this.startTrail;
		// init runs before the damage is computed, so a subclass can change perTierDamage there;
		// at tier 3 the default of 15 gives 45.
		this.init();
		this._bulletDamage = Mathf.RoundToInt(this.perTierDamage * (float)this.characterController.tier);
	}

	private void startTrail(CharacterController trueDealer, DamageDealer.HitFlags damageFlags)
	{
		if (UnityEngine.Random.value >= this.effectChance)
		{
			return;
		}
		// A dodge during a live trail restarts it, which pushes its end later.
		this.lastBulletDropTime = EvilTimer.gameplayTimer.time;
		this.trailStartTime = this.lastBulletDropTime;
		this.trailEnabled = true;
	}

	private void OnDestroy()
	{
		this.trailEnabled = false;
		this.characterController.onDodge -= this.startTrail;
	}

	protected float bulletDropGap = 0.2f;

	protected int trailDuration = 3;

	protected float effectChance = 1f;

	protected float perTierDamage = 15f;

	private float lastBulletDropTime;

	private float trailStartTime;

	private bool trailEnabled;

	private int _bulletDamage;
}

/*
 * Base for trail perks. Start runs init, truncates perTierDamage into bulletDamage, and subscribes
 * to onMoved. On each move, fireBullet runs if a 0–1 roll is at most effectChance, so a chance of
 * 1 always fires.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public abstract class TrailScript : PerkScript
{
	public float effectChance;

	public float perTierDamage;

	protected float bulletDropGap;

	protected int trailDuration;

	protected void Start()
	{
		init();
		// The cast truncates, so a perTierDamage of 8.9 gives 8.
		bulletDamage = (int)perTierDamage;
		characterController.onMoved += fireBulletPerkEffect;
	}

	public void fireBulletPerkEffect()
	{
		if (UnityEngine.Random.Range(0f, 1f) <= effectChance)
		{
			fireBullet();
		}
	}

	protected void OnDestroy()
	{
		characterController.onMoved -= fireBulletPerkEffect;
	}

	protected abstract void init();

	protected abstract void fireBullet();
}

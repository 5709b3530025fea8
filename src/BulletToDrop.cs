/*
 * Stores the impact power, stun power, on-hit perk string and loot table for a bullet that is
 * dropped after a delay.
 */
using UnityEngine;
using Rewired;

public class BulletToDrop {
	public float bulletDropTimer;
	public float bulletDropLastTime;
	public int bulletDropimpactPower;
	public int bulletDropstunPower;
	public string bulletDropOnHitPerks;
	public string bulletOnKillLootTable;
	public BulletToDrop(float dropClockDelay, int impactPower, int stunPower, string onHitPerks, string bulletLootTable) {
		bulletDropTimer = dropClockDelay;
		bulletDropimpactPower = impactPower;
		bulletDropstunPower = stunPower;
		bulletDropOnHitPerks = onHitPerks;
		bulletOnKillLootTable = bulletLootTable;
		// Stamping the gameplay time here lets the delay in bulletDropTimer be measured from
		// creation.
		bulletDropLastTime = EvilTimer.gameplayTimer.time;
	}
}

/*
 * Makes the character fall asleep after repeated hits. Each full damage effect whose flags are not
 * exactly NoHitAnimation lowers effectChance. Once effectChance is in the window or at 0, the
 * first countToStart such calls only count down; later calls play the sleep sound and puffs, plus
 * an attack voice for four named units. At 0 or below, the character is also stunned.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class TiredScript : PerkScript
{
	public float effectChance;

	public int countToStart;

	private void Start()
	{
		characterController.damageReceiver.onFullDamageEffect += perkEffect;
	}

	public void perkEffect(int damage, DamageReceiver.GameDamageTypes damageType, float stopTimeInflicted, CharacterController trueDealer, bool isCriticalHit, DamageDealer.HitFlags flags)
	{
		if (flags != DamageDealer.HitFlags.NoHitAnimation && flags != DamageDealer.HitFlags.NoHitAnimation)
		{
			// The integer Range(20, 30) gives 20 to 29, so each hit removes 0.20 to 0.29. Starting
			// from 1.0, four hits of 0.25 reach 0.
			effectChance -= (float)UnityEngine.Random.Range(20, 30) * 0.01f;
		}
		// The rest of this runs only while effectChance is between 0.30 and 0.31, or once it is 0
		// or below.
		if ((!(effectChance >= 0.3f) || !(effectChance <= 0.31f)) && effectChance > 0f)
		{
			return;
		}
		if (countToStart == 0)
		{
			EvilAudioManager.Self.PlaySFX3D("3DSOUND", "sleep", base.transform, EvilAudioManager.LoopType.NoLoop);
			SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ParticleEffects/puffsTramazzo", characterController.myTransform.position, Quaternion.identity).transform.parent = characterController.myTransform;
			if (characterController.hasConnector && (characterController.connector.gameUnit.gameUnitName == "Flascio" || characterController.connector.gameUnit.gameUnitName == "Monstachipgangela" || characterController.connector.gameUnit.gameUnitName == "Nippevich" || characterController.connector.gameUnit.gameUnitName == "Mariangiongiangela"))
			{
				EvilAudioManager.Self.PlaySFX3D("3DSOUND", "VOCALS_ATTACK_" + characterController.connector.gameUnit.gameUnitName, base.transform, EvilAudioManager.LoopType.NoLoop);
			}
		}
		else
		{
			countToStart--;
		}
		if (effectChance <= 0f)
		{
			// Stuns with a stun power of 30000.
			characterController.stun(30000);
		}
	}

	private void OnDestroy()
	{
		characterController.damageReceiver.onFullDamageEffect -= perkEffect;
	}
}

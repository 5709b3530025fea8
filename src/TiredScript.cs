using System;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Each hit drains 0.20 to 0.29 from effectChance. The character is stunned once the value drops to
/// 0 or below.
/// </summary>
public class TiredScript : PerkScript
{
	public float effectChance;

	public int countToStart;

	private void Start()
	{
		characterController.onHit += perkEffect;
	}

	public void perkEffect(DamageDealerTypes damageType, ref DamageOutcome outcome, CharacterController structuralDamageDealer, CharacterController trueDealer, ref int damage, ref int kind, string dealerName, ref DamageDealer.HitFlags flags)
	{
		if (!(trueDealer == null) || StringExt.IsNullOrEmpty(dealerName))
		{
			if (flags != DamageDealer.HitFlags.NoHitAnimation && flags != DamageDealer.HitFlags.NoHitAnimation)
			{
				// Integer Range(20,30) gives 20 to 29, so each drain is 0.20 to 0.29.
				effectChance -= (float)UnityEngine.Random.Range(20, 30) * 0.01f;
			}
			// The rest of this runs only while effectChance is between 0.30 and 0.31.
			if (!(effectChance >= 0.3f) || !(effectChance <= 0.31f))
			{
				return;
			}
			// Sound, puffs and named-character vocals play only once countToStart has reached 0.
			if (countToStart == 0)
			{
				EvilAudioManager.Self.PlayAttackSFX3D("sleep", base.transform, EvilAudioManager.LoopType.NoLoop);
				SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ParticleEffects/puffsTramazzo", characterController.myTransform);
				if (characterController.Character != null && (characterController.Character.CharacterName == "Flascio" || characterController.Character.CharacterName == "Monstachipgangela" || characterController.Character.CharacterName == "Nippevich" || characterController.Character.CharacterName == "Mariangiongiangela"))
				{
					EvilAudioManager.Self.PlayAttackVocals(characterController.teamInitial, "VOCALS_ATTACK_" + characterController.teamInitial + characterController.characterIntId, null, base.transform, EvilAudioManager.LoopType.NoLoop);
				}
			}
			else
			{
				countToStart--;
			}
			if (effectChance <= 0f)
			{
				// The stun value is 30000 with argument 2, credited to the hitter.
				characterController.applyStatus(StatusType.Stun, 30000, 2, false, -1, trueDealer, 0);
			}
		}
	}

	private void OnDestroy()
	{
		characterController.onHit -= perkEffect;
	}
}

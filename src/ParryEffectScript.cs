/*
 * On any parry condition, applies boostyEffectName to each same-side character within 2.8 of the
 * player, with the player as source. On a max parry, sets the by-ref flag to true. Both handlers
 * are removed on destroy if the character still exists.
 */
using Rewired;
using UnityEngine;

public class ParryEffectScript : PerkScript
{
	protected float parryBoostRadius;
	private string boostyEffectName;

	private void Start()
	{
		parryBoostRadius = 2.8f;
		characterController.onAnyParryCondition += parryBoost;
		characterController.onMaxParry += maxParryBoost;
	}

	private void OnDestroy()
	{
		if (!(characterController == null))
		{
			characterController.onAnyParryCondition -= parryBoost;
			characterController.onMaxParry -= maxParryBoost;
		}
	}

	private void parryBoost(CharacterController caller)
	{
		DamageDealer.getDamageReceiversInArea(playerController.myTransform.position, parryBoostRadius, new string[1] { "same" }, (DamageReceiver drTarget) => drTarget.GetComponent<CharacterController>().applyPerk(boostyEffectName, playerController, true));
	}

	private void maxParryBoost(int whatever, ref bool relemtless)
	{
		relemtless = true;
	}
}

/*
 * Fires a fan of flaming bullets from the caster after pushing opposite-side units within 2 units
 * away. Bullet damage follows skill power, and both the bullet count and the damage fill the
 * description. Activation clears the busy and active flags itself.
 */
using System;
using UnityEngine;

public class PlayerActionCookSuper : CharacterActionAnimated
{
	protected override int actionManaCost
	{
		get
		{
			return 40 + this.playerController.superAbilityManaCostIncrease;
		}
	}

	private int bulletDamage
	{
		get
		{
			// Example: skill power 100 gives 40 damage per bullet.
			return Mathf.RoundToInt((float)this.controller.skillPower * 0.4f);
		}
	}

	public override string getComputedDescription()
	{
		string computedDescription = base.getComputedDescription();
		computedDescription = computedDescription.Replace("[1]", "[EC008C]" + this.numberOfBullets + "[-]");
		return computedDescription.Replace("[2]", "[FFB400]" + this.bulletDamage + "[-]");
	}

	protected override void _animatedActionActivation()
	{
		this.playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["COOK_SUPER"], this.playerController.characterPrefab.flyingNumbers, this.playerController, 2f);
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionFireM", this.controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);
		string[] damageTags = DamageDealer.friendOrFoeTagTranslator(this.controller.connector.gameUnit, "OPPOSITE");
		DamageDealer.getDamageReceiversInArea(this.controller.myTransform.position, 2f, damageTags, delegate(DamageReceiver drTarget)
		{
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - this.controller.myTransform.position, true) * 4f;
		});
		// Each bullet i takes dirs[i], so numberOfBullets must not exceed the six entries of dirs;
		// with 5, the first five directions are used.
		for (int i = 0; i < this.numberOfBullets; i++)
		{
			ForwardBulletBehaviour.create("FlamingChickenBullet", this.controller, this.controller.characterPrefab.bulletFirePoints[0].position, this.dirs[i], this.bulletDamage, 101, "onFire", 0.4f, damageTags, 0f, false);
		}
		this.animStateBusy = false;
		this.actionIsActive = false;
	}

	private int numberOfBullets = 5;

	/// <summary>
	/// The directions lie in the XZ plane, and the diagonal ones have length about 0.71 rather than
	/// 1.
	/// </summary>
	private Vector3[] dirs = new Vector3[]
	{
		new Vector3(0f, 0f, -1f),
		new Vector3(-0.5f, 0f, 0.5f),
		new Vector3(0.5f, 0f, 0.5f),
		new Vector3(0f, 0f, 1f),
		new Vector3(-0.5f, 0f, -0.5f),
		new Vector3(0.5f, 0f, -0.5f)
	};
}

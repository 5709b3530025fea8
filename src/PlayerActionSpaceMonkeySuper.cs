/*
 * Super that holds the caster in a floating animation for duration seconds while a laser bullet
 * follows the player's gizmo aim. _startAction stretches the animation to duration and moves
 * activation to time 0. Activation creates the bullet and stores it in the field. _handleAction
 * keeps moving that bullet and kills it near the end. Ending and reset both go through Reset,
 * which clears the animation flag and kills any live bullet.
 */
using UnityEngine;

public class PlayerActionSpaceMonkeySuper : CharacterActionAnimated
{
	private LaserBulletBehaviour bullet;

	/// <summary>
	/// Seconds; used as animationTime and balloon time, and shown as [1] in the description.
	/// </summary>
	private int duration = 2;

	protected override int actionManaCost
	{
		get
		{
			return 50 + playerController.superAbilityManaCostIncrease;
		}
	}

	private int bulletDamage{
		get{
			// A quarter of skillPower rounded; for example, skillPower 100 gives 25.
			return Mathf.RoundToInt(controller.skillPower * 0.25f);
		}
	}

	public override string getComputedDescription(){
		string processedDescription = base.getComputedDescription();

		processedDescription = processedDescription.Replace("[1]","[EC008C]" + duration + "[-]");
		processedDescription = processedDescription.Replace("[2]","[FFB400]" + bulletDamage + "[-]");

		return processedDescription;
	}

	protected override void _startAction()
	{
		base._startAction();
		// The animation lasts the whole duration, and activation at time 0 makes the bullet appear
		// at once.
		animationTime = duration;
		activationFrame = 0f;
		controller.anim.SetBool("floatingPower", true);
	}

	protected override void _animatedActionActivation()
	{
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "energyWaveFired", controller.myTransform, EvilAudioManager.LoopType.NoLoop);
		playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["SPACEMONKEY_SUPER"], playerController.characterPrefab.flyingNumbers,playerController, duration);

		Vector3 myShotDirection = playerController.getGizmoPointedDirection();

		// The bullet starts one size-scaled step ahead of the fire point along the aim.
		bullet = LaserBulletBehaviour.create("EnergyWaveBullet",
		                                                 controller,
		                              controller.characterPrefab.bulletFirePoints[0].position + myShotDirection * controller.characterPrefab.sizeMultiplier,
		                              myShotDirection,
		                              bulletDamage,
		                              0,
		                              string.Empty,
																						DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit,"OPPOSITE"),
		                              0.2f);
	}

	protected override void _animatedActionEnding()
	{
		Reset();
	}

	protected override void _handleAction()
	{
		// Runs on each handled frame: opposite units within 2 get a weak 0.3 push away from the
		// caster, compared with 4 in the single-shot supers.
		string[] damageArray = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit,"OPPOSITE");
		DamageDealer.getDamageReceiversInArea(controller.myTransform.position,2f, damageArray, delegate(DamageReceiver drTarget) {
			drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 0.3f;
		});

		base._handleAction();

		if(bullet != null)
		{
			// Re-reads the aim each frame so the beam, its knockback and the caster's facing
			// follow the player.
			Vector3 predictiveAim = playerController.getGizmoPointedDirection();
			controller.setLookDirection(predictiveAim.x);
			bullet.transform.position = controller.characterPrefab.bulletFirePoints[0].position + predictiveAim * controller.characterPrefab.sizeMultiplier;
			bullet.transform.forward = predictiveAim;
			bullet.setupBulletKnockback(true, predictiveAim * GameOptions.Self.meleeAttackKnockback);

			// Kills the bullet once less than fadeTime remains; for example, animationTime 2 and
			// fadeTime 0.5 kill it after 1.5 seconds.
			if(EvilTimer.gameplayTimer.time - startTime > animationTime - bullet.fadeTime)
			{
				bullet.killBullet();
			}
		}
	}

	protected override void _resetAction()
	{
		Reset();
	}

	/// <summary>
	/// Nulling the field makes later _handleAction calls skip the bullet steps, and the null check
	/// keeps killBullet from running on a missing bullet.
	/// </summary>
	private void Reset()
	{
		controller.anim.SetBool("floatingPower", false);
		if(bullet != null)
		{
			bullet.killBullet();
		}
		bullet = null;
	}
}

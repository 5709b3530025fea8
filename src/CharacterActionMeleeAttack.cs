/*
 * Base for preset-driven attacks that fire forward bullets from each fire point. In _initAction,
 * the subclass hook _setupAttack picks a preset through attackType, and the chosen animation type
 * is sent to the animator. In _startAction, the combo advances and the aim direction and optional
 * range are fixed. _animatedActionActivation then applies dash and knockback and spawns the
 * bullets. Subclasses mostly override _setupAttack only.
 */
using System;
using UnityEngine;


public class CharacterActionMeleeAttack : CharacterActionAnimated
{
	/// <summary>
	/// Seconds between attacks after which the combo returns to step 0.
	/// </summary>
	private float comboResetTime = 1f;

	/// <summary>
	/// Scales the dash pushed into the controller's knockForce; negative values push against the
	/// aim direction, and 0 means no dash.
	/// </summary>
	protected float dashMultiplier;

	protected float knockMultiplier;

	/// <summary>
	/// Number of combo steps; 0 turns combo tracking off.
	/// </summary>
	protected int maxComboCounter;

	private int currentComboCounter;

	protected float lastAttackTime;

	protected int animMeleeType;

	protected string bulletName;

	public bool aimedBulletAngle;

	public bool aimedBulletRange;

	/// <summary>
	/// Bullet range for NPC aimed shots; -1 means the bullet keeps its own range.
	/// </summary>
	protected float overriddenRange = -1f;

	/// <summary>
	/// Lowers each spawn point, as the activation shows.
	/// </summary>
	protected bool lowBullet;

	protected Vector3 bulletDirection;

	/// <summary>
	/// Advances the combo and sends the step to the animator. With maxComboCounter 3, quick attacks
	/// give 1, 2, 0, 1..., and any attack more than 1 s after the last one gives 0.
	/// </summary>
	private void progressAttackCombo()
	{
		if (this.maxComboCounter == 0)
		{
			return;
		}
		if (EvilTimer.gameplayTimer.time > this.lastAttackTime + this.comboResetTime)
		{
			this.currentComboCounter = 0;
		}
		else
		{
			this.currentComboCounter++;
			if (this.currentComboCounter >= this.maxComboCounter)
			{
				this.currentComboCounter = 0;
			}
		}
		this.lastAttackTime = EvilTimer.gameplayTimer.time;
		base.controller.anim.SetFloat("comboCounter", (float)this.currentComboCounter);
	}

	/// <summary>
	/// Write-only preset selector. Each known name sets the animation trigger, melee type, timing,
	/// dash, knockback and low-bullet flag. Null or unknown names log an error and leave earlier
	/// values in place.
	/// </summary>
	protected string attackType
	{
        set
        {
            if (value != null)
            {
                switch (value)
                {
                    case "meleeBite":
                        this.animTrigger = "meleeAttack";
                        this.animMeleeType = 0;
                        this.animationTime = 0.4f;
                        this.activationFrame = 5f;
                        this.dashMultiplier = 1.3f;
                        this.knockMultiplier = 0.75f;
                        this.lowBullet = false;
                        return;
                    case "meleeLight":
                        this.animTrigger = "meleeAttack";
                        this.animMeleeType = 0;
                        this.activationFrame = 2f;
                        this.animationTime = 0.2f;
                        this.dashMultiplier = 0.2f;
                        this.knockMultiplier = 0.75f;
                        this.lowBullet = true;
                        return;
                    case "meleeMedium":
                        this.animTrigger = "meleeAttack";
                        this.animMeleeType = 1;
                        this.activationFrame = 2f;
                        this.animationTime = 0.3f;
                        this.dashMultiplier = 0.4f;
                        this.knockMultiplier = 1f;
                        this.lowBullet = true;
                        return;
                    case "meleeHeavy":
                        this.animTrigger = "meleeAttack";
                        this.animMeleeType = 2;
                        this.activationFrame = 7f;
                        this.animationTime = 0.6f;
                        this.dashMultiplier = 0.8f;
                        this.knockMultiplier = 1.25f;
                        this.lowBullet = false;
                        return;
                    case "pistol":
                        this.animTrigger = "meleeAttack";
                        this.animMeleeType = 3;
                        this.activationFrame = 2f;
                        this.animationTime = 0.4f;
                        // The negative dash values on the gun presets push the shooter back along
                        // the aim line.
                        this.dashMultiplier = -0.5f;
                        this.knockMultiplier = 0.5f;
                        this.lowBullet = false;
                        return;
                    case "heavyPistol":
                        this.animTrigger = "meleeAttack";
                        this.animMeleeType = 3;
                        this.activationFrame = 2f;
                        this.animationTime = 0.4f;
                        this.dashMultiplier = -2.3f;
                        this.knockMultiplier = 0.5f;
                        this.lowBullet = false;
                        return;
                    case "machinegun":
                        this.animTrigger = "meleeAttack";
                        this.animMeleeType = 4;
                        this.activationFrame = 3f;
                        this.animationTime = 0.2f;
                        this.dashMultiplier = -0.4f;
                        this.knockMultiplier = 0.1f;
                        this.lowBullet = false;
                        return;
                    case "flingMedium":
                        this.animTrigger = "meleeAttack";
                        this.animMeleeType = 5;
                        this.activationFrame = 2f;
                        this.animationTime = 0.3f;
                        this.dashMultiplier = 0f;
                        this.knockMultiplier = 0.5f;
                        this.lowBullet = false;
                        return;
                    case "flingHeavy":
                        this.animTrigger = "meleeAttack";
                        this.animMeleeType = 6;
                        this.activationFrame = 7f;
                        this.animationTime = 0.6f;
                        this.dashMultiplier = 0f;
                        this.knockMultiplier = 0.5f;
                        this.lowBullet = false;
                        return;
                }
            }
            Debug.LogError("Attack Type named " + value + " not found");
        }
    }

	protected virtual void _setupAttack()
	{
	}

	/// <summary>
	/// True when the target has any of the item's hit tags and is not stunned; an empty tag list
	/// always gives false.
	/// </summary>
	public override bool isTargetAllowed(CharacterController target)
	{
		string[] array = this.itemHitTags;
		for (int i = 0; i < this.itemHitTags.Length; i++)
		{
			if (target.connector.gameUnit.isTagged(array[i]) && !target.isStunned())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the item's action sound as the hit sound, or "impattoGeneric" when it is null or empty.
	/// </summary>
	protected virtual void setupBulletSfx(BulletBehaviour bullet)
	{
		if (!this.itemActionSfx.IsNullOrEmpty())
		{
			bullet.bulletHitSfx = this.itemActionSfx;
		}
		else
		{
			bullet.bulletHitSfx = "impattoGeneric";
		}
	}

	protected override void _initAction()
	{
		// _setupAttack must run first, because it sets animMeleeType through attackType.
		this._setupAttack();
		if (this.animMeleeType != -1)
		{
			float num = (float)this.animMeleeType;
			base.controller.anim.SetFloat("meleeAttackType", num);
			// The melee type is also stored on the controller.
			base.controller.savedAnimMeleeType = num;
		}
	}

	protected override void _startAction()
	{
		// The combo advances before the base start and the aiming.
		this.progressAttackCombo();
		base._startAction();
		if (base.controller.characterType == CharacterController.CharacterType.Player)
		{
			// Players aim with the gizmo direction; NPCs aim at their target and turn to face it
			// by the x component.
			this.bulletDirection = base.playerController.getGizmoPointedDirection();
		}
		else
		{
			this.bulletDirection = base.npcController.target.getDirection(0f, true);
			base.controller.setLookDirection(this.bulletDirection.x);
		}
		if (this.aimedBulletRange && base.controller.characterType != CharacterController.CharacterType.Player)
		{
			// NPC aimed-range attacks fire exactly as far as the target; every other case resets
			// the range to -1.
			this.overriddenRange = base.npcController.target.getDirection(0f, false).magnitude;
		}
		else
		{
			this.overriddenRange = -1f;
		}
	}

	protected override void _startWarnedAction()
	{
		base._startWarnedAction();
		EvilAudioManager.Self.PlaySFX3D("3DSOUND", "meleeStrike", base.controller.myTransform, EvilAudioManager.LoopType.NoLoop);
	}

	protected override void _animatedActionActivation()
	{
		if (this.dashMultiplier != 0f)
		{
			base.controller.knockForce = this.bulletDirection * GameOptions.Self.meleeAttackDash * this.dashMultiplier;
		}
		for (int i = 0; i < base.controller.characterPrefab.bulletFirePoints.Length; i++)
		{
			Vector3 position = base.controller.characterPrefab.bulletFirePoints[i].position;
			if (this.lowBullet)
			{
				// A low bullet drops by 45% of the fire point's local height; for example, a local
				// y of 1.0 lowers the spawn by 0.45.
				position.y -= base.controller.characterPrefab.bulletFirePoints[i].localPosition.y * 0.45f;
			}
			// Spawns 1.5 times sizeMultiplier ahead of the fire point, along the aim.
			position += this.bulletDirection * base.controller.characterPrefab.sizeMultiplier * 1.5f;
			ForwardBulletBehaviour forwardBulletBehaviour = ForwardBulletBehaviour.create(this.bulletName, base.controller, position, this.bulletDirection, this.itemBaseDamage, this.itemBaseStun, this.itemOnHitPerks, this.itemStopTimeInflicted, this.itemHitTags, 0f, this.lowBullet);
			forwardBulletBehaviour.bulletElement = this.itemBaseElement;
			if (this.knockMultiplier != 0f)
			{
				// Knockback is (meleeAttackKnockback + knockbackAddition) times knockMultiplier
				// along the aim; a 0 multiplier sends the bullet with knockback off.
				forwardBulletBehaviour.setupBulletKnockback(true, this.bulletDirection * (GameOptions.Self.meleeAttackKnockback + base.controller.knockbackAddition) * this.knockMultiplier);
			}
			else
			{
				forwardBulletBehaviour.setupBulletKnockback(false, default(Vector3));
			}
			if (this.overriddenRange != -1f)
			{
				forwardBulletBehaviour.overridableRange = this.overriddenRange;
			}
			this.setupBulletSfx(forwardBulletBehaviour);
		}
	}
}

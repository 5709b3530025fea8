/*
 * Drives a warned dash along a fixed direction. Speed rises, then falls, as a function of the
 * distance already covered, and the dash ends once speed drops near zero. While charging, the
 * character ignores knockback and reports trigger contacts. Each contacted character carrying one
 * of the hit tags is damaged and pushed at most once per charge, or triggers the hit callback
 * instead. Reset turns the contact reporting, immunity and dash animation back off.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcActionCharge : CharacterActionWarned
{
    public bool useCallbackEffect;
    public float acceleration;
    public Vector3 direction;
    public int damage;
    public float force;
    private float _distanceSquared;

    /// <summary>
    /// Target charge length, stored squared; the setter clamps it to at least 3. For example,
    /// setting 1 stores 3, which is about 1.73 units.
    /// </summary>
    public float distanceSquared
    {
        get{ return _distanceSquared; }
        set{ _distanceSquared = Mathf.Max(value, minimumChargeDistance); }
    }

    float minimumChargeDistance = 3;
    public string perksToApply;
    public int element;
    public string[] hitTags;
    public CharacterController.Action.OnActionEvent onChargeEnded;
    public CharacterController.Action.OnActionEvent onChargeHit;

    /// <summary>
    /// Receivers already hit in this charge; the list is cleared at start, so one charge hurts each
    /// target only once.
    /// </summary>
    List<DamageReceiver> targetsHit = new List<DamageReceiver>();
    float elapsedDistance;
    float currentSpeed;
    /// <summary>
    /// Holds -1/distanceSquared and is used by the speed formula in the handler.
    /// </summary>
    float factorSquare;
    /// <summary>
    /// Grace period after start, during which low speed does not end the charge; without it, the
    /// zero starting speed would end it on the first frame.
    /// </summary>
    float chargeSafeTime = 0.3f;
    float chargeStartTime;

    bool canDoAnimation;

    protected override void _initAction()
    {
        canDoAnimation = controller.hasAnimFlag(CharacterController.AnimationSubsets.Dasher);
    }

    protected override void _startWarnedAction()
    {
        targetsHit.Clear();
        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "actionDash", controller.myTransform, EvilAudioManager.LoopType.NoLoop);

        // With distanceSquared 16, the factor is -1/16: acceleration is full at 0 units covered,
        // zero at 4 units, and negative beyond 4.
        factorSquare = -(1 / distanceSquared);
        currentSpeed = 0;
        elapsedDistance = 0;

        if (canDoAnimation)
        {
            controller.anim.SetBool("dashing", true);
            controller.anim.SetTrigger("startDash");
        }

        controller.immuneToKnockback = true;
        controller.characterTriggerContactEnabled = true;

        chargeStartTime = EvilTimer.gameplayTimer.time;
    }

    protected override void _handleWarnedAction()
    {
        float dt = EvilTimer.gameplayTimer.deltaTime;
        // The speed gain is (1 - covered²/distanceSquared) * acceleration * dt. Speed keeps
        // growing until the target length is covered, then shrinks until it falls to 0.1 or below.
        currentSpeed += ((factorSquare * (elapsedDistance * elapsedDistance)) + 1) * acceleration * dt;

        if (currentSpeed <= 0.1f && EvilTimer.gameplayTimer.time > chargeStartTime + chargeSafeTime)
        {
            if (canDoAnimation)
            {
                controller.anim.SetBool("dashing", false);
            }

            if (onChargeEnded != null)
            {
                onChargeEnded();
            }
            finishAction();
            // Knockback immunity is dropped here as well as in reset, so it ends as soon as the
            // charge stops.
            controller.immuneToKnockback = false;

                return;
        }

        
        float dif = currentSpeed * dt;
        elapsedDistance += dif;

        var speed = direction * currentSpeed;
        controller.move(speed.x, speed.z, false);
    }

    public override void onCharacterContact(CharacterController target)
    {
        // Only characters carrying at least one of the hit tags count; a null hitTags array
        // rejects every contact.
        bool tagOk = false;
        // tag check
        if (hitTags != null)
        {
            for (int i = 0; i < hitTags.Length; i++)
            {
                if (target.connector.gameUnit.isTagged(hitTags[i]))
                {
                    tagOk = true;
                    break;
                }
            }
        }

        if (!tagOk)
            return;

        if (targetsHit.Contains(target.damageReceiver))
        {
            return;
        }


        // Callback mode returns before the target is recorded, so no damage or knockback is
        // applied.
        if(useCallbackEffect)
        {
            if (onChargeHit != null)
            {
                onChargeHit();
            }
            return;
        }

        Vector3 attackerToTarget = target.myTransform.position - controller.myTransform.position;
        // Expresses the target's position in the charge's own frame, so the sign of x tells which
        // side of the path it is on.
        attackerToTarget = Quaternion.Inverse(Quaternion.LookRotation(direction)) * attackerToTarget;

        Vector3 localDirection = Vector3.zero;
        // Targets on the right, or straight ahead, are pushed away rotated +45 degrees; targets on
        // the left, -45 degrees. This way they are shoved off the path.
        if (attackerToTarget.x >= 0)
        {
            localDirection = Quaternion.Euler(0, 45, 0) * (target.myTransform.position - controller.myTransform.position).normalized;
        }
        else
        {
            localDirection = Quaternion.Euler(0, -45, 0) * (target.myTransform.position - controller.myTransform.position).normalized;
        }

        // Decorations get no hit effect, but they still take damage below.
        if (target.characterType != CharacterController.CharacterType.Decoration)
        {
            Vector3 pos = (target.myTransform.position) + (target.myTransform.position - controller.myTransform.position) * 0.5f + Vector3.up * 0.75f + Vector3.forward * 0.2f;
            SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/GenericHit", pos, Quaternion.Euler(0, -180, UnityEngine.Random.Range(0, 360)));
        }

        DamageOutcome d = DamageDealer.dealGenericDamage(target.damageReceiver, damage, 0, perksToApply, element, controller, controller.connector.gameUnit, DamageDealerTypes.Bullet, DamageDealer.HitFlags.None, 0);

        // The knockback is applied only when the hit actually inflicted damage.
        if (DamageReceiver.hasInflictedDamage(d))
        {
            target.knockForce = localDirection * force;
        }


        targetsHit.Add(target.damageReceiver);

    }

    protected override void _resetAction()
    {
        controller.characterTriggerContactEnabled = false;

        if (canDoAnimation)
        {
            controller.anim.SetBool("dashing", false);
        }
        controller.immuneToKnockback = false;
    }


    void interruptCharge(int damage, int element, float stopTimeInflicted, CharacterController trueDealer, bool isCriticalHit, DamageDealer.HitFlags flags)
    {
        // The damage arguments are ignored; any call just resets the NPC's current action.
        npcController.resetCurrentNpcAction();
    }
}

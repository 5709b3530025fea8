/*
 * Defines one super ability per playable character. Each is a CharacterController.Action or
 * CharacterActionAnimated subclass whose mana cost is a fixed base plus
 * playerController.superAbilityManaCostIncrease, and whose getComputedDescription fills numbered
 * placeholders in the base text with values derived from controller.skillPower. The instant
 * animated abilities do all their work in _animatedActionActivation and clear animStateBusy and
 * actionIsActive at its end. Timed abilities start in _startAction, run per tick in _handleAction
 * and undo their effects in _resetAction; they end on a gameplayTimer deadline, a speed threshold
 * or a callback from rpgUnit.onPerkRemoved. Every ability pushes opposite-tagged damage receivers
 * within 2 units away from the caster on the XZ plane, and summons or dropped items come from
 * LootSystem.rollAndDropLoot with stats written into rpgUnit.objectStats followed by
 * recalcPerks(true).
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Summons two allied helpers on first use. On later casts it restores any helper that is still
/// connected instead of spawning another, because the judge and doctor connectors persist on this
/// instance across casts.
/// </summary>
public class PlayerActionDawSuper : CharacterActionAnimated
{
    /// <summary>
    /// Connector to the helper dropped from DawGiudiceAmico1. It stays null until the first cast
    /// and is reused afterwards.
    /// </summary>
    private GameUnitConnector judge;
    /// <summary>
    /// Connector to the helper dropped from DawDottoreAmico1, following the same
    /// null-until-first-cast rule as judge.
    /// </summary>
    private GameUnitConnector doctor;

    /// <summary>
    /// Base cost is 50; for example, with superAbilityManaCostIncrease at 10 the cast costs 60.
    /// </summary>
    protected override int actionManaCost { get { return 50 + playerController.superAbilityManaCostIncrease; } }

    /// <summary>
    /// Written into each summon's [10001][160] stat by spawnHelper and read back from that slot
    /// when restoring; for example, skillPower 40 gives 120.
    /// </summary>
    private int npcLife { get { return controller.skillPower * 3; } }

    /// <summary>
    /// Equals skillPower unscaled and is written into the summon's [10000][71] stat.
    /// </summary>
    private int npcEnemyPower { get { return controller.skillPower; } }

    /// <summary>
    /// Constant written into the summon's [10000][86] stat.
    /// </summary>
    private int npcDodge { get { return 50; } }

    /// <summary>
    /// Fills [1] with npcLife and [2] with npcEnemyPower, each wrapped in the same opening and
    /// closing bracket tags used by every description in this file.
    /// </summary>
    public override string getComputedDescription()
    {
        string stringToReturn = base.getComputedDescription();

        stringToReturn = stringToReturn.Replace("[1]", "[FFB400]" + npcLife + "[-]");
        stringToReturn = stringToReturn.Replace("[2]", "[FFB400]" + npcEnemyPower + "[-]");

        return stringToReturn;
    }

    /// <summary>
    /// Runs the whole cast at once: talk balloon, ground wave and sound at the caster, then
    /// spawn-or-restore for each helper, then the knockback pulse. It finally clears both busy
    /// flags, so the action ends within this call.
    /// </summary>
    protected override void _animatedActionActivation()
    {
        playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["DAW_SUPER"],
                                                                     playerController.characterPrefab.flyingNumbers,
                                                                     playerController, 2f);
        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Energy",
                                           controller.myTransform.position + new Vector3(0f, 0.1f, 0f),
                                           Quaternion.Euler(90f, 0f, Random.Range(0, 360)));

        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirM", controller.myTransform.position,
                                         EvilAudioManager.LoopType.NoLoop);

        // A null connector means no helper exists yet for this slot, so one is spawned. Otherwise
        // nothing new is spawned, even when the old helper cannot be restored.
        if (judge == null) { judge = spawnHelper("DawGiudiceAmico1"); }
        else
        {
            // If this DamageReceiver is missing, or is not connected to a character, the cast does
            // nothing for this helper.
            DamageReceiver judgeObj = judge.GetComponent<DamageReceiver>();

            if (judgeObj != null && judgeObj.hasCharConnected)
            {
                // Deals a negative amount one greater than the helper's current value in the slot
                // spawnHelper filled from npcLife; a current value of 120 passes -121. The flags
                // make the hit undodgeable and let it land on a stunned helper.
                DamageDealer.dealGenericDamage(judgeObj, -(judge[10001][160].asInt + 1), 0, string.Empty, 19, controller,
                                                                    controller.connector.gameUnit, DamageDealerTypes.Logic,
                                                                    DamageDealer.HitFlags.CannotBeDodged |
                                                                    DamageDealer.HitFlags.CanDamageStunned, 0f);
            }
        }

        // Applies the same spawn-or-restore rule as the judge, to the second helper.
        if (doctor == null) { doctor = spawnHelper("DawDottoreAmico1"); }
        else
        {
            DamageReceiver doctorObj = doctor.GetComponent<DamageReceiver>();

            if (doctorObj != null && doctorObj.hasCharConnected)
            {
                DamageDealer.dealGenericDamage(doctorObj, -(doctor[10001][160].asInt + 1), 0, string.Empty, 19, controller,
                                                                    controller.connector.gameUnit, DamageDealerTypes.Logic,
                                                                    DamageDealer.HitFlags.CannotBeDodged |
                                                                    DamageDealer.HitFlags.CanDamageStunned, 0f);
            }
        }

        // Translates the OPPOSITE relation, relative to the caster's unit, into tags, so that only
        // receivers on the other side are collected.
        string[] tagTranslation = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "OPPOSITE");
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, 2f, tagTranslation, (drTarget) =>
        {
            // Each collected receiver gets a knockForce along its horizontal offset from the
            // caster, scaled by 4.
            drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4.0f;
        });

        // Clearing both flags here ends the action right after activation, so there is no per-tick
        // work for this ability.
        animStateBusy = false;
        actionIsActive = false;
    }

    /// <summary>
    /// Drops the named loot entry at the caster and takes the first dropped unit. It then places
    /// that unit near the caster, marks it as the caster's ally and as owned by the caster,
    /// overwrites four stats from the npc properties and recalculates perks. The returned
    /// GameUnitConnector becomes the judge or doctor field.
    /// </summary>
    private GameUnitConnector spawnHelper(string helperName)
    {
        int drop = 0;
        // Only element 0 of the dropped list is used, and the active level's signatureTagset is
        // passed to the roll.
        GameUnit summon = LootSystem.rollAndDropLoot(helperName,
                                                     controller.myTransform.position,
                                                     controller, BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset)[drop];

        // A 2D offset with bounds 0.3 and 1.5 is mapped onto X and Z, which leaves the helper at
        // the caster's height.
        Vector2 placeAround = UtilityMethods.getPointInsideThorus2D(0.3f, 1.5f);
        summon.gameObject.transform.position = controller.myTransform.position + new Vector3(placeAround.x, 0f, placeAround.y);

        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/azureSpawnblast",
                                           summon.gameObject.transform.position,
                                           Quaternion.identity);
        // Puts the summon on the caster's side for tag lookups such as the OPPOSITE translations
        // used throughout this file.
        DamageDealer.friendOrFoeTagSet(this.controller.connector.gameUnit, summon, "SAME");
        summon.gameObject.GetComponent<CharacterPrefab>().myOwner = controller;
        summon.rpgUnit.objectStats[7][53].asFloat = 3f; //Speed
        summon.rpgUnit.objectStats[10000][71].asFloat = npcEnemyPower; //Enemy Power
        summon.rpgUnit.objectStats[10001][160].asFloat = npcLife; //Life
        summon.rpgUnit.objectStats[10000][86].asFloat = npcDodge; //Dodge
        // Each of the four written stats also gets overwriteDefault set, for the same slots in the
        // same order as the writes above.
        summon.rpgUnit.objectStats[7][53].overwriteDefault = true;
        summon.rpgUnit.objectStats[10000][71].overwriteDefault = true;
        summon.rpgUnit.objectStats[10001][160].overwriteDefault = true;
        summon.rpgUnit.objectStats[10000][86].overwriteDefault = true;
        // Runs only after every value and flag is set, so the recalculation works on the
        // overridden stats.
        summon.rpgUnit.recalcPerks(true);
        return summon.gameObject.GetComponent<GameUnitConnector>();
    }
}

/// <summary>
/// For duration seconds, every non-boss character the player picks up gets an EatableBehaviour
/// whose value is healingWhenEating. Recasting while the effect is active only restarts the timer
/// and repeats the knockback.
/// </summary>
public class PlayerActionEvilinoSuper : CharacterController.Action
{
    /// <summary>
    /// Base cost is 30, plus the shared increase.
    /// </summary>
    protected override int actionManaCost { get { return 30 + playerController.superAbilityManaCostIncrease; } }

    /// <summary>
    /// Gameplay-timer time of the latest cast; _handleAction ends the effect once the timer passes
    /// startTime plus duration.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Number of seconds the effect lasts, shown as [1] in the description.
    /// </summary>
    private int duration = 14;
    /// <summary>
    /// Guards the onPickedItem subscription so a recast during the effect does not add the handler
    /// a second time. _resetAction clears it.
    /// </summary>
    private bool alreadyActive;

    private int healingWhenEating
    {
        get
        {
            // For example, skillPower 40 gives RoundToInt(1 + 2) = 3, and skillPower 0 gives 1.
            return Mathf.RoundToInt((1f + controller.skillPower * 0.05f));
        }
    }

    /// <summary>
    /// Shows duration as [1] and healingWhenEating as [2].
    /// </summary>
    public override string getComputedDescription()
    {
        string stringToReturn = base.getComputedDescription();

        stringToReturn = stringToReturn.Replace("[1]", "[EC008C]" + duration + "[-]");
        stringToReturn = stringToReturn.Replace("[2]", "[FFB400]" + healingWhenEating + "[-]");

        return stringToReturn;
    }

    /// <summary>
    /// The component found or added by the latest applyEatableToChar call. _handleAction and
    /// _resetAction destroy it.
    /// </summary>
    private EatableBehaviour targetEb;

    /// <summary>
    /// Sets the replaceable type, shows the balloon, turns on the aura and plays the cast effects.
    /// It then removes any other handler of the same type, restarts the timer and knocks back
    /// nearby enemies, all before the alreadyActive check.
    /// </summary>
    protected override void _startAction()
    {
        replaceableActionType = ReplaceableActionType.EvilinoSuper;
        playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["EVILINO_SUPER"],
                                                                    playerController.characterPrefab.flyingNumbers,
                                                                    playerController,
                                                                    2f);
        controller.characterPrefab.yellowSpikedAura.SetActive(true);
        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Fire",
                                           controller.myTransform.position + new Vector3(0f, 0.1f, 0f),
                                           Quaternion.Euler(90f, 0f, Random.Range(0, 360)));

        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionFireM", controller.myTransform.position,
                                         EvilAudioManager.LoopType.NoLoop);

        // Finds the first EvilinoSuper handler in activeItemActionHandlers. Only that one is
        // removed, and the removal happens after the loop, so the list is not changed while it is
        // being enumerated.
        CharacterController.Action existingAura = null;
        foreach (CharacterController.Action a in playerController.activeItemActionHandlers)
        {
            if (a.replaceableActionType == ReplaceableActionType.EvilinoSuper)
            {
                existingAura = a;
                break;
            }
        }
        if (existingAura != null) { playerController.activeItemActionHandlers.Remove(existingAura); }
        existingAura = null;
        replaceableActionType = ReplaceableActionType.EvilinoSuper;
        // Restarting startTime here, before the alreadyActive return, is what lets a recast extend
        // the effect to a full duration counted from now.
        startTime = EvilTimer.gameplayTimer.time;

        string[] tagTranslation = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "OPPOSITE");
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, 2f, tagTranslation, (drTarget) =>
        {
            drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4.0f;
        });

        // Only animStateBusy is cleared here; actionIsActive is left for _handleAction to clear
        // when time runs out.
        animStateBusy = false;

        // A recast during an active effect stops here, after the timer restart and knockback,
        // without subscribing again.
        if (alreadyActive) { return; }

        // From here on, every pickup passes through applyEatableToChar until _resetAction
        // unsubscribes it.
        playerController.onPickedItem += applyEatableToChar;
        // An object already held at cast time is handled immediately, because the subscription
        // above is only being made now.
        if (playerController.hasPickedObject) { applyEatableToChar(controller.pickedObjectObjectController); }
        alreadyActive = true;

        finishAction();
    }

    /// <summary>
    /// Runs per tick: removes the attached component once the player is no longer holding that
    /// character, and ends the effect when time is up.
    /// </summary>
    protected override void _handleAction()
    {
        Transform currentPickupObj = controller.pickedObject;

        if (targetEb != null)
        {
            // Destroy receives the component, so only the EatableBehaviour is removed and the
            // character itself stays.
            if (currentPickupObj == null || currentPickupObj != targetEb.transform) { GameObject.Destroy(targetEb); }
        }

        // Both conditions must hold. With duration 14 and startTime 100, the effect can end from
        // time 114 onward, but only on a tick when the eat action's animation is not busy.
        if (EvilTimer.gameplayTimer.time > startTime + duration && !(playerController.eatActionHandler.animStateBusy))
        {
            controller.characterPrefab.yellowSpikedAura.SetActive(false);
            _resetAction();
            actionIsActive = false;
        }
    }

    /// <summary>
    /// Undoes the effect: turns the aura off and clears alreadyActive so a later cast subscribes
    /// again. It then removes the pickup handler and destroys any component still referenced by
    /// targetEb.
    /// </summary>
    protected override void _resetAction()
    {
        controller.characterPrefab.yellowSpikedAura.SetActive(false);
        alreadyActive = false;

        playerController.onPickedItem -= applyEatableToChar;
        if (targetEb != null) { GameObject.Destroy(targetEb); }
    }

    /// <summary>
    /// Called with each picked item. Bosses and items without a CharacterController are ignored.
    /// </summary>
    private void applyEatableToChar(ObjectController item)
    {
        CharacterController character = item.GetComponent<CharacterController>();
        if (character != null && character.characterType != CharacterController.CharacterType.Boss)
        {
            targetEb = character.GetComponent<EatableBehaviour>();
            if (targetEb != null) { return; } // It mustn't be there before, in theory this should never execute

            // The new component goes on the character, is also stored on the item, and receives
            // healingWhenEating as its first value.
            targetEb = character.gameObject.AddComponent<EatableBehaviour>();
            item.eatableBehaviour = targetEb;
            targetEb.overrideEatableValues(healingWhenEating, string.Empty, 9);
        }
    }
}

/// <summary>
/// Applies a perk that adds superDodgeChance to a stat. While the action runs, it drops a floating
/// electric bullet at the first fire point every bulletDropGap seconds, and removal of the perk
/// ends the action.
/// </summary>
public class PlayerActionFlascioSuper : CharacterController.Action
{
    private const string perkName = "flascioSuper";
    /// <summary>
    /// Set to false at each cast so the first _handleAction tick fires at once, whatever the timer
    /// says.
    /// </summary>
    private bool firstFire;

    /// <summary>
    /// bulletDropGap is both the minimum interval between drops and a factor in bulletDamage.
    /// </summary>
    private float lastBulletDropTime, bulletDropGap = 0.04f;

    protected override int actionManaCost { get { return 30 + playerController.superAbilityManaCostIncrease; } }

    /// <summary>
    /// perkDuration is assigned to the applied perk, and superDodgeChance is added through that
    /// perk to the [10000][86] stat.
    /// </summary>
    private int perkDuration = 1, superDodgeChance = 500;
    private int stunPower = 12;

    /// <summary>
    /// Works out to 1 + RoundToInt(skillPower * 0.05); for example, skillPower 40 gives 3 per
    /// bullet and skillPower 0 gives 1.
    /// </summary>
    private int bulletDamage { get { return 1 + Mathf.RoundToInt(controller.skillPower * bulletDropGap * 1.25f); } } // It will be triggered 25 times by default.

    /// <summary>
    /// Shows perkDuration as [1], bulletDamage as [2] and superDodgeChance as [3].
    /// </summary>
    public override string getComputedDescription()
    {
        string stringToReturn = base.getComputedDescription();

        stringToReturn = stringToReturn.Replace("[1]", "[EC008C]" + perkDuration + "[-]");
        stringToReturn = stringToReturn.Replace("[2]", "[FFB400]" + bulletDamage + "[-]");
        stringToReturn = stringToReturn.Replace("[3]", "[EC008C]" + superDodgeChance + "[-]");

        return stringToReturn;
    }

    /// <summary>
    /// Resets firstFire and plays the cast effects. It then clears any running copy of the perk and
    /// any older FlascioSuper handler, applies a fresh perk with its dodge bonus, seeds the drop
    /// timer and knocks back nearby enemies.
    /// </summary>
    protected override void _startAction()
    {
        firstFire = false;
        playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["FLASCIO_SUPER"],
                                                                     playerController.characterPrefab.flyingNumbers,
                                                                     playerController,
                                                                     2f);
        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Air",
                                           controller.myTransform.position + new Vector3(0f, 0.1f, 0f),
                                           Quaternion.Euler(90f, 0f, Random.Range(0, 360)));

        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirM", controller.myTransform.position,
                                         EvilAudioManager.LoopType.NoLoop);

        animStateBusy = false;
        // Any running copy of the perk is removed before the handler is subscribed below, so this
        // removal cannot reach the handler that this call adds.
        controller.removePerk(perkName, controller, true);

        // Only the first FlascioSuper handler found is removed, and only after the loop has
        // finished.
        CharacterController.Action existingAura = null;
        foreach (CharacterController.Action a in playerController.activeItemActionHandlers)
        {
            if (a.replaceableActionType == ReplaceableActionType.FlascioSuper)
            {
                existingAura = a;
                break;
            }
        }
        if (existingAura != null) { playerController.activeItemActionHandlers.Remove(existingAura); }
        existingAura = null;
        replaceableActionType = ReplaceableActionType.FlascioSuper;

        // Set before finishAction; resetActionByPerk is what clears it when the perk goes.
        actionIsActive = true;
        // Paired with the unsubscribe in resetActionByPerk, which runs when a perk with this name
        // is removed.
        controller.connector.gameUnit.rpgUnit.onPerkRemoved += resetActionByPerk;
        Perk applied = controller.applyPerk(perkName, controller, false);
        applied.perkDuration = perkDuration;
        // The bonus is added through the perk as an add on the [10000][86] stat, not written to
        // the unit directly.
        applied.hijackStatFloatValue(StatType.add, 10000, 86, superDodgeChance, false);

        // Seeds the drop timer. The first drop still happens on the next tick, because firstFire
        // is false.
        lastBulletDropTime = EvilTimer.gameplayTimer.time;

        string[] tagTranslation = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "OPPOSITE");
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, 2f, tagTranslation, (drTarget) =>
        {
            drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4.0f;
        });
        controller.characterPrefab.yellowSpikedAura.SetActive(true);
        
        finishAction();
    }

    protected override void _handleAction()
    {
        // Fires when more than bulletDropGap seconds have passed since the last drop, or when
        // nothing has been fired yet this cast. After a drop at 10.00, the next is possible once
        // time exceeds 10.04.
        if (EvilTimer.gameplayTimer.time > lastBulletDropTime + bulletDropGap || !firstFire)
        {
            // Each bullet carries bulletDamage and stunPower and targets the caster's OPPOSITE
            // tags.
            DroppedBulletBehaviour.create("ElectricFloatingBullet", controller,
                                          controller.characterPrefab.bulletFirePoints[0].position,
                                          bulletDamage,
                                          stunPower, string.Empty,
                                          DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "OPPOSITE"), 360f);
            lastBulletDropTime = EvilTimer.gameplayTimer.time;
            firstFire = true;
        }
    }

    /// <summary>
    /// Turns the aura off and removes the perk.
    /// </summary>
    protected override void _resetAction()
    {
        controller.characterPrefab.yellowSpikedAura.SetActive(false);
        controller.removePerk(perkName, controller, false);
    }

    /// <summary>
    /// Ignores removals of other perks. For this perk, it marks the action inactive, hides the aura
    /// and detaches itself from onPerkRemoved.
    /// </summary>
    private void resetActionByPerk(string _perkName)
    {
        if (_perkName != perkName) { return; }

        actionIsActive = false;
        controller.characterPrefab.yellowSpikedAura.SetActive(false);
        controller.connector.gameUnit.rpgUnit.onPerkRemoved -= resetActionByPerk;
    }
}

/// <summary>
/// Heals allies around the caster once on activation, and leaves a CandyZone trap that applies
/// healTick to allies for skillTime seconds.
/// </summary>
public class PlayerActionGiancosoSuper : CharacterActionAnimated
{
    protected override int actionManaCost { get { return 40 + playerController.superAbilityManaCostIncrease; } }

    /// <summary>
    /// Used by the explosion tween and the zone's decal. The instant heal uses a 3-unit sphere and
    /// the knockback uses 2 units.
    /// </summary>
    private float radius = 1.5f;

    /// <summary>
    /// For example, skillPower 40 gives 4, while skillPower 4 rounds down to 0.
    /// </summary>
    private int healTick { get { return Mathf.RoundToInt(controller.skillPower * 0.1f); } }

    /// <summary>
    /// Delivers five ticks' worth at once; skillPower 40 gives 20.
    /// </summary>
    private int explosionHeal { get { return healTick * 5; } }

    private float skillTime = 12f;

    /// <summary>
    /// Shows radius with one decimal place and skillTime with none.
    /// </summary>
    public override string getComputedDescription()
    {
        string stringToReturn = base.getComputedDescription();

        stringToReturn = stringToReturn.Replace("[1]", "[EC008C]" + radius.ToString("0.0") + "[-]");
        stringToReturn = stringToReturn.Replace("[2]", "[FFB400]" + explosionHeal + "[-]");
        stringToReturn = stringToReturn.Replace("[3]", "[EC008C]" + skillTime.ToString("0") + "[-]");
        stringToReturn = stringToReturn.Replace("[4]", "[FFB400]" + healTick + "[-]");

        return stringToReturn;
    }

    /// <summary>
    /// Plays the balloon, sound and shockwave and knocks back enemies. It then applies the instant
    /// heal, spawns and configures the CandyZone, and ends the action.
    /// </summary>
    protected override void _animatedActionActivation()
    {
        playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["GIANCOSO_SUPER"],
                                                                     playerController.characterPrefab.flyingNumbers,
                                                                     playerController, 2f);

        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionSlimeL", controller.myTransform.position,
                                         EvilAudioManager.LoopType.NoLoop);

        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveSlime",
                                           controller.myTransform.position + new Vector3(0f, 0.1f, 0f),
                                           Quaternion.Euler(90f, 0f, Random.Range(0, 360))).GetComponent<ExplosionAreaTween>().setRadius(radius);

        string[] tagTranslation = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "OPPOSITE");
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, 2f, tagTranslation, (drTarget) =>
        {
            drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4.0f;
        });

        // Passes -explosionHeal to the caster's SAME side within 3 units, undodgeable and able to
        // reach stunned units.
        DamageDealer.dealGenericSphereDamage(controller, controller.connector.gameUnit,
                                             controller.myTransform.position,
                                             3f, "SAME", true, -explosionHeal, 0, string.Empty, 19,
                                             DamageDealer.HitFlags.CannotBeDodged | DamageDealer.HitFlags.CanDamageStunned);

        // The zone spawns 3 units above the caster with a random spin.
        GameObject candyObj = SceneManager.Self.NewAddGamePrefab("StaticObjects/CombatPrefabs/CandyZone",
                                                                 controller.myTransform.position + new Vector3(0f, 3f, 0f),
                                                                 Quaternion.Euler(90f, 0f, Random.Range(0, 360))).gameObject;

        EffectRecycler candyER = candyObj.GetComponent<EffectRecycler>();
        // The zone is recycled 2 seconds after skillTime, at 14 seconds with skillTime 12. This
        // leaves room for the decal fade, which runs from 12 to 12.5.
        candyER.setRecycleTime(skillTime + 2f, false);

        DecalAutoRemover candyDAR = candyObj.GetComponent<DecalAutoRemover>();
        candyDAR.setRadius(radius);
        candyDAR.setFadeTimes(skillTime, skillTime + 0.5f);

        AreaTrap candyAT = candyObj.GetComponent<AreaTrap>();
        candyAT.setTrapTrueDealer(controller);
        // The trap is given -healTick as its amount and is aimed at the caster's SAME tags on the
        // next lines. healTick is passed as a value here, so later skillPower changes do not alter
        // this zone.
        candyAT.overrideTrapValues(1f, 0f, -healTick, 0, string.Empty, 19);
        candyAT.hittableTags = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "SAME");

        // Both flags are cleared, so the action ends right after activation while the zone lives
        // on.
        animStateBusy = false;
        actionIsActive = false;
    }
}

/// <summary>
/// Spawns a one-life clone carrying a shuriken and copies of up to three of the caster's equipment
/// pieces. The caster then dashes along the aimed direction, invulnerable and immune to knockback,
/// until the dash speed falls to 0.1 or below.
/// </summary>
public class PlayerActionKogeemaSuper : CharacterController.Action
{
    /// <summary>
    /// Reused list of item names handed to the clone; it is cleared on every cast.
    /// </summary>
    private List<string> copycatList = new List<string>();

    /// <summary>
    /// Restored into movementRunBuildupTime when the dash ends, and captured only for Player
    /// controllers.
    /// </summary>
    private float runTimeBuildupSaved; // To save the original buildup value

    protected override int actionManaCost { get { return 45 + playerController.superAbilityManaCostIncrease; } }

    /// <summary>
    /// Written to the clone's [10001][160] stat.
    /// </summary>
    private int npcLife { get { return 1; } }

    private int npcEnemyPower { get { return controller.skillPower; } }

    private int npcDodge { get { return 0; } }

    /// <summary>
    /// Peak rate of speed gain, reached while elapsedDistance is 0.
    /// </summary>
    public float acceleration = 80.0f; // Points per second
    /// <summary>
    /// Also sets factorSquare. With 0.15, speed keeps growing until elapsedDistance reaches
    /// sqrt(0.15), about 0.39, and shrinks after that.
    /// </summary>
    public float distanceSquared = 0.15f; // Distance^2 from where we are sure that the action is finished

    /*
    * The formula is a = ( (-1/d^2) x^2 + 1 ) * v_max.
    * This formula calculates the variable acceleration that permits the creature to slow down when is close to the distance and will be maximum at the center.
    * v is the velocity, a the acceleration, x the current distance and d is the "close enough" distance boundary.
    * ------
    * Source http://physics.stackexchange.com/questions/22104/deriving-acceleration-given-final-velocity-displacement-and-time
    * and http://physics.stackexchange.com/questions/21342/variable-acceleration-from-maximum-to-zero
    */

    private float elapsedDistance, currentSpeed; // Internal measures
    private float factorSquare; // mu2 := -(1/(d^2))
    /// <summary>
    /// Captured only when the controller is a Player. It is normalized and used unchanged on every
    /// tick of the dash.
    /// </summary>
    private Vector3 direction; // To record the original direction

    /// <summary>
    /// Only [1] is replaced, with npcEnemyPower.
    /// </summary>
    public override string getComputedDescription()
    {
        string stringToReturn = base.getComputedDescription();


        stringToReturn = stringToReturn.Replace("[1]", "[FFB400]" + npcEnemyPower + "[-]");

        return stringToReturn;
    }

    /// <summary>
    /// Shows the balloon and knocks back enemies, then spawns and equips the clone. It captures the
    /// aim, resets the dash measures and starts the dash animation, then locks rotation and makes
    /// the caster invulnerable and immune to knockback.
    /// </summary>
    protected override void _startAction()
    {
        playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["KOGEEMA_SUPER"],
                                                                     playerController.characterPrefab.flyingNumbers,
                                                                     playerController, 2f);

        string[] tagTranslation = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "OPPOSITE");
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, 2f, tagTranslation, (drTarget) =>
        {
            drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4.0f;
        });

        // The clone is spawned before its equipment list is built; overrideStartingEquip receives
        // the list afterwards.
        CharacterPrefab copycat = spawnHelper("KogeemaClone1");
        copycatList.Clear();
        copycatList.Add("shuriken1"); // Give to it shuriken
        // Slots 0, 2 and 5 are copied when filled, in that order, after shuriken1. Empty slots add
        // nothing.
        GameUnit handEquip = controller.getEquipmentPiece(0);
        if (handEquip != null) { copycatList.Add(handEquip.gameUnitName); }

        GameUnit pelvisEquip = controller.getEquipmentPiece(2);
        if (pelvisEquip != null) { copycatList.Add(pelvisEquip.gameUnitName); }
        GameUnit footEquip = controller.getEquipmentPiece(5);

        if (footEquip != null) { copycatList.Add(footEquip.gameUnitName); }
        copycat.overrideStartingEquip(copycatList);

        // For non-Player controllers, neither the buildup time nor the direction is captured here.
        if (controller.characterType == CharacterController.CharacterType.Player)
        {
            runTimeBuildupSaved = playerController.movementRunBuildupTime;
            direction = playerController.getGizmoPointedDirection().normalized;
        }

        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "actionDash", controller.myTransform, EvilAudioManager.LoopType.NoLoop);

        /* Calculates the factor */
        factorSquare = -(1f / distanceSquared);
        // Speed and distance restart from zero on each cast, so the first tick adds acceleration *
        // deltaTime; at 0.02 s that is 1.6.
        currentSpeed = 0f;
        elapsedDistance = 0f;

        /* Start the dash */
        controller.anim.SetBool("dashing", true);
        // The dashing bool set here is cleared both by the end branch of _handleAction and by
        // _resetAction.
        controller.anim.SetTrigger("startDash");

        controller.lookDirectionLocked = true; // This stops the character for rotate around

        // Both flags stay on until the speed check in _handleAction or _resetAction turns them
        // off.
        controller.characterPrefab.invulnerable = true;
        controller.immuneToKnockback = true;
    }

    /// <summary>
    /// Runs per tick: adds the variable acceleration to currentSpeed and ends the dash once speed
    /// is at or below 0.1. Otherwise it advances elapsedDistance and moves along direction.
    /// </summary>
    protected override void _handleAction()
    {
        float deltaTime = EvilTimer.gameplayTimer.deltaTime;
        // With distanceSquared 0.15 and elapsedDistance 0.2, the bracket is 1 - 0.04/0.15 ≈ 0.73,
        // so speed grows by about 58.7 * deltaTime. At 0.5 the bracket is about -0.67, and speed
        // falls.
        currentSpeed += ( ((factorSquare) * (elapsedDistance * elapsedDistance) + 1f) * acceleration ) * deltaTime;

        // The check comes after the update, so the dash ends on the first tick where the new speed
        // is 0.1 or lower. The cleanup mirrors _resetAction and adds the buildup restore.
        if (currentSpeed <= .1f)
        {
            controller.anim.SetBool("dashing", false);
            animStateBusy = false;
            actionIsActive = false;
            finishAction();

            controller.lookDirectionLocked = false;

            if (controller.characterType == CharacterController.CharacterType.Player)
            {
                playerController.movementRunBuildupTime = runTimeBuildupSaved;
            }

            controller.characterPrefab.invulnerable = false;

			controller.immuneToKnockback = false;
            return; // We consider the action finished, we reset everything.
        }
        // Distance for the acceleration formula is tracked as speed * deltaTime, while move below
        // receives the speed components themselves.
        float frameDistance = currentSpeed * deltaTime;
        elapsedDistance += frameDistance;

        Vector3 removeSlope = direction * currentSpeed;

        // Only X and Z of the scaled direction are passed, so any vertical part of the aim is
        // dropped.
        controller.move(removeSlope.x, removeSlope.z, false, false);
    }

    /// <summary>
    /// Works like the Daw helper spawner, but without a random offset or spawn effect: the clone
    /// appears exactly at the caster. The CharacterPrefab is returned so its equipment can be
    /// overridden.
    /// </summary>
    private CharacterPrefab spawnHelper(string helperName)
    {
        int drop = 0;
        GameUnit summon = LootSystem.rollAndDropLoot(helperName,
                                                     controller.myTransform.position,
                                                     controller,
                                                     BelsalorGameplay.Self.activeLevel.levelConfiguration.signatureTagset)[drop];
        summon.gameObject.transform.position = controller.myTransform.position;

        DamageDealer.friendOrFoeTagSet(this.controller.connector.gameUnit,
                                        summon, "SAME");
        CharacterPrefab copycat = summon.gameObject.GetComponent<CharacterPrefab>();
        copycat.myOwner = controller;
        summon.rpgUnit.objectStats[7][53].asFloat = 3f; //Speed
        summon.rpgUnit.objectStats[10000][71].asFloat = npcEnemyPower; //Enemy Power
        summon.rpgUnit.objectStats[10001][160].asFloat = npcLife; //Life
        summon.rpgUnit.objectStats[10000][86].asFloat = npcDodge; //Dodge
        summon.rpgUnit.objectStats[7][53].overwriteDefault = true;
        summon.rpgUnit.objectStats[10000][71].overwriteDefault = true;
        summon.rpgUnit.objectStats[10001][160].overwriteDefault = true;
        summon.rpgUnit.objectStats[10000][86].overwriteDefault = true;
        summon.rpgUnit.recalcPerks(true);
        return copycat;
    }

    /// <summary>
    /// Clears the dash flags, unlocks rotation and resets the dashing animation bool.
    /// </summary>
    protected override void _resetAction()
    {
        controller.immuneToKnockback = false;
        controller.characterPrefab.invulnerable = false;
        controller.lookDirectionLocked = false;
        controller.anim.SetBool("dashing", false);
    }
}

/// <summary>
/// Applies a perk for duration seconds and shows the aura. The action stays active until a perk
/// with this name is removed.
/// </summary>
public class PlayerActionMalvagiusSuper : CharacterController.Action
{
    private const string perkName = "malvagiusSuper";

    protected override int actionManaCost { get { return 40 + playerController.superAbilityManaCostIncrease; } }

    /// <summary>
    /// For example, skillPower 200 gives 4 + 1.5 = 5.5 seconds, and skillPower 0 gives 4.
    /// </summary>
    private float duration { get { return 4f + controller.skillPower * 0.0075f; } }

    public override string getComputedDescription()
    {
        string stringToReturn = base.getComputedDescription();

        // duration is inserted with default float formatting, so a value like 5.5 keeps its
        // decimals. [2] is always the fixed text 100%.
        stringToReturn = stringToReturn.Replace("[1]", "[EC008C]" + duration + "[-]");
        stringToReturn = stringToReturn.Replace("[2]", "[FFB400]100%[-]");

        return stringToReturn;
    }

    protected override void _startAction()
    {
        playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["MALVAGIUS_SUPER"],
                                                                     playerController.characterPrefab.flyingNumbers,
                                                                     playerController,
                                                                     2f);
        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Energy",
                                           controller.myTransform.position + new Vector3(0f, 0.1f, 0f),
                                           Quaternion.Euler(90f, 0f, Random.Range(0, 360)));

        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosionAirM", controller.myTransform.position,
                                         EvilAudioManager.LoopType.NoLoop);

        animStateBusy = false;
        // Subscribes only when the perk is not already on the unit, so a recast during the perk
        // does not add a second handler.
        if (!controller.connector.gameUnit.hasPerk(perkName)) { controller.connector.gameUnit.rpgUnit.onPerkRemoved += resetActionByPerk; }
        Perk applied = controller.applyPerk(perkName, controller, false);
        // The perk's duration is set after applyPerk returns, from the current skillPower.
        applied.perkDuration = this.duration;

        string[] tagTranslation = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "OPPOSITE");
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, 2f, tagTranslation, (drTarget) =>
        {
            drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4.0f;
        });
        controller.characterPrefab.yellowSpikedAura.SetActive(true);

        finishAction();
    }

    /// <summary>
    /// Turns the aura off and removes the perk.
    /// </summary>
    protected override void _resetAction()
    {
        controller.characterPrefab.yellowSpikedAura.SetActive(false);
        controller.removePerk(perkName, controller, false);
    }

    /// <summary>
    /// Ignores other perks. For this perk, it ends the action, hides the aura and detaches itself
    /// from onPerkRemoved.
    /// </summary>
    private void resetActionByPerk(string _perkName)
    {
        if (_perkName != perkName) { return; }

        actionIsActive = false;
        controller.characterPrefab.yellowSpikedAura.SetActive(false);
        controller.connector.gameUnit.rpgUnit.onPerkRemoved -= resetActionByPerk;
    }
}

/// <summary>
/// Drops one panettorrondoro1 item near the caster and overrides two of its stats with values that
/// grow with skillPower but level off.
/// </summary>
public class PlayerActionMariangiongiangelaSuper : CharacterActionAnimated
{
    protected override int actionManaCost { get { return 35 + playerController.superAbilityManaCostIncrease; } }

    /// <summary>
    /// Shared denominator for both item values. Because it grows with skillPower, the ratio
    /// skillPower / factor stays below 1 for any non-negative skillPower.
    /// </summary>
    private int factor { get { return 500 + controller.skillPower; } }

    private int itemFeedingPoints
    {
        // Approaches 101 as skillPower grows. skillPower 100 gives RoundToInt(1 + 10000/600) =
        // RoundToInt(17.67) = 18, and skillPower 0 gives 1.
        get { return Mathf.RoundToInt(1f + (100f * controller.skillPower / factor)); }
    }

    private int itemImpactPower
    {
        // Follows the same curve scaled by 300: skillPower 100 gives RoundToInt(51) = 51, and the
        // limit is 301.
        get { return Mathf.RoundToInt(1f + (300f * controller.skillPower / factor)); }
    }

    public override string getComputedDescription()
    {
        string stringToReturn = base.getComputedDescription();

        stringToReturn = stringToReturn.Replace("[1]", "[FFB400]" + itemFeedingPoints + "[-]");
        stringToReturn = stringToReturn.Replace("[2]", "[FFB400]" + itemImpactPower + "[-]");

        return stringToReturn;
    }

    protected override void _animatedActionActivation()
    {
        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_Energy",
                                           controller.myTransform.position + new Vector3(0f, 0.1f, 0f),
                                           Quaternion.Euler(90f, 0f, Random.Range(0, 360)));

        playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["MARIANGIONGIANGELA_SUPER"],
                                                                         playerController.characterPrefab.flyingNumbers,
                                                                         playerController, 2f);

        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "spawnItem", controller.myTransform.position,
                                         EvilAudioManager.LoopType.NoLoop);

        // The first dropped unit is used, and no tagset is passed to this roll.
        GameUnit thrown = LootSystem.rollAndDropLoot("panettorrondoro1",
                                                     controller.myTransform.position,
                                                     controller)[0];

        // Offset between 0 and 1.2 on XZ, raised 0.5 above the caster.
        Vector2 placeAround = UtilityMethods.getPointInsideThorus2D(0f, 1.2f);
        thrown.gameObject.transform.position = controller.myTransform.position + new Vector3(placeAround.x, 0.5f, placeAround.y);

        // Impact power goes to [7][126] and feeding points to [16][136]. Both are flagged
        // overwriteDefault before recalcPerks(true).
        thrown.rpgUnit.objectStats[7][126].asFloat = itemImpactPower;
        thrown.rpgUnit.objectStats[16][136].asFloat = itemFeedingPoints;
        thrown.rpgUnit.objectStats[7][126].overwriteDefault = true;
        thrown.rpgUnit.objectStats[16][136].overwriteDefault = true;
        thrown.rpgUnit.recalcPerks(true);

        string[] tagTranslation = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "OPPOSITE");
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, 2f, tagTranslation, (drTarget) =>
        {
            drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 4.0f;
        });

        // Both flags are cleared, so the action ends right after dropping the item.
        animStateBusy = false;
        actionIsActive = false;
    }
}

/// <summary>
/// Fires a laser bullet that follows the aimed direction every tick for duration seconds while
/// pushing nearby enemies away. Reset removes the bullet, aura and animation bool both on normal
/// ending and on reset.
/// </summary>
public class PlayerActionNonnoLaserSuper : CharacterActionAnimated
{
    /// <summary>
    /// Null when no laser is live; Reset kills it and clears this field.
    /// </summary>
    private LaserBulletBehaviour bullet; // LASERZORD
    /// <summary>
    /// Number of seconds the laser lasts, used as animationTime and as the talk balloon's time.
    /// </summary>
    private int duration = 2;

    protected override int actionManaCost { get { return 50 + playerController.superAbilityManaCostIncrease; } }

    /// <summary>
    /// For example, skillPower 40 gives 4 + 5 = 9.
    /// </summary>
    private int bulletDamage { get { return Mathf.RoundToInt(controller.skillPower * 0.1f) + 5; } }

    public override string getComputedDescription()
    {
        string stringToReturn = base.getComputedDescription();
        stringToReturn = stringToReturn.Replace("[1]", "[EC008C]" + duration + "[-]");
        stringToReturn = stringToReturn.Replace("[2]", "[FFB400]" + bulletDamage + "[-]");

        return stringToReturn;
    }

    /// <summary>
    /// After the base start, sets animationTime from duration and activationFrame to 0, then turns
    /// on the floatingPower animation.
    /// </summary>
    protected override void _startAction()
    {
        base._startAction();
        animationTime = duration;
        activationFrame = 0f;

        controller.anim.SetBool("floatingPower", true);
    }

    protected override void _animatedActionActivation()
    {
        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "laserFired", controller.myTransform, EvilAudioManager.LoopType.NoLoop);

        playerController.myTalkBalloon = TalkBalloonBehaviour.create(CatalogManager.Self["NONNOLASER_SUPER"],
                                                                     playerController.characterPrefab.flyingNumbers,
                                                                     playerController,
                                                                     duration);
        controller.characterPrefab.laserSunAura.SetActive(true);

        // The bullet spawns one sizeMultiplier-scaled step along the aim from the first fire
        // point.
        Vector3 direction = playerController.getGizmoPointedDirection();
        bullet = LaserBulletBehaviour.create("LaserRayBullet", controller,
                                      controller.characterPrefab.bulletFirePoints[0].position + (direction * controller.characterPrefab.sizeMultiplier),
                                      direction, bulletDamage, 0, string.Empty,
                                      DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "OPPOSITE"), 0.2f);
    }

    protected override void _animatedActionEnding()
    {
        Reset();
    }

    /// <summary>
    /// The knockback here uses force 3 and runs on every tick, not just once.
    /// </summary>
    protected override void _handleAction()
    {
        string[] tagTranslation = DamageDealer.friendOrFoeTagTranslator(controller.connector.gameUnit, "OPPOSITE");
        DamageDealer.getDamageReceiversInArea(controller.myTransform.position, 2f, tagTranslation, (drTarget) =>
        {
            drTarget.characterController.knockForce = UtilityMethods.projectOnPlaneXZ(drTarget.transform.position - controller.myTransform.position, true) * 3.0f;
        });

        // The base handler runs after the knockback and before the bullet is repositioned.
        base._handleAction();

        if (bullet != null)
        {
            Vector3 direction = playerController.getGizmoPointedDirection();
            controller.setLookDirection(direction.x);
            // Keeps the bullet at the fire point, aimed where the gizmo points, and turns the
            // character to face along the aim's X.
            bullet.transform.position = controller.characterPrefab.bulletFirePoints[0].position +
                                        (direction * controller.characterPrefab.sizeMultiplier);
            bullet.transform.forward = direction;
            bullet.setupBulletKnockback(true, direction * GameOptions.Self.meleeAttackKnockback);
            // Kills the bullet once elapsed time exceeds animationTime minus its fadeTime; with
            // animationTime 2 and a fadeTime of 0.5, that is after 1.5 seconds.
            if (EvilTimer.gameplayTimer.time - startTime > animationTime - bullet.fadeTime)
            {
                bullet.killBullet(true);
            }
        }
    }

    protected override void _resetAction()
    {
        Reset();
    }

    /// <summary>
    /// After bullet has been cleared, running this again only resets the bool and the aura.
    /// </summary>
    private void Reset()
    {
        controller.anim.SetBool("floatingPower", false);
        controller.characterPrefab.laserSunAura.SetActive(false);
        if (bullet != null) { bullet.killBullet(true); }
        bullet = null;
    }
}

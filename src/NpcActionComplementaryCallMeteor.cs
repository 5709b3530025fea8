/*
 * Fires a single meteor as soon as the action starts, with no animation, cast effect or sound. The
 * target point is picked by MeteorRainScript within rainTargetRadius of rainCenter. When
 * addChildToGroup is set, the units the meteor spawns are registered as counted children of that
 * group in the NPC's targeting behaviour. The action then finishes at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NpcActionComplementaryCallMeteor : CharacterController.Action {

    public Vector3 rainCenter;
    public float rainTargetRadius;
    public string[] hittableTags;
    public string meteorBulletName;
    public int meteorDamage;
    public int meteorStun;
    public string meteorPerks;
    public CharacterController trueDealer;
    public int element;
    public MeteorRainScript.OnMeteorSpawned onMeteorSpawned;
    public string addChildToGroup;

    protected override void _initAction()
    {
        base._initAction();
    }

    protected override void _startAction()
    {
        Vector3 targetPos;
        var meteor = MeteorRainScript.fireOneMeteor(rainCenter, rainTargetRadius, hittableTags, meteorBulletName, meteorDamage, meteorStun,
            meteorPerks, trueDealer, onMeteorSpawned, out targetPos);

        if (!String.IsNullOrEmpty(addChildToGroup))
        {
            // Runs when the meteor spawns its units, which can be after this action has already
            // finished.
            meteor.onBulletSpawn += delegate(List<GameUnit> spawnList)
            {
                foreach (GameUnit gu in spawnList)
                {
                    this.npcController.targetingBehaviour.addCountedChild(gu.gameObject.GetComponent<ObjectController>(), addChildToGroup);
                }
            };
        }

        finishAction();
    }

}

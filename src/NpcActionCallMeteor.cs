/*
 * Casts one meteor from an animated action. The cast uses a ground wave effect and an explosion
 * sound chosen by element. The meteor's target point is picked by MeteorRainScript inside a circle
 * around rainCenter. When a group name is given, every unit the meteor spawns is registered with
 * the NPC's targeting behaviour as a counted child of that group. The action finishes right after
 * the meteor is fired.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NpcActionCallMeteor : CharacterActionAnimated {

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

    string gfxElement;
    string sfxElement;

    protected override void _initAction()
    {
        base._initAction();
        // Fills the element suffixes once at init; the effect prefab path and the sound name below
        // are built from them.
        CharacterController.Action.getElementalEffects(element, out sfxElement, out gfxElement);
    }

    protected override void _animatedActionActivation ()
    {
        SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Cast_wave_"+gfxElement, controller.myTransform.position + new Vector3(0, 0.1f, 0), Quaternion.Euler(90, 0, UnityEngine.Random.Range(0, 360)));
        EvilAudioManager.Self.PlaySFX3D("3DSOUND", "explosion"+sfxElement+"S", controller.myTransform.position, EvilAudioManager.LoopType.NoLoop);

        Vector3 targetPos;
        var meteor = MeteorRainScript.fireOneMeteor(rainCenter, rainTargetRadius, hittableTags, meteorBulletName, meteorDamage, meteorStun,
            meteorPerks, trueDealer, onMeteorSpawned, out targetPos);

        if (!String.IsNullOrEmpty(addChildToGroup))
        {
            // The handler runs later, when the meteor spawns its units, and adds each one to the
            // named group.
            meteor.onBulletSpawn += delegate(List<GameUnit> spawnList)
            {
                foreach (GameUnit gu in spawnList)
                {
                    this.npcController.targetingBehaviour.addCountedChild(gu.gameObject.GetComponent<ObjectController>(), addChildToGroup);
                }
            };
        }

        // Only the meteor is fired here; the action does not wait for it to land.
        finishAction();
        
    }
}

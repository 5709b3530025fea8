/*
 * Graph block that deals one scripted hit to any mix of targets: all playing players, characters
 * near the camera's ground point, the owning unit and one chosen unit. onActivate lets each
 * enabled source append damage receivers to the shared targets list, hits every distinct receiver
 * once with the same damage, stun, perks and element, then clears the list and fires Propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

[System.Serializable]
public class LEBGenericDamage : LEBlock
{
    /// <summary>
    /// Shared across activations and cleared after each use. A receiver picked up by two sources,
    /// for example self and HitSpecific, is in the list twice but is hit once.
    /// </summary>
    List<DamageReceiver> targets = new List<DamageReceiver>();

    public LEBGenericDamage() : base() { }

    public override void setup()
    {
        addProperty("HitPlayers", LEBlockPropertyType.PTBool);
        addProperty("HitNearEnemies", LEBlockPropertyType.PTBool);
        addProperty("HitSelf", LEBlockPropertyType.PTBool);
        addProperty("HitSpecific", LEBlockPropertyType.PTGameUnit);
        addProperty("Damage", LEBlockPropertyType.PTInt);
        addProperty("Stun", LEBlockPropertyType.PTInt);
        addProperty("Perks", LEBlockPropertyType.PTString);
        addProperty("Element", LEBlockPropertyType.PTString);
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        if(getPropertyBool("HitPlayers"))
        {
            addPlayersToTargets();
        }

        if(getPropertyBool("HitNearEnemies"))
        {
            addNearEnemiesToTargets();
        }

        if(getPropertyBool("HitSelf"))
        {
            addSelfToTargets();
        }

        // HitSpecific is a game unit reference rather than a flag, so any unit that is set gets
        // tried; addSpecificToTargets reads the property again.
        if(getPropertyGameUnit("HitSpecific") != null)
        {
            addSpecificToTargets();
        }

        foreach (DamageReceiver receiver in targets.Distinct())
        {
            // Properties are read again for each receiver. The element string is turned into its
            // number by damageElementStringToIntFix, and the hit is tagged as Logic damage with no
            // hit animation.
            DamageDealer.dealGenericDamage(
                receiver,
                getPropertyInt("Damage"),
                getPropertyInt("Stun"),
                getPropertyString("Perks"),
                DamageReceiver.damageElementStringToIntFix(getPropertyString("Element")),
                null,
                null,
                DamageDealerTypes.Logic,
                DamageDealer.HitFlags.NoHitAnimation |
                    DamageDealer.HitFlags.IsScriptedDialog,
                0f);
        }

        // Clearing here keeps the next activation from hitting this activation's targets again.
        targets.Clear();

        propagate("Propagate");

        return false;
    }

    public override string stringInfo()
    {
        return "Deal Stuff to Targets";
    }

    public override void reset(bool reinitialize) { }

    void addPlayersToTargets()
    {
        foreach(var entity in GamePlayManager.Self.playingPlayers)
        {
            targets.Add(entity.playerController.damageReceiver);
        }
    }

    void addNearEnemiesToTargets()
    {
        // Collects colliders on the character layer, triggers included, within 15 units of the
        // camera's ground point into the shared GameOptions.detectedColliders buffer. The count is
        // how many colliders were written, capped by the buffer length.
        var count = Physics.OverlapSphereNonAlloc(CameraController.Self.groundWatchedPoint, 15f, GameOptions.detectedColliders, 1 << GameOptions.characterLayer, QueryTriggerInteraction.Collide);
        for (int i = 0; i < count; i++)
        {
            NPCController npc = SceneManager.GetRootGameObject(GameOptions.detectedColliders[i].transform).GetComponent<NPCController>();//actually it's not only npc, it can be also player
            // Characters currently held for dialog are skipped, as are those without a damage
            // receiver.
            if (npc != null && !GamePlayManager.charsToStopInDialogs.Contains(npc) && npc.damageReceiver != null)
            {
                targets.Add(npc.damageReceiver);
            }
        }
    }

    void addSpecificToTargets()
    {
        var targetGameUnit = getPropertyGameUnit("HitSpecific");
        var targetDamageReceiver = targetGameUnit.gameObject.GetComponent<DamageReceiver>();

        // A unit whose object has no DamageReceiver, or has one with no character connected, adds
        // nothing.
        if(targetDamageReceiver != null &&
           targetDamageReceiver.hasCharConnected)
        {
            targets.Add(targetDamageReceiver);
        }
    }

    void addSelfToTargets()
    {
        // The owning unit comes from the graph's engine, which must be a GameUnitConnector for
        // this cast to succeed.
        var targetGameUnit = ((GameUnitConnector)parentState.parentGraph.myEngine).gameUnit;
        var targetDamageReceiver = targetGameUnit.gameObject.GetComponent<DamageReceiver>();

        if(targetDamageReceiver != null &&
           targetDamageReceiver.hasCharConnected)
        {
            targets.Add(targetDamageReceiver);
        }
    }
}

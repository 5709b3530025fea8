/*
 * Graph block that removes the perk named in PerkName from the character of the unit that owns the
 * graph, then fires Propagate.
 */
using System;

using UnityEngine;

using System.Runtime.Serialization;


[System.Serializable]
public class LEBRemovePerk : LEBlock, ISerializable
{
    /// <summary>
    /// The serialization constructor and GetObjectData hand everything to the base class; the block
    /// adds no serialized fields of its own.
    /// </summary>
    protected LEBRemovePerk(SerializationInfo info, StreamingContext context) : base(info, context) { }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
    }

    public override void setup()
    {
        addProperty("PerkName", LEBlockPropertyType.PTString);

        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        var targetGameUnit = ((GameUnitConnector)parentState.parentGraph.myEngine).gameUnit;
        var targetDamageReceiver = targetGameUnit.gameObject.GetComponent<DamageReceiver>();

        // A unit without a DamageReceiver, or without a connected character, is left untouched,
        // but Propagate fires either way.
        if(targetDamageReceiver != null &&
           targetDamageReceiver.hasCharConnected)
        {
            
            targetDamageReceiver.characterController.removePerk(getPropertyString("PerkName"), targetDamageReceiver.characterController, false);
        }

        propagate("Propagate");

        return false;
    }

    public override string stringInfo()
    {
        return "Remove Perk to self";
    }

    public override void reset(bool reinitialize) { }
}

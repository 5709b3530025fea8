/*
 * Graph block that shows floating text or a trap-click marker above a unit. It resolves the source
 * unit, requires a character on it unless the type is trapClick, picks a colour, then dispatches
 * on Type to FlyingNumbersGui and fires Propagate.
 */
using System;

using UnityEngine;


[System.Serializable]
public class LEBGenericFlyingGui : LEBlock
{
    public LEBGenericFlyingGui() : base() { }

    public override void setup()
    {
        addProperty("Type", LEBlockPropertyType.PTString);
        addProperty("Source", LEBlockPropertyType.PTGameUnit);
        addProperty("Text", LEBlockPropertyType.PTCatalog);
        addProperty("ColorHex", LEBlockPropertyType.PTString, string.Empty);

        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        var sourceGameUnit = getPropertyGameUnit("Source");

        // An unset Source falls back to the unit that owns this graph.
        if(sourceGameUnit == null)
        {
            sourceGameUnit = ((GameUnitConnector)parentState.parentGraph.myEngine).gameUnit;
        }

        var textType = getPropertyString("Type");
        // There's no implementation yet for non-character objects
        var sourceCharacter = sourceGameUnit.gameObject.GetComponent<CharacterController>();
        // Returning here skips Propagate, so the graph stops at this block when a non-character
        // source asks for Onomatopoeia, Info or Auxiliary.
        if (sourceCharacter == null && textType != "trapClick")
        {
            return false;
        }

        var color = Color.white;
        // With no ColorHex the text stays white; otherwise the hex string is parsed by
        // UtilityMethods.hexToColor.
        if(!getPropertyString("ColorHex").IsNullOrEmpty())
        {
            color = UtilityMethods.hexToColor(getPropertyString("ColorHex"));
        }

        var text = getPropertyString("Text");

        // The type checks are separate ifs, and a Type outside the four options matches none of
        // them, shows nothing and still propagates.
        if (textType == "Onomatopoeia")
        {
            FlyingNumbersGui.createOnomatopoeia(sourceCharacter.characterPrefab.flyingNumbers.position, text, color);
        }

        if (textType == "Info")
        {
            FlyingNumbersGui.scheduleInfo(sourceCharacter, text, color);
        }

        if (textType == "Auxiliary")
        {
            FlyingNumbersGui.scheduleAuxiliary(sourceCharacter, text, color);
        }

        if (textType == "trapClick")
        {
            // A character anchors the marker on its flyingNumbers transform and passes
            // Vector3.zero; any other unit uses its own transform and passes Vector3.up.
            if (sourceCharacter != null)
            {
                FlyingNumbersGui.trapClick(sourceCharacter.characterPrefab.flyingNumbers, true, Vector3.zero);
            }
            else
            {
                FlyingNumbersGui.trapClick(sourceGameUnit.gameObject.transform, true, Vector3.up);
            }
        }

        propagate("Propagate");
        return false;
    }

    public override string stringInfo()
    {
        return "Flying Text";
    }

    public override void reset(bool reinitialize) { }

    public override string[] getPropertyOptions(string name)
    {
        if (name == "Type")
            return new string[] { "Onomatopoeia", "Info", "Auxiliary", "trapClick"};
        else
            return null;
    }
}

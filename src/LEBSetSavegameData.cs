/*
 * Writes the Value property into the profile savegame under Id, picking the typed setter that
 * matches the property's current type.
 */
using System;

[Serializable]
public class LEBSetSavegameData : LEBlock
{
    public LEBSetSavegameData()
    {
    }

    public override void setup()
    {
        addProperty("Value", LEBlockPropertyType.PTFloat);
        // Value starts as a float but can be retyped in the editor, and onActivate dispatches on
        // the retyped value.
        properties["Value"].canChangeType = true;
        addProperty("Id", LEBlockPropertyType.PTString);
    }

    public override bool onActivate()
    {
        string propertyString = getPropertyString("Id");
        // Only bool, int, float and string are handled; any other property type writes nothing.
        // The block has no output socket, so nothing propagates after the write.
        switch (properties["Value"].propertyType)
        {
            case LEBlockPropertyType.PTBool:
                TorletraProfileSavegame.SetSavedBool(propertyString, getPropertyBool("Value"));
                break;
            case LEBlockPropertyType.PTInt:
                TorletraProfileSavegame.SetSavedInt(propertyString, getPropertyInt("Value"));
                break;
            case LEBlockPropertyType.PTFloat:
                TorletraProfileSavegame.SetSavedFloat(propertyString, getPropertyFloat("Value"));
                break;
            case LEBlockPropertyType.PTString:
                TorletraProfileSavegame.SetSavedString(propertyString, getPropertyString("Value"));
                break;
        }
        return false;
    }

    public override void reset(bool reinitialize)
    {
    }

    public override string stringInfo()
    {
        return "SetSavegameData " + getPropertyString("Id");
    }
}

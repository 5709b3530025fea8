/*
 * Routes an activation to the first output whose check value equals MasterValue. Count sets how
 * many Output_ sockets and CheckValue_ properties exist, numbered from 1. The type of MasterValue,
 * int or string, decides both how values are compared and the type of every CheckValue_.
 */
using System;

[Serializable]
public class LEBVariableDemux : LEBlockGameUnitOwned
{
    public LEBVariableDemux()
    {
    }

    public override void setup()
    {
        addProperty("Count", LEBlockPropertyType.PTInt, 2);
        // Count cannot be linked to a variable, because it shapes the block's sockets and
        // properties.
        properties["Count"].canLinkVaraible = false;
        addProperty("MasterValue", LEBlockPropertyType.PTInt, 0);
        properties["MasterValue"].canChangeType = true;
        refreshSockets("Output_", "Count");
        forceRefreshProperties("CheckValue_", "Count", properties["MasterValue"].propertyType);
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        // Types other than int and string fall through without firing any output.
        switch (properties["MasterValue"].propertyType)
        {
            case LEBlockPropertyType.PTInt:
                int propertyInt = getPropertyInt("MasterValue");
                // Checks run from 1 up to Count and stop at the first match, so among duplicate
                // check values only the lowest-numbered output fires, and no match fires nothing.
                // For example, MasterValue 3 with checks 1, 3, 3 fires Output_2 only.
                for (int i = 1; i <= getPropertyInt("Count"); i++)
                {
                    if (getPropertyInt("CheckValue_" + i) == propertyInt)
                    {
                        propagate("Output_" + i, false, null);
                        break;
                    }
                }
                break;
            case LEBlockPropertyType.PTString:
                string propertyString = getPropertyString("MasterValue");
                for (int j = 1; j <= getPropertyInt("Count"); j++)
                {
                    if (getPropertyString("CheckValue_" + j) == propertyString)
                    {
                        propagate("Output_" + j, false, null);
                        break;
                    }
                }
                break;
        }
        return false;
    }

    public override void onPropertyValueChange(string name)
    {
        // Editing Count always triggers a rebuild. Editing MasterValue triggers one only when its
        // type no longer matches CheckValue_1's type, so changing just the value keeps the
        // existing check values.
        if (name == "Count" || (name == "MasterValue" && (!properties.ContainsKey("CheckValue_1") || properties["CheckValue_1"].propertyType != properties["MasterValue"].propertyType)))
        {
            // Count is clamped to at least 1 before the rebuild.
            if (getPropertyInt("Count") < 1)
            {
                properties["Count"].intValue = 1;
            }
            refreshSockets("Output_", "Count");
            forceRefreshProperties("CheckValue_", "Count", properties["MasterValue"].propertyType);
        }
    }

    public override string stringInfo()
    {
        return "Var Demux: " + getPropertyValue("MasterValue");
    }

    public override void reset(bool reinitialize)
    {
    }
}

/*
 * Sets a graph-local variable, found by Name, to one of seven preset values chosen by the current
 * composite difficulty level. The presets are Value0 to Value6. Only Value0's type can be changed
 * in the editor, and changing it retypes the other six to match.
 */
using System;
using UnityEngine;

[Serializable]
public class LEBSetLocalVarByDiff : LEBlock
{
    public LEBSetLocalVarByDiff()
    {
    }

    public override void setup()
    {
        addProperty("Name", LEBlockPropertyType.PTString);
        this.rebuildProperties();
    }

    public override void onPropertyValueChange(string name)
    {
        if (name == "Value0")
        {
            this.rebuildProperties();
        }
    }

    private void rebuildProperties()
    {
        // On the first build Value0 does not exist yet, so all seven presets start as booleans.
        LEBlockPropertyType type = LEBlockPropertyType.PTBool;
        if (this.properties.ContainsKey("Value0"))
        {
            type = this.properties["Value0"].propertyType;
        }
        int num = 7;
        for (int i = 0; i < num; i++)
        {
            string text = "Value" + i;
            if (!this.properties.ContainsKey(text))
            {
                addProperty(text, type);
            }
            else
            {
                this.properties[text].propertyType = type;
            }
            if (i == 0)
            {
                this.properties[text].canChangeType = true;
            }
        }
        // Removes leftover Value properties beyond Value6. Name is the only non-Value property,
        // hence the minus one. For example, with Name plus Value0 to Value8 the count is 9, so
        // Value7 and Value8 are removed.
        int count = this.properties.Count - 1;
        for (int j = num; j < count; j++)
        {
            this.properties.Remove("Value" + j);
        }
    }

    /// <summary>
    /// Uses the same lookup as LEBSetLocalVar: a missing name logs an error and returns null, and
    /// activation then writes nothing.
    /// </summary>
    private LEBProperty getDiffProperty()
    {
        string propertyString = getPropertyString("Name");
        if (!this.parentState.parentGraph.graphElements.ContainsKey(propertyString))
        {
            Debug.LogError("Graph element not found: " + propertyString);
            return null;
        }
        LEGraphElement legraphElement = this.parentState.parentGraph.graphElements[propertyString];
        if (legraphElement.GetType() != typeof(LEVLocal))
        {
            Debug.LogError("Element type incompatible: " + propertyString);
        }
        return ((LEVLocal)legraphElement).properties["Value"];
    }

    public override bool onActivate()
    {
        int currentCompositeDifficultyLevel = BelsalorGameplay.getCurrentCompositeDifficultyLevel();
        LEBProperty diffProperty = this.getDiffProperty();
        if (diffProperty == null)
        {
            return false;
        }
        // The level is used directly as the property suffix, so it must be between 0 and 6. For
        // example, level 2 copies Value2 into the variable.
        diffProperty.readFrom(this.properties["Value" + currentCompositeDifficultyLevel]);
        return false;
    }

    public override string stringInfo()
    {
        return "SetLocallVar " + getPropertyString("Name");
    }

    public override void reset(bool reinitialize)
    {
    }
}

/*
 * Writes into the Value property of a local variable element in the owning graph, found by Name.
 * UseInputSocket chooses the source. When it is off, the block's own Value property is copied on
 * activation. When it is on, each value arriving on a Value input socket is written. Nothing is
 * saved here.
 */
using System;
using UnityEngine;

[Serializable]
public class LEBSetLocalVar : LEBlock
{
    public LEBSetLocalVar()
    {
    }

    public override void setup()
    {
        addProperty("UseInputSocket", LEBlockPropertyType.PTBool, false);
        // Linking a variable to this flag is disabled, because changing the flag rebuilds the
        // block.
        properties["UseInputSocket"].canLinkVaraible = false;
        addProperty("Name", LEBlockPropertyType.PTString);
        this.updateBlock();
    }

    /// <summary>
    /// Removes any existing Value property or socket, disconnecting the socket first, then adds
    /// exactly one of the two, so toggling swaps them. A recreated property starts as a float.
    /// </summary>
    private void updateBlock()
    {
        if (this.properties.ContainsKey("Value"))
        {
            this.properties.Remove("Value");
        }
        if (this.sockets.ContainsKey("Value"))
        {
            this.sockets["Value"].disconnect();
            this.sockets.Remove("Value");
        }
        if (!getPropertyBool("UseInputSocket"))
        {
            addProperty("Value", LEBlockPropertyType.PTFloat);
            this.properties["Value"].canChangeType = true;
        }
        else
        {
            addSocket("Value", LESocketType.Multiple, null, LESocketMode.In);
        }
    }

    /// <summary>
    /// Resolves Name against the graph's elements on every write. A missing name logs an error and
    /// returns null, and both writers then skip the write. The element must be an LEVLocal for the
    /// cast to succeed.
    /// </summary>
    private LEBProperty getProperty()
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
        // In socket mode, writes happen only through onInputSocket.
        if (getPropertyBool("UseInputSocket"))
        {
            return false;
        }
        LEBProperty property = this.getProperty();
        if (property != null)
        {
            property.readFrom(this.properties["Value"]);
        }
        return false;
    }

    public override void onInputSocket(string name, object value)
    {
        // Values arriving on any socket other than Value are ignored.
        if (!(name == "Value"))
        {
            return;
        }
        LEBProperty property = this.getProperty();
        if (property != null)
        {
            property.setValue(value);
        }
    }

    public override void onPropertyValueChange(string name)
    {
        if (name == "UseInputSocket")
        {
            this.updateBlock();
        }
    }

    public override string stringInfo()
    {
        return "SetLocallVar " + getPropertyString("Name");
    }

    public override void reset(bool reinitialize)
    {
    }
}

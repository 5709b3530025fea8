/*
 * Writes a value into a named global variable and saves the global store right after each write.
 * With UseInputSocket off, the value comes from the block's own Value property on activation. With
 * it on, the Value property is replaced by a Value input socket, and each incoming value is
 * written instead.
 */
using System;

[Serializable]
public class LEBSetGlobalVar : LEBlock
{
    public LEBSetGlobalVar()
    {
    }

    public override void setup()
    {
        addProperty("UseInputSocket", LEBlockPropertyType.PTBool, false);
        // Linking a variable to this flag is disabled, because changing the flag reshapes the
        // block.
        properties["UseInputSocket"].canLinkVaraible = false;
        addProperty("Group", LEBlockPropertyType.PTString);
        addProperty("Name", LEBlockPropertyType.PTString);
        this.updateBlock();
    }

    /// <summary>
    /// Clears both forms of Value before recreating one of them, so toggling never leaves a
    /// property and a socket side by side. The socket is disconnected before it is removed, and a
    /// recreated Value property starts as a float again.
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

    private LEBProperty getProperty()
    {
        // Looks up the variable by Group and Name on every write, so edits to either take effect
        // at the next write.
        return GlobalVariablesManager.Self.getProperty(getPropertyString("Group"), getPropertyString("Name"));
    }

    public override bool onActivate()
    {
        // In socket mode, activation writes nothing; values arrive only through onInputSocket.
        if (getPropertyBool("UseInputSocket"))
        {
            return false;
        }
        LEBProperty property = this.getProperty();
        property.readFrom(this.properties["Value"]);
        GlobalVariablesManager.Self.save();
        return false;
    }

    public override void onInputSocket(string name, object value)
    {
        if (!(name == "Value"))
        {
            return;
        }
        LEBProperty property = this.getProperty();
        property.setValue(value);
        GlobalVariablesManager.Self.save();
    }

    public override void onPropertyValueChange(string name)
    {
        if (name == "UseInputSocket")
        {
            this.updateBlock();
        }
    }

    public override void reset(bool reinitialize)
    {
    }

    public override string stringInfo()
    {
        return "SetGlobalVar " + getPropertyString("Group") + "." + getPropertyString("Name");
    }
}

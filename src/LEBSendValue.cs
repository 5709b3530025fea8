/*
 * On each activation, emits a typed value tagged with an identifier on its Value output.
 */
using System;

[Serializable]
public class LEBSendValue : LEBlock
{
    public LEBSendValue()
    {
    }

    public override void setup()
    {
        addProperty("Id", LEBlockPropertyType.PTString);
        addProperty("Value", LEBlockPropertyType.PTFloat);
        // The Value property can be switched to another type in the editor, so the payload carries
        // whatever type is set there.
        properties["Value"].canChangeType = true;
        addSocket("Value", LESocketType.Multiple, typeof(LEBPropertyValue), LESocketMode.Out);
    }

    public override bool onActivate()
    {
        // A new LEBPropertyValue is built on each activation, with a property named after Id and
        // filled from the block's Value property, so receivers get the Id and the value together.
        LEBPropertyValue lebpropertyValue = new LEBPropertyValue();
        lebpropertyValue.id = getPropertyString("Id");
        lebpropertyValue.value = new LEBProperty(lebpropertyValue.id);
        lebpropertyValue.value.readFrom(this.properties["Value"]);
        propagate("Value", false, lebpropertyValue);
        return false;
    }

    public override string stringInfo()
    {
        return "Send: " + getPropertyString("Id");
    }

    public override void reset(bool reinitialize)
    {
    }
}

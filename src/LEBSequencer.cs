/*
 * Fires one of EndSlot outputs per activation in round-robin order, starting with Propagate_0 and
 * wrapping back to it after the last. The outputs are not created in setup. Instead,
 * refreshSockets grows or shrinks the Propagate_ sockets to match the property, and both init and
 * any change to EndSlot call it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LEBSequencer : LEBlockGameUnitOwned
{
    /// <summary>
    /// Index of the socket the next activation fires. A reset keeps it unless reset is asked to
    /// reinitialize.
    /// </summary>
    public int pos;

    public int numSlots = 3;

    public LEBSequencer()
    {
    }

    public override void setup()
    {
        addProperty("EndSlot", LEBlockPropertyType.PTInt, this.numSlots);
    }

    public override void init()
    {
        this.refreshSockets();
    }

    /// <summary>
    /// Assumes every socket is a Propagate_ output. Sockets at or past the new count are collected
    /// first and removed afterwards, because removing them inside the first loop would shift its
    /// sockets.Count bound. For example, shrinking from 5 to 3 disconnects and removes Propagate_3
    /// and Propagate_4, and growing from 3 to 5 adds them back unconnected.
    /// </summary>
    private void refreshSockets()
    {
        this.numSlots = getPropertyInt("EndSlot");
        List<LESocket> list = new List<LESocket>();
        for (int i = this.numSlots; i < this.sockets.Count; i++)
        {
            list.Add(this.sockets["Propagate_" + i]);
        }
        using (List<LESocket>.Enumerator enumerator = list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                LESocket lesocket = enumerator.Current;
                lesocket.disconnect();
                this.sockets.Remove(lesocket.name);
            }
        }
        for (int j = this.sockets.Count; j < this.numSlots; j++)
        {
            addSocket("Propagate_" + j, LESocketType.Multiple, null, LESocketMode.Out);
        }
    }

    public override bool onActivate()
    {
        readGameUnitOwnerFromMessage();
        propagate("Propagate_" + this.pos, false, null);
        this.pos++;
        // With EndSlot set to 3, the outputs fire in the order Propagate_0, 1, 2, then 0 again.
        if (this.pos >= this.numSlots || this.pos >= getPropertyInt("EndSlot"))
        {
            this.pos = 0;
        }
        return false;
    }

    public override string stringInfo()
    {
        return string.Concat(new object[]
        {
            "Sequencer: ",
            this.pos,
            "/",
            getPropertyInt("EndSlot")
        });
    }

    public override void reset(bool reinitialize)
    {
        if (reinitialize)
        {
            this.pos = 0;
        }
    }

    public override void onPropertyValueChange(string name)
    {
        if (name == "EndSlot")
        {
            this.refreshSockets();
        }
    }
}

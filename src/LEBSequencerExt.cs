/*
 * Keeps a current output index. Any input advances it, and each activation fires it without moving
 * it, so choosing an output and firing it are separate steps. The outputs Propagate_0 to
 * Propagate_(Count-1) are rebuilt by refreshSockets, which runs from init and whenever Count
 * changes.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LEBSequencerExt : LEBlock
{
    /// <summary>
    /// This field is not serialized, so a loaded block starts at output 0.
    /// </summary>
    [NonSerialized]
    public int pos;

    public int numSlots = 3;

    public LEBSequencerExt()
    {
    }

    public override void setup()
    {
        addSocket("next", LESocketType.Multiple, null, LESocketMode.In);
        addProperty("Count", LEBlockPropertyType.PTInt, this.numSlots);
    }

    public override void init()
    {
        this.refreshSockets();
    }

    private void refreshSockets()
    {
        this.numSlots = getPropertyInt("Count");
        List<LESocket> list = new List<LESocket>();
        // The socket count includes the next input, hence the minus one. For example, shrinking
        // Count from 5 to 3 with six sockets removes Propagate_3 and Propagate_4, and growing back
        // starts at index 3 and adds those two again. Sockets are collected before removal because
        // removing them changes sockets.Count.
        for (int i = this.numSlots; i < this.sockets.Count - 1; i++)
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
        for (int j = this.sockets.Count - 1; j < this.numSlots; j++)
        {
            addSocket("Propagate_" + j, LESocketType.Multiple, null, LESocketMode.Out);
        }
    }

    public override bool onActivate()
    {
        propagate("Propagate_" + this.pos, false, null);
        return false;
    }

    public override void onInputSocket(string name, object value)
    {
        // Any input advances the index, not only next. With Count set to 3 the index steps 0, 1,
        // 2, 0.
        this.pos++;
        if (this.pos >= this.numSlots)
        {
            this.pos = 0;
        }
    }

    public override string stringInfo()
    {
        // The displayed maximum is Count - 1, the highest output index.
        return string.Concat(new object[]
        {
            "SequencerExt: ",
            this.pos,
            "/",
            getPropertyInt("Count") - 1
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
        if (name == "Count")
        {
            this.refreshSockets();
        }
    }
}

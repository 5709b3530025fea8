/*
 * Graph branch that fires the socket named after the number of players, from "1" to "4".
 */
using System;
using UnityEngine;


[System.Serializable]
public class LEBGetPlayersNumber : LEBlock
{
    public LEBGetPlayersNumber() : base() { }

    public override void setup() {
        addSocket("1", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("2", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("3", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("4", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        // The count's text is used as the socket name, so two players fire "2"; a count outside 1
        // to 4 names no declared socket.
        propagate(BelsalorGameplay.Self.getPlayersNumber().ToString());
        return false;
    }

    public override string stringInfo()
    {
        return "Get Players Number";
    }

    public override void reset(bool reinitialize) { }
}

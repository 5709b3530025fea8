/*
 * Graph branch that fires the socket named after the current composite difficulty level, from "0"
 * to "6".
 */
using System;


[System.Serializable]
public class LEBGetDifficultyLevel : LEBlock
{
    public LEBGetDifficultyLevel() : base() { }

    public override void setup() {
        addSocket("0", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("1", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("2", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("3", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("4", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("5", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("6", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        // The level's decimal text is used as the socket name, so level 3 fires "3"; a level
        // outside 0 to 6 names no declared socket.
        propagate(BelsalorGameplay.getCurrentCompositeDifficultyLevel().ToString());
        return false;
    }

    public override string stringInfo()
    {
        return "Get Difficulty Level";
    }

    public override void reset(bool reinitialize) { }
}

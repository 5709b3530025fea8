/*
 * Opens the name readers for player numbers 0 to 3 one after another, then fires Propagate.
 */
using System;

[Serializable]
public class LEBOpenNameReaders : LEBlock
{
    public LEBOpenNameReaders()
    {
    }

    public override void setup()
    {
        addSocket("Propagate", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        // Each reader opens from the previous reader's completion callback, so they appear
        // strictly in order. Propagate fires only after the reader for player 3 completes, and
        // activation returns before any reader has finished.
        GameGui.openNameReader(0, delegate
        {
            GameGui.openNameReader(1, delegate
            {
                GameGui.openNameReader(2, delegate
                {
                    GameGui.openNameReader(3, delegate
                    {
                        this.propagate("Propagate", false, null);
                    });
                });
            });
        });
        return false;
    }

    public override string stringInfo()
    {
        return "Open Name Readers";
    }

    public override void reset(bool reinitialize)
    {
    }

    private void getNextPlayerOrContinue()
    {
    }
}

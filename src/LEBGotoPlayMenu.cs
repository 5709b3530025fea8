/*
 * Graph block that sends the running ChallengeGameplay to the play menu; it does nothing when no
 * challenge gameplay exists and fires no sockets.
 */
using System;


[System.Serializable]
public class LEBGotoPlayMenu : LEBlock
{
    public LEBGotoPlayMenu() : base() { }

    public override void setup() {
	}

    public override bool onActivate() {
		if(ChallengeGameplay.Self != null) {
			ChallengeGameplay.Self.gotoPlayMenu();
		}
		return false;
	}

    public override string stringInfo()
    {
        return "Goto Play Menu";
    }

    public override void reset(bool reinitialize) { }
}

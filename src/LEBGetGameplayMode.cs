/*
 * Graph branch on the running gameplay type: Challenge for ChallengeGameplay, Arena for
 * ArenaGameplay.
 */
using System;


[System.Serializable]
public class LEBGetGameplayMode : LEBlock
{
	public LEBGetGameplayMode() : base() { }

	public override void setup() {
        addSocket("Challenge", LESocketType.Multiple, null, LESocketMode.Out);
        addSocket("Arena", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        Gameplay gp = GamePlayManager.Self.getGameplay();
        // The checks use is, so subclasses of either type also match. Any other gameplay, or none
        // at all, fires neither socket.
        if(gp is ChallengeGameplay)
        {
            propagate("Challenge");
        }
        else if (gp is ArenaGameplay)
        {
            propagate("Arena");
        }
        return false;
	}

    public override string stringInfo()
    {
        return "Get Gameplay Mode";
    }

    public override void reset(bool reinitialize) { }
}

/*
 * Graph block that sends the running ChallengeGameplay to the world map, passing false and the
 * level id of BelsalorGameplay's active level; without challenge gameplay it does nothing.
 */
using System;


[System.Serializable]
public class LEBGotoWorldMap : LEBlock
{
    public LEBGotoWorldMap() : base() { }

    public override void setup() {
	}

    public override bool onActivate() {
		if(ChallengeGameplay.Self != null) {
			ChallengeGameplay.Self.gotoWorldMap(false, BelsalorGameplay.Self.activeLevel.levelConfiguration.levelId);
		}

		return false;
	}

    public override string stringInfo()
    {
        return "Goto World Map";
    }

    public override void reset(bool reinitialize) { }
}

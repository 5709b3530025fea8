/*
 * Graph block that ends a challenge, forwarding the next level, spawn code and depth properties to
 * the running ChallengeGameplay.
 */
using System;
using UnityEngine;


[System.Serializable]
public class LEBChallengeComplete : LEBlock
{
    public LEBChallengeComplete() : base() { }

    public override void setup() {
        addProperty("NextLevel", LEBlockPropertyType.PTString, string.Empty);
        addProperty("NextSpawnCode", LEBlockPropertyType.PTString, string.Empty);
        // Depth defaults to 0 and both strings to empty; all three are read at activation time.
        addProperty("Depth", LEBlockPropertyType.PTInt, 0);
    }

    public override bool onActivate() {
		// The pause is set before the check, so the game stays paused even when no challenge
		// gameplay exists to finish.
		GamePlayManager.gamePaused = true;

        if (ChallengeGameplay.Self == null)
        {
            Debug.LogError("Unable to complete challenge: missing gameplay");
        }
        else
        {
            ChallengeGameplay.Self.challengeComplete(true, getPropertyString("NextLevel"), getPropertyString("NextSpawnCode"), getPropertyInt("Depth"));
        }

		return false;
	}

    public override string stringInfo()
    {
        return "Challenge complete";
    }

    public override void reset(bool reinitialize) { }
}
